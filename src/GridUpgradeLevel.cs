/*
 * Builds the upgrade list from the Poki XML entries and lets buttons filter it by type and sort it
 * by atk or hp. Init reuses existing list children before instantiating new ones, then hides any
 * leftovers. FuncFilter hides items that don't match, then reorders the rest by moving each to the
 * end of the sibling list in descending stat order, with the grid layout paused while this
 * happens. The type buttons and the sort buttons each keep one highlighted choice, shown by the
 * select sprite and a larger size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GridUpgradeLevel : MonoBehaviour
{
    public RectTransform content;
    public Button btnAll, btnLeaf, btnFire, btnWater, btnAtk, btnLevel;
    public Sprite spritebtnSelect, spritebtnNormal;
    GameObject itemGridLevel;

    /// <summary>
    /// Sort key for FuncFilter: true sorts by the atk attribute and false by hp. It starts true to
    /// match the Atk button highlighted in Awake.
    /// </summary>
    bool filterAtk = true;
    void Awake()
    {
        // Codes 0 to 3 are type filters, with 0 meaning all, while 5 sorts by atk and 4 by hp. All
        // and Atk start highlighted as the defaults.
        btnAll.onClick.AddListener(() => { FuncFilter(0); });
        btnLeaf.onClick.AddListener(() => { FuncFilter(1); });
        btnFire.onClick.AddListener(() => { FuncFilter(2); });
        btnWater.onClick.AddListener(() => { FuncFilter(3); });
        btnAtk.onClick.AddListener(() => { FuncFilter(5); });
        btnLevel.onClick.AddListener(() => { FuncFilter(4); });
        btnAll.GetComponent<Image>().sprite = spritebtnSelect;
        btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
        btnAtk.GetComponent<Image>().sprite = spritebtnSelect;
        btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
    }
    void Init()
    {
        int count = content.childCount;
        int n = 0;
        itemGridLevel = Resources.Load<GameObject>("Prefabs/ItemUpgradeLevel");


        XElement root = DataManager.docPoki.Root;
        foreach (XElement elm in root.Elements("Poki"))
        {
            GameObject item;
            // Existing children are reused in order (shown again, as a filter or an earlier Init may
            // have hidden them), new ones are made only for extra entries, and leftovers are hidden.
            if (n < count)
            {
                item = content.GetChild(n).gameObject;
                item.SetActive(true);
            }
            else
            {
                item = Instantiate(itemGridLevel);
                item.transform.parent = content;
                item.transform.localScale = Vector3.one;
            }

            item.SendMessage("SetInit", elm, SendMessageOptions.DontRequireReceiver);

            n++;

        }

        if (n < count)
        {

            for (int i = n; i < count; i++)
            {
                content.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Allows one 105-unit row per two entries, plus one row. For example, 5 entries give
        // (2+1)*105 = 315.
        content.sizeDelta = new Vector2(content.sizeDelta.x, (n / 2 + 1) * 105);
    }

    void FuncFilter(int filter)
    {
        int count = content.childCount;
        List<ItemUpgradeLevel> items = new List<ItemUpgradeLevel>();

        // Only the button group being changed is reset to normal, so one type choice and one sort
        // choice stay highlighted together.
        if (filter != 4 && filter != 5)
        {
            //Name Normal     
            btnAll.GetComponent<Image>().sprite = spritebtnNormal;
            btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
            //Name Leaf 
            btnLeaf.GetComponent<Image>().sprite = spritebtnNormal;
            btnLeaf.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
            //Name Fire       
            btnFire.GetComponent<Image>().sprite = spritebtnNormal;
            btnFire.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
            //Name Water      
            btnWater.GetComponent<Image>().sprite = spritebtnNormal;
            btnWater.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
        }
        else
        {
            //Name Level     
            btnLevel.GetComponent<Image>().sprite = spritebtnNormal;
            btnLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
            //Name Atk    
            btnAtk.GetComponent<Image>().sprite = spritebtnNormal;
            btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 89f);
        }

        // The grid layout is off while siblings are moved and is switched back on at the end, so
        // it lays out only the final order.
        content.GetComponent<GridLayoutGroup>().enabled = false;
        switch (filter)
        {
            case 0:
                btnAll.GetComponent<Image>().sprite = spritebtnSelect;
                btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                for (int i = 0; i < count; i++)
                {
                    var item = content.GetChild(i).GetComponent<ItemUpgradeLevel>();
                    // Matching items are collected and reactivated after sorting. Items flagged
                    // isDisable are hidden under every type filter.
                    if (!item.isDisable)
                    { items.Add(item); }
                    else { item.gameObject.SetActive(false); }

                }
                break;
            case 1:
                btnLeaf.GetComponent<Image>().sprite = spritebtnSelect;
                btnLeaf.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                for (int i = 0; i < count; i++)
                {
                    var item = content.GetChild(i).GetComponent<ItemUpgradeLevel>();
                    if (!item.isDisable && item.type == 1) { items.Add(item); }
                    else { item.gameObject.SetActive(false); }

                }
                break;
            case 2:
                btnFire.GetComponent<Image>().sprite = spritebtnSelect;
                btnFire.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                for (int i = 0; i < count; i++)
                {
                    var item = content.GetChild(i).GetComponent<ItemUpgradeLevel>();
                    if (!item.isDisable && item.type == 2) { items.Add(item); }
                    else { item.gameObject.SetActive(false); }

                }
                break;
            case 3:
                btnWater.GetComponent<Image>().sprite = spritebtnSelect;
                btnWater.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                for (int i = 0; i < count; i++)
                {
                    var item = content.GetChild(i).GetComponent<ItemUpgradeLevel>();
                    if (!item.isDisable && item.type == 3) { items.Add(item); }
                    else { item.gameObject.SetActive(false); }

                }
                break;
            case 4:
                btnLevel.GetComponent<Image>().sprite = spritebtnSelect;
                btnLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                filterAtk = false;
                // GetComponentsInChildren skips inactive children by default, so sorting keeps
                // hidden the items that the current type filter hid.
                items = content.GetComponentsInChildren<ItemUpgradeLevel>().ToList();
                break;
            case 5:
                btnAtk.GetComponent<Image>().sprite = spritebtnSelect;
                btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 110f);
                filterAtk = true;
                items = content.GetComponentsInChildren<ItemUpgradeLevel>().ToList();
                break;
            default:
                break;
        }
        // Stat values are parsed from each item's XML on every call. OrderByDescending is stable,
        // so equal values keep their current relative order.
        var sorted = items.OrderByDescending(x => filterAtk ? int.Parse(x.element.Attribute("atk").Value) : int.Parse(x.element.Attribute("hp").Value));
        foreach (var item in sorted)
        {
            // Moving each item to the end in sorted order leaves the children arranged highest
            // first.
            item.transform.SetAsLastSibling();
            item.gameObject.SetActive(true);
        }
        content.GetComponent<GridLayoutGroup>().enabled = true;
        content.transform.localPosition = Vector3.zero;
    }
}
