using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fills the select screens from the SelectLevel save. In SelectStage ArrButton holds the worlds;
/// in SelectLevel it holds the difficulties of the world in PlayerPrefs "map", and the levels of
/// the one shown fill content.
/// </summary>
public class StageLevelManager : MonoBehaviour
{
	internal static StageLevelManager Instance;
	public ItemLevel[] ArrButton;
	public Transform content;
	public GameObject goItem;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Read from the file, as DataGamePlay does, so the unlocks a battle saved show here.
		XElement root = XDocument.Parse(File.ReadAllText(GlobalGame.pathSelectLevel)).Root;
		bool isSelectStage = SceneManager.GetActiveScene().name == "SelectStage";
		// The buttons follow the element order of the save: the worlds under the root, or Normal,
		// Hard and Hell under the world.
		var list = (isSelectStage ? root : root.Element(PlayerPrefs.GetString("map"))).Elements().ToList();
		for (int i = 0; i < ArrButton.Length; i++)
		{
			ArrButton[i].SetInfo(list[i]);
		}
		if (!isSelectStage)
		{
			ShowStage(list[0]);
		}
	}

	internal void ShowStage(XElement prStage)
	{
		// Children are reused by index and named after their level, new ones made past the count,
		// and the ones left over hidden.
		int index = 0;
		foreach (XElement item in prStage.Elements())
		{
			GameObject go;
			if (index < content.childCount)
			{
				go = content.GetChild(index).gameObject;
			}
			else
			{
				go = Instantiate(goItem);
				go.transform.parent = content;
				go.transform.localScale = Vector3.one;
			}
			go.name = item.Name.ToString();
			go.SetActive(true);
			go.GetComponent<ItemLevel>().SetInfo(item);
			index++;
		}
		for (; index < content.childCount; index++)
		{
			content.GetChild(index).gameObject.SetActive(false);
		}
	}
}
