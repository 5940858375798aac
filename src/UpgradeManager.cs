using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Stograge scene: three tabs (StateUpgrade) over the level-up panel, the fossil panel and the
/// skill-upgrade list, plus the hints the panels share (hits on empty slots, the check on the last
/// picked item, the select frame on a used-up item, the effect on a finished target).
/// </summary>
public class UpgradeManager : MonoBehaviour {
	internal static UpgradeManager Instance;
	/// <summary>
	/// True while an upgrade plays; tabs don't switch until it is done.
	/// </summary>
	internal static bool isBusy;

	public Text txtTruCoin;
	public TutStorageFossil tutFossil;
	public EffHand effHand;
	public GameObject check;
	public GameObject[] hits;
	public Image imgSelect;
	public GameObject effTarget;

	public UpgradeLevel upgradeLevel;
	public FossilElement fossilElement;
	public GridUpgradeSkill gridUpgradeSkill;
	public Button btnUpgradeSkill, btnUpgradeLevel, btnFossilElement;

	/// <summary>
	/// The scene opens on the fossil tab: TutStorageFossil shows from its Awake and its item
	/// subscribes to FossilElement.Instance, so the fossil panel must be awake from the first frame.
	/// </summary>
	internal StateUpgrade state = StateUpgrade.FossilElement;

	void Awake(){
		Instance = this;
		// Static, so an upgrade left unfinished by a scene change must not lock the tabs.
		isBusy = false;
		btnUpgradeSkill.onClick.AddListener (() => {
			ChangeTab (StateUpgrade.UpgradeSkill);
		});
		btnUpgradeLevel.onClick.AddListener (() => {
			ChangeTab (StateUpgrade.UpgradLevel);
		});
		btnFossilElement.onClick.AddListener (() => {
			ChangeTab (StateUpgrade.FossilElement);
		});
	}

	void Start(){
		fossilElement.ShowHit ();
	}

	/// <summary>
	/// The tab left is reset while still active, so its slots give their items back and its grid
	/// hides; the tab chosen is then shown (its OnEnable shows its grid). The skill list is rebuilt
	/// each time, as fossils and monsters may have changed.
	/// </summary>
	void ChangeTab(StateUpgrade prState){
		if (isBusy)
			return;
		switch (state) {
		case StateUpgrade.UpgradeSkill:
			gridUpgradeSkill.gameObject.SetActive (false);
			break;
		case StateUpgrade.UpgradLevel:
			upgradeLevel.SetDefault ();
			upgradeLevel.gameObject.SetActive (false);
			break;
		case StateUpgrade.FossilElement:
			fossilElement.SendMessage ("SetDefault", SendMessageOptions.DontRequireReceiver);
			fossilElement.gameObject.SetActive (false);
			break;
		}
		check.SetActive (false);
		state = prState;
		switch (state) {
		case StateUpgrade.UpgradeSkill:
			gridUpgradeSkill.gameObject.SetActive (true);
			gridUpgradeSkill.SendMessage ("Init", SendMessageOptions.DontRequireReceiver);
			SetHit (new Transform[0]);
			break;
		case StateUpgrade.UpgradLevel:
			upgradeLevel.gameObject.SetActive (true);
			upgradeLevel.ShowHit ();
			break;
		case StateUpgrade.FossilElement:
			fossilElement.gameObject.SetActive (true);
			fossilElement.ShowHit ();
			break;
		}
	}

	/// <summary>
	/// One hit a slot, in order; a null slot (filled) and the hits past the array are hidden.
	/// </summary>
	void SetHit(Transform[] prPos){
		for (int i = 0; i < hits.Length; i++) {
			bool show = i < prPos.Length && prPos [i] != null;
			hits [i].SetActive (show);
			if (show)
				hits [i].transform.position = prPos [i].position;
		}
	}

	/// <summary>
	/// Lays a copy of the select frame over a used-up item and hands it to the item (ItemFossil
	/// keeps it to hide it when the item is given back).
	/// </summary>
	void SetSelect(RectTransform pr){
		Image img = Instantiate (imgSelect);
		img.transform.parent = pr;
		img.transform.localPosition = Vector3.zero;
		img.transform.localScale = Vector3.one;
		img.gameObject.SetActive (true);
		img.enabled = true;
		pr.SendMessage ("SetSelect", img, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The check follows the item picked last; the slots hide it when an item is given back.
	/// </summary>
	void SetCheck(Transform pr){
		check.transform.parent = pr;
		check.transform.localPosition = Vector3.zero;
		check.SetActive (true);
	}

	internal void ShowEffTarget(Transform pr){
		GameObject go = Instantiate (effTarget);
		go.transform.parent = pr;
		go.transform.localPosition = Vector3.zero;
		go.SetActive (true);
		Destroy (go, 2f);
	}
}
