/*
 * One upgrade slot: the target or one of three feed slots. SetValue puts a card in the slot, locks
 * it and, for the target, fills the level and exp header on UpgradeLevel. Restore gives the card
 * back and works out the totals again, while ResetPos only clears the slot once its card has been
 * used up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PosUpgradeLevel : MonoBehaviour {
	public Image[] stars;
	public Image img;
	public bool isCheck;
	/// <summary>
	/// Marks the slot whose card is upgraded; the others are feed slots.
	/// </summary>
	public bool isTarget;
	public int level;
	public int exp;
	public int max_exp;
	internal ItemUpgradeLevel cls;
	internal float percent;
	internal bool isPlus;
	/// <summary>
	/// Locking the card through isDisable stops the same card from going into a second slot.
	/// </summary>
	internal void SetValue(ItemUpgradeLevel pr){
		isCheck = true;
		img.enabled = true;
		pr.isDisable = true;
		isPlus = true;
		UpgradeManager.Instance.SendMessage ("SetSelect", pr.GetComponent<RectTransform>(),SendMessageOptions.DontRequireReceiver);
		UpgradeManager.Instance.SendMessage ("SetCheck", pr.transform,SendMessageOptions.DontRequireReceiver);
		img.sprite = pr.imgPoki.sprite;
		level = int.Parse (pr.element.Attribute ("level").Value);
		if (isTarget) {
			UpgradeLevel.Instance.txtLevel.text = "Lv" + level + ":";
			UpgradeLevel.Instance.txtName.text = pr.strName;
			// The exp needed for the next level, from the card's current level.
			max_exp = DataManager.ConvertLevelToExp (level);
			exp = int.Parse (pr.element.Attribute ("exp").Value);
			UpgradeLevel.Instance.dexp = exp;
			UpgradeLevel.Instance.txtExp.text = exp.ToString ();
			UpgradeLevel.Instance.txtMaxExp.text = "/" + max_exp;
			int star = pr.star;
			for (int i = 0; i < stars.Length; i++) {
				if (i < star)
					stars [i].enabled = true;
				else
					stars [i].enabled = false;

			}
		}
		cls = pr;
	}
	/// <summary>
	/// Clears the slot without unlocking the card, since after an upgrade the card has already been
	/// removed.
	/// </summary>
	internal void ResetPos(){
		if (isTarget) {
			UpgradeLevel.Instance.txtLevel.text = string.Empty;
			UpgradeLevel.Instance.txtName.text = string.Empty;
			UpgradeLevel.Instance.txtMaxExp.text = string.Empty;
			UpgradeLevel.Instance.txtExp.text = string.Empty;

			for (int i = 0; i < stars.Length; i++) {
				stars [i].enabled = false;

			}
		}
		img.enabled = false;
		isCheck = false;
		level = 0;
		cls = null;
	}

	internal void Restore(){
		// Empty slots do nothing.
		if (!isCheck)
			return;
		if (isTarget) {
			UpgradeLevel.Instance.txtLevel.text = string.Empty;
			UpgradeLevel.Instance.txtName.text = string.Empty;
			UpgradeLevel.Instance.txtMaxExp.text = string.Empty;
			UpgradeLevel.Instance.txtExp.text = string.Empty;
			for (int i = 0; i < stars.Length; i++) {
				stars [i].enabled = false;
			}
			UpgradeLevel.Instance.btnUpgrade.SetActive (false);
		}
		else{
			// isCheck is cleared before PlusTarget so that this slot's exp is left out of the new
			// bonus and price.
			isCheck = false;
			UpgradeLevel.Instance.PlusTarget();
		}
		img.enabled = false;
		// Unlocks the card so it can be clicked into a slot again.
		cls.isDisable = false;
		isCheck = false;
		level = 0;
		UpgradeLevel.Instance.ShowHit ();
		UpgradeLevel.Instance.ShowUpgradeIfAnyFeed ();
		UpgradeManager.Instance.check.SetActive (false);
		cls = null;
	}

	void OnMouseDown(){
		Restore ();
	}
}
