/*
 * A grid entry for one creature on the team screen. It is built from an XML element, shows the
 * creature's picture and element type, and turns clicks, long presses and drags into actions on
 * the three team slots. A click passes the item to the manager's ClickItem, which fills the info
 * panel. A press held for GlobalGame.timeShowPokiInfo opens a detail popup, unless the press ended
 * or a drag began first. Dropping a drag near a slot places the item there. isDisable marks an
 * item that already sits in a slot and blocks dragging it again.
 */
using System;
using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;

public class ItemMyTeam : MonoBehaviour
{
    public Image img, imgType;
    internal PokiInfo info;
    internal bool isDisable = false;
    public Image imgSelect, imgPos;
    public XElement element;

    /// <summary>
    /// Start subscribes the manager's handler to this event, and the button listener raises it with
    /// this item.
    /// </summary>
    public event ActionClickItemMyTeam ClickItem;

    bool isDown = false;
    bool isDrag = false;

    void Start()
    {
        ClickItem += MyTeamManager.Instance.ClickItem;
        GetComponent<Button>().onClick.AddListener(() => {
            ClickItem(this);
        });
    }
    public void DownButton()
    {
        isDown = true;
        // ShowInfo runs once after the delay. If UpButton or BeginDrag clears isDown first, it
        // returns without showing anything.
        Invoke("ShowInfo", GlobalGame.timeShowPokiInfo);
    }

    public void UpButton()
    {
        isDown = false;
    }

    void ShowInfo()
    {
        if (!isDown)
            return;
        // A quick second press leaves two ShowInfo calls pending. Clearing the flag makes the
        // second one return, so only one popup opens.
        isDown = false;

        TutPokiInfo.Instance.SetValue(info, false);
    }


    public void Drag()
    {
        if (isDisable)
            return;
        // The cast to Vector2 drops z, so the drag image is placed at z 0 under the pointer.
        GridMyTeam.Instance.imgDrag.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void EndDrag()
    {
        if (isDisable)
            return;
        // The first slot within 0.6 world units of the drop wins, tested in the order 1, 2, 3. A
        // drop far from all three does nothing. OnClick(true) places itemSelect, which BeginDrag
        // set, and ClickItem then refreshes the info panel.
        isDrag = false;
        GridMyTeam.Instance.imgDrag.enabled = false;
        Vector2 pos = GridMyTeam.Instance.imgDrag.transform.position;
        Vector2 pos1 = MyTeamManager.Instance.Pos1.transform.position;
        Vector2 pos2 = MyTeamManager.Instance.Pos2.transform.position;
        Vector2 pos3 = MyTeamManager.Instance.Pos3.transform.position;

        if (Vector2.Distance(pos, pos1) < 0.6f)
        {
            MyTeamManager.Instance.Pos1.OnClick(true);
            MyTeamManager.Instance.ClickItem(MyTeamManager.Instance.itemSelect);
        }
        else if (Vector2.Distance(pos, pos2) < 0.6f)
        {
            MyTeamManager.Instance.Pos2.OnClick(true);
            MyTeamManager.Instance.ClickItem(MyTeamManager.Instance.itemSelect);
        }
        else if (Vector2.Distance(pos, pos3) < 0.6f)
        {
            MyTeamManager.Instance.Pos3.OnClick(true);
            MyTeamManager.Instance.ClickItem(MyTeamManager.Instance.itemSelect);
        }
    }

    public void BeginDrag()
    {
        if (isDisable)
            return;
        // Starting a drag cancels the pending long-press popup.
        isDown = false;
        isDrag = true;
        // The slot's OnClick reads this selection when the drop lands.
        MyTeamManager.Instance.itemSelect = this;
        GridMyTeam.Instance.imgDrag.enabled = true;
        GridMyTeam.Instance.imgDrag.sprite = img.sprite;
    }

    void SetInit(XElement prElement)
    {
        element = prElement;
        this.info = DataManager.ConvertXMLToPoki(element);
        // Type 1 gives leaf, 2 gives fire and any other value gives water.
        string type = info.Type == 1 ? "leaf" : (info.Type == 2 ? "fire" : "water");
        string path = "Images/Texture/item_" + type;
        imgType.sprite = Resources.Load<Sprite>(path);

        img.sprite = Resources.Load<Sprite>(GlobalGame.pathItemPoki + info.Path + "/" + info.Id);

        // Rebuilds the saved team. An item whose id matches the saved id for slot N, and whose
        // state is 1, goes into slot N. It is skipped if another slot already holds the same id.
        // SetValue also saves both files.
        if (info.Id == GridMyTeam.idPokiPos[0] && info.state == 1)
        {
            if (MyTeamManager.Instance.Pos2.cls == null || MyTeamManager.Instance.Pos2.cls.info.Id != info.Id)
                if (MyTeamManager.Instance.Pos3.cls == null || MyTeamManager.Instance.Pos3.cls.info.Id != info.Id)
                {
                    MyTeamManager.Instance.Pos1.SetValue(this);
                }
        }
        else if (info.Id == GridMyTeam.idPokiPos[1] && info.state == 1)
        {
            if (MyTeamManager.Instance.Pos1.cls == null || MyTeamManager.Instance.Pos1.cls.info.Id != info.Id)
                if (MyTeamManager.Instance.Pos3.cls == null || MyTeamManager.Instance.Pos3.cls.info.Id != info.Id)
                {
                    MyTeamManager.Instance.Pos2.SetValue(this);
                }
        }
        else if (info.Id == GridMyTeam.idPokiPos[2] && info.state == 1)
        {
            if (MyTeamManager.Instance.Pos1.cls == null || MyTeamManager.Instance.Pos1.cls.info.Id != info.Id)
                if (MyTeamManager.Instance.Pos2.cls == null || MyTeamManager.Instance.Pos2.cls.info.Id != info.Id)
                {
                    MyTeamManager.Instance.Pos3.SetValue(this);
                }
        }
    }
}
