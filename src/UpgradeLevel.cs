/*
 * Runs the level-upgrade screen, with one target slot and three feed slots. ClickItem fills the
 * target first, then Pos1 to Pos3, and PlusTarget works out the bonus exp, the price and a preview
 * of the resulting level through SetTarget. ExeProgress takes the coins, plays the progress
 * animation and calls Success, which applies the preview, removes the feed cards and saves the
 * Poki document.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml.Linq;

public class UpgradeLevel : MonoBehaviour {
	/// <summary>
	/// Set in Awake; slot and card scripts reach this screen through it.
	/// </summary>
	internal static UpgradeLevel Instance;
	public GridUpgradeLevel Grid;
	public Sprite[] spriteProgress;
	public Image[] imgProgress;

		public PosUpgradeLevel Pos1;
		public  PosUpgradeLevel Pos2;
		public  PosUpgradeLevel Pos3;
	public PosUpgradeLevel Target;
	public Image[] imgStars;

	public Text txtBonusExp;
	public Text txtExp;
	public Text txtMaxExp;
	public Text txtLevel;
	public Text txtName;
	public Text txtPrice;
	public Text txtMsg;

	public GameObject btnUpgrade;

	public int price;
	public int bonusExp;

	/// <summary>
	/// Preview values from SetTarget; Success copies them into the target slot.
	/// </summary>
	public int dexp;
	public int dmaxExp;
	public int dlevel;
	void Awake(){
		Instance = this;
		btnUpgrade.SetActive (false);
	}
	void Start(){
		Grid.SendMessage ("Init",SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable(){

		Grid.gameObject.SetActive(true);
	}

	void Upgrade(){
		StartCoroutine (ExeProgress ());
	}
	IEnumerator ExeProgress(){
		int spriteIndex = 0;
		// The coins are taken before the animation starts.
		PlayerManager.Instance.ChangeCoin (-price);

		// Five passes over the progress images; the sprite index cycles and the first two sprites
		// are drawn slightly larger.
		for (int i = 0; i < 5; i++) {
			spriteIndex++;
			if (spriteIndex >= spriteProgress.Length) {
				spriteIndex = 0;
			}
			for (int j = 0; j < imgProgress.Length; j++) {
				imgProgress [j].sprite = spriteProgress [spriteIndex];
				float delScale = spriteIndex == 0 ? 1.15f : spriteIndex == 1 ? 1.07f : 1f;
				imgProgress [j].transform.localScale = Vector3.one * delScale;
				yield return new WaitForSeconds (0.03f);
			}
			yield return new WaitForSeconds (0.05f);
		}
		UpgradeManager.isBusy = false;
		Success ();
		txtMsg.text = "Success!";
	}

	internal void ShowUpgradeIfAnyFeed(){
		// Shown when at least one feed slot is filled.
		btnUpgrade.SetActive (!(!Pos1.isCheck && !Pos2.isCheck && !Pos3.isCheck));
	}
		internal void ClickItem(ItemUpgradeLevel param){
		if (param.isDisable)
			return;
		// Slots fill in a fixed order; a click when all four are full changes nothing.
		if (!Target.isCheck) {
			txtBonusExp.text = string.Empty;
				Target.SetValue (param);
		} else if (!Pos1.isCheck) {
			Pos1.SetValue (param);
		} else if (!Pos2.isCheck) {
			Pos2.SetValue (param);
		} else if (!Pos3.isCheck) {
			Pos3.SetValue (param);
		}
		
		if (Pos1.isCheck || Pos2.isCheck || Pos3.isCheck) {
			if (Target.isCheck)
				PlusTarget ();
            
		}
		ShowHit();
	}
	internal void PlusTarget(){
		// Adds up the exp of the filled feed slots; for example, 30 bonus exp gives a price of
		// RoundToInt(21.0) = 21.
		bonusExp = (Pos1.isCheck ? Pos1.cls.exp : 0) + (Pos2.isCheck ? Pos2.cls.exp : 0) + (Pos3.isCheck ? Pos3.cls.exp : 0);
		price = Mathf.RoundToInt (bonusExp * 0.7f);

		txtPrice.text = price.ToString ();
		txtBonusExp.text = "+" + bonusExp;
		txtMsg.color = price <= PlayerManager.Instance.coin ? Color.white : Color.red;
		txtMsg.text = price <= PlayerManager.Instance.coin ? string.Empty : "Lack of gold";
		// The upgrade button shows only when the player has at least the price in coins.
		btnUpgrade.SetActive (price <= PlayerManager.Instance.coin);
		Target.img.enabled = true;

		SetTarget(bonusExp);



	}
	internal void ShowHit(){
		// Filled slots are sent as null, so only empty slots are passed on.
		UpgradeManager.Instance.SendMessage ("SetHit",new Transform[]{Pos1.isCheck?null:Pos1.transform,Pos2.isCheck?null:Pos2.transform,
		Pos3.isCheck?null:Pos3.transform,Target.isCheck?null:Target.transform},SendMessageOptions.DontRequireReceiver);

	}
	internal void SetDefault(){
		for (int i = 0; i < 6; i++) {
			Target.stars [i].enabled = false;
		}
		Target.img.enabled = false;

		txtMsg.text = string.Empty;
		Pos1.Restore ();
		Pos2.Restore ();
		Pos3.Restore ();
		Target.Restore ();

		SetEmpty ();
		btnUpgrade.SetActive (false);
		Grid.gameObject.SetActive (false);
	}




	/// <summary>
	/// Adds the bonus to the target's exp and carries over each full level. For example, exp 40 of
	/// 100 plus 150 gives 190, then 90 at the next level, with the new limit from
	/// ConvertLevelToExp.
	/// </summary>
	internal void SetTarget(int value){
		dexp = Target.exp;
		dmaxExp = Target.max_exp;
		dlevel = Target.level;
		dexp += value;
		while (dexp >= dmaxExp) {
			dexp -= dmaxExp;
			dlevel++;
			dmaxExp = DataManager.ConvertLevelToExp (dlevel);

		}
		txtExp.text = dexp.ToString ();
		txtLevel.text = "Lv" + dlevel.ToString () + ":";
		txtMaxExp.text = "/" + dmaxExp;
	}

	internal void Success(){
		UpgradeManager.Instance.ShowEffTarget (Target.transform);
		Target.exp = dexp;
		Target.max_exp = dmaxExp;
		Target.level = dlevel;
		//Update

		DataManager.ChangePokiByExp(bonusExp,Target.cls.element);
		Target.cls.txtLevel.text = "Lv" + dlevel + ":";

		if (Pos1.isCheck) {
				// Remove detaches each feed card's element, and ResetPos clears the slot without
				// unlocking the card.
				Pos1.cls.Remove ();
				Pos1.ResetPos ();
				}
			
		if (Pos2.isCheck) {
				Pos2.cls.Remove ();
				Pos2.ResetPos ();
				}
		
		if (Pos3.isCheck) {
				Instance.Pos3.cls.Remove ();
				Pos3.ResetPos ();
				}
		DataManager.docPoki = Target.cls.element.Document;
		// Written to disk once, after every feed element has been detached.
		DataManager.docPoki.Save (GlobalGame.pathPoki);
	}
	internal void SetEmpty(){
		txtBonusExp.text = string.Empty;
		txtExp.text = string.Empty;
		txtLevel.text = string.Empty;
		txtMaxExp.text = string.Empty;
		txtName.text = string.Empty;
		txtMsg.text = string.Empty;
		for (int i = 0; i < Target.stars.Length; i++) {
			Target.stars [i].enabled = false;
		}
	}
}
