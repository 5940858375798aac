/*
 * Builds and manages the scrollable grid of the player's monsters. It adds one item per Poki
 * element of the monster document and reads the three team slot ids into a shared static array.
 * Tab buttons wired in Awake call FuncFilter, which either shows only one monster type or reorders
 * the visible items by HP or attack, flipping direction on each press. Each item receives its XML
 * element through a SetInit message and exposes its values as info, which the filters and sorts
 * read. After each rebuild or filter, the content height is recomputed as if items sit two per
 * row, 105 units per row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GridMyTeam : MonoBehaviour
{
    public RectTransform content;
    public Text txtHP, txtAtk, txtInfo, txtLevel, txtName;
    public Button btnAll, btnLeaf, btnFire, btnWater, btnHp, btnAtk;
    /// <summary>
    /// Set in Awake to the last instance that woke, so other scripts can reach this grid
    /// statically.
    /// </summary>
    internal static GridMyTeam Instance;
    public Image imgDrag;
    GameObject itemGridMyTeam;
    /// <summary>
    /// Ids of the monsters in team slots Pos1, Pos2 and Pos3, indexed 0 to 2; Init leaves a slot
    /// unchanged when its element is absent.
    /// </summary>
    internal static string[] idPokiPos = new string[3];
    public GameObject goParent;

    public Sprite spritebtnSelect;
    public Sprite spritebtnNormal;

    /// <summary>
    /// Sort directions for the attack and HP buttons; each press flips its flag, and true means
    /// highest value first.
    /// </summary>
    bool sortAtk;
    bool sortHP;

    /// <summary>
    /// Captured once in Awake, so later changes to this object's position in the hierarchy are not
    /// reflected here.
    /// </summary>
    internal static int idSib;

    void Awake()
    {
        Instance = this;
        imgDrag.enabled = false;
        idSib = transform.GetSiblingIndex();
        // Codes 0 to 3 are the type filters (all, leaf, fire, water) and 4 and 5 the HP and attack
        // sorts; FuncFilter's switch depends on this numbering.
        btnAll.onClick.AddListener(() => { FuncFilter(0); });
        btnLeaf.onClick.AddListener(() => { FuncFilter(1); });
        btnFire.onClick.AddListener(() => { FuncFilter(2); });
        btnWater.onClick.AddListener(() => { FuncFilter(3); });
        btnHp.onClick.AddListener(() => { FuncFilter(4); });
        btnAtk.onClick.AddListener(() => { FuncFilter(5); });
    }


    void Init()
    {
        // Items already under content are reused in order and only those beyond childCount are
        // instantiated, so a second Init does not duplicate rows.
        var max = content.childCount;
        int id = 0;
        itemGridMyTeam = Resources.Load<GameObject>("Prefabs/ItemMyTeam");
        var pokiRoot = DataManager.docPoki.Root;
        // Only elements named Pos1 to Pos3 are read and other children of MyTeam are ignored; each
        // of those three must carry an id attribute, since its Value is read directly.
        foreach (var ele1 in DataManager.docPlayerInfo.Root.Element("MyTeam").Elements())
        {
            if (ele1.Name == ("Pos1"))
            {
                idPokiPos[0] = ele1.Attribute("id").Value;
            }
            else
            if (ele1.Name == ("Pos2"))
            {
                idPokiPos[1] = ele1.Attribute("id").Value;
            }
            else
            if (ele1.Name == ("Pos3"))
            {
                idPokiPos[2] = ele1.Attribute("id").Value;
            }
        }
        foreach (var ele1 in pokiRoot.Elements("Poki"))
        {
            GameObject go;
            if (id < max)
            {
                go = content.GetChild(id).gameObject;
            }
            else
            {
                go = Instantiate(itemGridMyTeam);
                go.transform.parent = content;
                go.transform.localScale = Vector3.one;
            }
            // DontRequireReceiver lets the message pass silently if the item has no SetInit
            // handler.
            go.SendMessage("SetInit", ele1, SendMessageOptions.DontRequireReceiver);
            id++;
        }
        // With 5 monsters, 5 / 2 + 1 = 3 rows, giving 315 units; integer division adds a spare row
        // for even counts, so 4 monsters also give 315.
        content.sizeDelta = new Vector2(content.sizeDelta.x, (id / 2 + 1) * 105);

        if (MyTeamManager.Instance.tutMyTeam.gameObject.activeSelf && id > 0)
        {
            // The hand points at the first item; with no monster owned there is none.
            MyTeamManager.Instance.tutMyTeam.SetHand(content.GetChild(0));
        }
    }

    void FuncFilter(int filter)
    {
        var max = content.childCount;
        var list = new List<ItemMyTeam>();


        int sIndex = 0;
        int step = 1;
        // Type and sort buttons are two separate groups: a type press resets only the four type
        // buttons and a sort press only the two sort buttons, so the active type stays highlighted
        // while sorting.
        if (filter != 4 && filter != 5)
        {
            btnAll.GetComponent<Image>().sprite = spritebtnNormal;
            btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
            btnLeaf.GetComponent<Image>().sprite = spritebtnNormal;
            btnLeaf.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
            btnFire.GetComponent<Image>().sprite = spritebtnNormal;
            btnFire.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
            btnWater.GetComponent<Image>().sprite = spritebtnNormal;
            btnWater.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
        }
        else
        {
            btnHp.GetComponent<Image>().sprite = spritebtnNormal;
            btnHp.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
            btnAtk.GetComponent<Image>().sprite = spritebtnNormal;
            btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
        }

        switch (filter)
        {
            case 0:
                btnAll.GetComponent<Image>().sprite = spritebtnSelect;
                btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                // The type filters check every child, hidden or not, so switching type always
                // starts from the full set.
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    tmp.gameObject.SetActive(true);
                }
                break;
            case 1:
                btnLeaf.GetComponent<Image>().sprite = spritebtnSelect;
                btnLeaf.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    // Type 1 is leaf, 2 fire and 3 water, matching the button order.
                    tmp.gameObject.SetActive(tmp.info.Type == 1);
                }
                break;
            case 2:
                btnFire.GetComponent<Image>().sprite = spritebtnSelect;
                btnFire.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    tmp.gameObject.SetActive(tmp.info.Type == 2);
                }
                break;
            case 3:
                btnWater.GetComponent<Image>().sprite = spritebtnSelect;
                btnWater.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    tmp.gameObject.SetActive(tmp.info.Type == 3);
                }

                break;
            case 4:
                // The flag starts false, so the first press sets it true and sorts highest HP
                // first; the next press reverses the order.
                sortHP = !sortHP;
                btnHp.GetComponent<Image>().sprite = spritebtnSelect;
                btnHp.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                btnAtk.GetComponent<Image>().sprite = spritebtnNormal;
                btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    // Only visible items are collected, so a sort keeps the current type filter.
                    if (tmp.gameObject.activeSelf)
                    {
                        list.Add(tmp);
                    }
                }
                // The list is always ordered highest HP first. Placing it from index 0 upward
                // keeps that order, and placing it from the last index downward reverses it. For
                // example, with no hidden items and HP 30, 20, 10 and sortHP false, they land at
                // 2, 1, 0, giving 10, 20, 30.
                sIndex = sortHP ? 0 : list.Count - 1;
                step = sortHP ? 1 : -1;
                foreach (var item in list.OrderByDescending(x => x.info.Hp))
                {
                    item.transform.SetSiblingIndex(sIndex);
                    sIndex += step;
                }

                break;
            case 5:
                // Same scheme as the HP sort, keyed on Atk; the first press sorts highest attack
                // first.
                sortAtk = !sortAtk;
                btnAtk.GetComponent<Image>().sprite = spritebtnSelect;
                btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 110);
                btnHp.GetComponent<Image>().sprite = spritebtnNormal;
                btnHp.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 89);
                for (int i = 0; i < max; i++)
                {
                    var tmp = content.GetChild(i).GetComponent<ItemMyTeam>();
                    if (tmp.gameObject.activeSelf)
                    {
                        list.Add(tmp);
                    }
                }
                sIndex = sortAtk ? 0 : list.Count - 1;
                step = sortAtk ? 1 : -1;
                foreach (var item in list.OrderByDescending(x => x.info.Atk))
                {
                    item.transform.SetSiblingIndex(sIndex);
                    sIndex += step;
                }
                break;
            default:
                break;
        }

        // GetComponentsInChildren skips inactive objects by default, so the height fits only the
        // items left visible; 3 shown gives (1 + 1) * 105 = 210.
        max = content.GetComponentsInChildren<ItemMyTeam>().Length;
        content.sizeDelta = new Vector2(content.sizeDelta.x, (max / 2 + 1) * 105);
    }

}
