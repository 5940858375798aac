/*
 * Holds one input slot of the fossil merge. SetValue takes one unit from a stock item in memory
 * and shows it, ResetPos saves that reduced count once the item is consumed, and Restore hands the
 * unit back unsaved and clears the target preview. Clicking a filled slot restores it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PosFossil : MonoBehaviour
{

    public Text txtLevel;
    public Image img;
    public bool isCheck;
    internal int level;
    public ItemFossil cls;

    internal void SetValue(ItemFossil pr)
    {
        // Items without stock are ignored, which leaves the slot empty so the all-filled check in
        // ClickItem fails.
        if (pr.count < 1)
            return;
        isCheck = true;
        img.enabled = true;
        img.sprite = pr.imgFossil.sprite;
        level = pr.level;
        txtLevel.text = "Level: " + level;
        pr.count--;
        pr.txtCount.text = "x" + pr.count;
        cls = pr;
        if (pr.count <= 0)
            UpgradeManager.Instance.SendMessage("SetSelect", pr.GetComponent<RectTransform>(), SendMessageOptions.DontRequireReceiver);
        UpgradeManager.Instance.SendMessage("SetCheck", pr.transform, SendMessageOptions.DontRequireReceiver);
    }
    internal void ResetPos()
    {
        // Adding zero only writes the already-decremented count to the file.
        cls.SetValue(0);
        if (cls.count == 0)
            cls.gameObject.SetActive(false);
        txtLevel.text = string.Empty;
        img.enabled = false;
        if (cls.imgSelect)
        {
            cls.imgSelect.enabled = false;
        }
        cls.imgSelect = null;
        isCheck = false;
        cls = null;
    }
    internal void Restore()
    {
        // Restoring an empty slot does nothing.
        if (!isCheck)
            return;
        txtLevel.text = string.Empty;
        FossilElement.Instance.Target.img.enabled = false;
        FossilElement.Instance.btnUpgrade.SetActive(false);
        FossilElement.Instance.txtPercent.text = string.Empty;
        img.enabled = false;
        isCheck = false;
        cls.count++;
        if (cls.imgSelect)
        {
            cls.imgSelect.enabled = false;
        }
        cls.imgSelect = null;
        cls.txtCount.text = "x" + cls.count;
        cls.gameObject.SetActive(true);
        cls = null;
    }
    void OnMouseDown()
    {
        Restore();
    }
}
