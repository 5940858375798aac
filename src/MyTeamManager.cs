/*
 * Coordinates the team screen. It owns the three slots, the item grid and the info panel, and
 * exposes the singleton that the other team classes call. Awake empties all three slots before any
 * Start runs. Start then reads the saved MyTeam element, has the grid build its items, which may
 * refill slots, and selects one item to display. ClickItem fills the info panel and moves the
 * selection highlight, SaveValue writes a slot's creature id to the player file, and SetDefault
 * empties every slot.
 */
using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;
using System.Linq;

public class MyTeamManager : MonoBehaviour
{
    public GridMyTeam Grid;
    public PosMyTeam Pos1, Pos2, Pos3;

    public Image imgPoki, imgType;
    public Image[] imgStars;
    public Text txtMota, txtLevel, txtName, txtHp, txtAtk;

    public GameObject Info;
    public GameObject[] hits;

    public TutMyTeam tutMyTeam;

    internal ItemMyTeam itemSelect;
    internal static XElement elementMyTeam;
    internal static int idSib = 0;
    private void Awake()
    {
        Instance = this;
        idSib = this.transform.GetSiblingIndex();
        // ResetPos reads Instance.hits, so Instance has to be assigned before these calls.
        Pos1.ResetPos();
        Pos2.ResetPos();
        Pos3.ResetPos();
    }
    internal static MyTeamManager Instance = null;
    // Use this for initialization
    void Start()
    {
        elementMyTeam = DataManager.docPlayerInfo.Root.Element("MyTeam");
        Info.SetActive(false);
        // SendMessage calls a method named Init on the grid object. DontRequireReceiver avoids an
        // error if none exists.
        Grid.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
        // With no slot filled, the first grid child is selected, if the grid holds any.
        if (!Pos1.isCheck && !Pos2.isCheck && !Pos3.isCheck && GridMyTeam.Instance.content.childCount > 0)
            ClickItem(GridMyTeam.Instance.content.GetChild(0).GetComponent<ItemMyTeam>());

        // This runs after the first-child selection, so the highest filled slot wins. For example,
        // with slots 1 and 3 filled, Pos3's creature is shown.
        if (Pos3.isCheck)
            ClickItem(Pos3.cls);
        else if (Pos2.isCheck)
            ClickItem(Pos2.cls);
        else if (Pos1.isCheck)
            ClickItem(Pos1.cls);
    }

    private void OnEnable()
    {
        Grid.gameObject.SetActive(true);
    }

    internal void ClickItem(ItemMyTeam param)
    {
        Info.SetActive(true);
        txtAtk.text = param.info.Atk + string.Empty;
        txtHp.text = param.info.Hp + string.Empty;
        // Level 5 with MaxLevel 10 and a non-empty IdNext gives "Lv5/10:". An empty IdNext gives
        // "Lv5:".
        txtLevel.text = "Lv" + param.info.Level + (param.info.IdNext != string.Empty ? "/" + param.info.MaxLevel : string.Empty) + ":";
        // Single throws unless exactly one skill element has an id equal to TypeSkill.
        var skill = DataManager.docSkill.Root.Elements().Where(x => x.Attribute("id").Value == param.info.TypeSkill.ToString()).Single();

        txtMota.text = param.info.Des;
        txtName.text = param.info.Name;
        imgPoki.sprite = param.img.sprite;

        string type = param.info.Type == 1 ? "leaf" : (param.info.Type == 2 ? "fire" : "water");
        string path = "Images/Texture/frame_" + type;
        imgType.sprite = Resources.Load<Sprite>(path);

        int count = param.info.Star;
        // Star 3 lights the first three star images and hides the rest.
        for (int i = 0; i < imgStars.Length; i++)
        {
            imgStars[i].enabled = i < count;
        }

        // Unity's bool test is false for a null or destroyed item, so the first selection skips
        // the unhighlight.
        if (itemSelect)
            itemSelect.imgSelect.enabled = false;

        itemSelect = param;
        param.imgSelect.enabled = true;

    }

    internal void SaveValue(string idPoki, int idPos)
    {
        // Only the first child named PosN is updated, and the whole player file is saved at once.
        // With no match, nothing is written.
        foreach (var item in elementMyTeam.Elements())
        {
            if (item.Name == "Pos" + idPos)
            {
                item.Attribute("id").SetValue(idPoki);
                item.Document.Save(GlobalGame.pathPlayerInfo);
                break;
            }

        }
    }

    internal void SetDefault()
    {
        Info.SetActive(false);
        Pos1.Restore();
        Pos2.Restore();
        Pos3.Restore();
    }
}
