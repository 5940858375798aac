using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// One choice on the select screens, bound to an element of the SelectLevel save: a world in
/// SelectStage, a difficulty or a level in SelectLevel. A locked one does nothing when clicked.
/// </summary>
public class ItemLevel : MonoBehaviour
{
	public Text txtName;
	public GameObject goLock;
	public Image[] imgStar;
	internal XElement element;
	internal bool isOpen;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	internal void SetInfo(XElement prElement)
	{
		element = prElement;
		// A world is opened with "true", a difficulty or a level with 1 (DataGamePlay.SetStateSelectLevel).
		isOpen = element.Attribute("state").Value == "true" || element.Attribute("state").Value == "1";
		goLock.SetActive(!isOpen);
		// A level shows its name and stars; a world or a difficulty shows its element name.
		XAttribute attName = element.Attribute("name");
		txtName.text = attName != null ? attName.Value : element.Name.ToString();
		XAttribute attStar = element.Attribute("star");
		for (int i = 0; i < imgStar.Length; i++)
		{
			imgStar[i].gameObject.SetActive(i < int.Parse(attStar.Value));
		}
	}

	public void OnClick()
	{
		if (!isOpen)
			return;
		PlayerManager.PlaySoundButton();
		// The depth in the save tells what this is: a world under the root, its difficulty, or a level.
		switch (element.Ancestors().Count())
		{
			case 1:
				PlayerPrefs.SetString("map", element.Name.ToString());
				SceneManager.LoadScene("SelectLevel");
				break;
			case 2:
				StageLevelManager.Instance.ShowStage(element);
				break;
			default:
				// ChangeNangLuong refuses, with the energy message, a cost above the energy left.
				if (PlayerManager.Instance.ChangeNangLuong(-int.Parse(element.Attribute("nangluong").Value)))
				{
					PlayerPrefs.SetString("stage", element.Parent.Name.ToString());
					PlayerPrefs.SetString("level", element.Name.ToString());
					SceneManager.LoadScene("Loading");
				}
				break;
		}
	}
}
