using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;

/// <summary>
/// One entry of the skill-upgrade list: a fossil (SetInitFossil) or an owned monster (SetInitPoki).
/// GridUpgradeSkill filters on type and sorts on the element's level, atk or hp.
/// </summary>
public class ItemUpgradeSkill : MonoBehaviour
{
		internal XElement element;
		public Image img;
		public Image imgType;
		public Text txtName;
		public Text txtLevel;
		public Text txtCount;
		public Text txtHP;
		public Text txtAtk;
		public bool isDisable;
		internal int type;

		private void SetInitFossil (XElement prElement)
		{
				element = prElement;
				type = int.Parse (element.Attribute ("type").Value);
				imgType.sprite = Resources.Load<Sprite> ("Images/Texture/item_" + (type == 1 ? "leaf" : type == 2 ? "fire" : "water"));
				img.sprite = Resources.Load<Sprite> ("Images/Texture/" + element.Attribute ("id").Value);
				txtName.text = element.Attribute ("name").Value;
				txtLevel.text = "Lv:" + element.Attribute ("level").Value;
				txtCount.text = "x" + element.Attribute ("count").Value;
				txtHP.text = txtAtk.text = string.Empty;
				// A reused child may have been hidden by a filter or as a leftover.
				gameObject.SetActive (true);
		}

		private void SetInitPoki (XElement prElement)
		{
				element = prElement;
				type = int.Parse (element.Attribute ("type").Value);
				imgType.sprite = Resources.Load<Sprite> ("Images/Texture/item_" + (type == 1 ? "leaf" : type == 2 ? "fire" : "water"));
				img.sprite = Resources.Load<Sprite> ("Images/Monster/" + element.Attribute ("path").Value + "/" + element.Attribute ("id").Value);
				// The name is the id without its first character, capitalized, as in ItemUpgradeLevel.
				string strName = element.Attribute ("id").Value.Substring (1);
				txtName.text = strName.Substring (0, 1).ToUpper () + strName.Substring (1);
				txtLevel.text = "Lv:" + element.Attribute ("level").Value;
				txtCount.text = string.Empty;
				txtHP.text = element.Attribute ("hp").Value;
				txtAtk.text = element.Attribute ("atk").Value + (element.Attribute ("bonusAtk").Value == "0" ? string.Empty : "+" + element.Attribute ("bonusAtk").Value);
				gameObject.SetActive (true);
		}
}
