/*
 * One selectable Poki card in the level-upgrade list: SetInit reads its XML element into labels,
 * icons, stars and the exp it gives as feed. A click passes the card to UpgradeLevel.ClickItem,
 * and holding the button long enough opens its info panel. Remove deletes a card that was used up
 * as feed from the Poki document and from the player's team.
 */
using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemUpgradeLevel : MonoBehaviour
{
		internal XElement element;
		public Image[] stars;
		public Text txtHP;
		public Text txtAtk;
		public Text txtLevel;
		public Text txtName;
		public Image imgType;
		public Image imgPoki;
		/// <summary>
		/// Set while the card sits in an upgrade slot; UpgradeLevel.ClickItem ignores cards with
		/// this flag.
		/// </summary>
		public bool isDisable;
		/// <summary>
		/// Exp this card gives when used as feed, read by UpgradeLevel.PlusTarget.
		/// </summary>
		internal int exp;
		internal int level;
		internal int star;
		internal int type;
		internal string strName;
		bool isDown;
		public event ActionClickItemUpgradeLevel ClickItem;

		/// <summary>
		/// Enables the first count stars and disables the rest.
		/// </summary>
		internal void SetStar (int count)
		{
				for (int i = 0; i < stars.Length; i++) {
						if (i < count)
								stars [i].enabled = true;
						else
								stars [i].enabled = false;
				}
		}

		void Start ()
		{
				// The click handler depends on UpgradeLevel.Instance, which is assigned in
				// UpgradeLevel.Awake.
				ClickItem += UpgradeLevel.Instance.ClickItem;
				GetComponent<Button> ().onClick.AddListener (() =>
				{
						ClickItem (this);
				});
		}

		public void ButtonDown ()
		{
				print ("Down");
				isDown = true;
				// Press and hold: ShowInfo runs after the delay, but only if ButtonUp has not
				// cleared isDown by then.
				Invoke ("ShowInfo", GlobalGame.timeShowPokiInfo);
		}

		public void ButtonUp ()
		{
				print ("Up");
				isDown = false;
		}

		private void SetInit (XElement prElement)
		{
				element = prElement;
				//Xet type
				string strIcon = element.Attribute ("type").Value == "1" ? "leaf" : element.Attribute ("type").Value == "2" ? "fire" : "water";
				string path = "Images/Texture/item_" + strIcon;
				imgType.sprite = Resources.Load<Sprite> (path);

				level = int.Parse (element.Attribute ("level").Value);
				// As feed, a card gives a quarter of the exp value ConvertLevelToExp returns for
				// its level.
				exp = DataManager.ConvertLevelToExp (level) / 4;

				// A bonus attack other than "0" is appended, for example atk "30" with bonusAtk
				// "5" shows "30+5".
				txtAtk.text = element.Attribute ("atk").Value + (element.Attribute ("bonusAtk").Value == "0" ? string.Empty : "+" + element.Attribute ("bonusAtk").Value);
				txtHP.text = element.Attribute ("hp").Value;
				type = int.Parse (element.Attribute ("type").Value);
				txtLevel.text = "Lv:" + element.Attribute ("level").Value;
				// The display name drops the first character of the id and capitalises the next
				// one, for example "xfoo" becomes "Foo".
				strName = element.Attribute ("id").Value.Substring (1);
				strName = strName.Substring (0, 1).ToUpper () + strName.Substring (1);
				txtName.text = strName;
				Sprite poki = Resources.Load<Sprite> ("Images/Monster/" + element.Attribute ("path").Value + "/" + element.Attribute ("id").Value);

				star = int.Parse (element.Attribute ("star").Value);
				for (int i = 0; i < stars.Length; i++) {
						if (i < star) {
								stars [i].enabled = true;
						} else
								stars [i].enabled = false;
				}
				imgPoki.sprite = poki;
		}

		internal void Remove ()
		{
		// Only a card that was placed in a slot can be removed.
		if (!isDisable)
			return;
		// A card in the team (state "1") has its matching MyTeam entry's id cleared, and the
		// player info is saved right away.
		if (element.Attribute("state").Value == "1") {
			string id = element.Attribute ("id").Value;
			foreach (XElement e in DataManager.docPlayerInfo.Root.Element("MyTeam").Elements()) {
				if (e.Attribute ("id").Value == id) {
					
						e.Attribute ("id").SetValue (string.Empty);
					DataManager.docPlayerInfo = e.Document;
					e.Document.Save (GlobalGame.pathPlayerInfo);
					break;
				}
			}
		}
				// The document is kept before the element is detached; the caller saves it
				// afterwards.
				DataManager.docPoki = element.Document;
				element.Remove ();

				gameObject.SetActive (false);

		}
		private void ShowInfo(){
		if (!isDown)
			return;
		isDown = false;
				TutPokiInfo.Instance.SetValue (DataManager.ConvertXMLToPoki (element), false);

		}
}
