/*
 * One of the three team slots. A slot shows the creature of the ItemMyTeam it holds in cls, keeps
 * isCheck true while filled, and shows its marker object hit only while empty. OnClick places the
 * manager's selected item, freeing any previous occupant. If the selected item is already placed,
 * it empties the slot instead, and it refuses an item whose id another slot holds. Placing and
 * freeing set the creature's state attribute and the PosN id. SetValue also saves both files,
 * while OnClick and Restore only edit them in memory. Drags between slots swap occupants, and a
 * drop low on the screen empties the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PosMyTeam : MonoBehaviour
{
    internal string type;
    public Image[] stars;
    public Image img, imgType;
    public Text txtLevel, txtName;

    public bool isCheck = false;
    internal int countStar = 0;
    internal ItemMyTeam cls;
    internal GameObject hit;
    /// <summary>
    /// Set to 1, 2 or 3. It selects hits[idPos - 1] and the PosN element name.
    /// </summary>
    public int idPos;

    bool isDrag;
    void Start()
    {
        // An endless ping-pong pulse between normal size and 1.1 times.
        LeanTween.scale(img.gameObject, Vector3.one * 1.1f, 1.5f).setLoopPingPong();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // A tap passes false, so on slot 1 a duplicate shows the slot's own occupant instead
            // of a message. Drops pass true.
            OnClick(false);
        });
    }


    internal void SetValue(ItemMyTeam pr)
    {
        // Placed items are skipped, so restoring a saved team cannot place the same item twice.
        if (pr.isDisable)
            return;

        this.isCheck = true;

        img.enabled = true;
        img.sprite = pr.img.sprite;
        img.SetNativeSize();

        imgType.enabled = true;
        pr.imgPos.enabled = true;
        // Of the restored occupants, only the one in slot 3 keeps its selection highlight on.
        pr.imgSelect.enabled = (this.idPos == 3);

        MyTeamManager.Instance.SaveValue(pr.info.Id, idPos);

        pr.element.Attribute("state").SetValue(1);
        DataManager.docPoki = pr.element.Document;
        pr.element.Document.Save(GlobalGame.pathPoki);

        pr.isDisable = true;
        imgType.sprite = pr.imgType.sprite;

        countStar = pr.info.Star;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].enabled = i < countStar;
        }

        type = pr.info.Type + string.Empty;
        txtLevel.text = "Lv" + pr.info.Level + ":";
        txtName.text = pr.info.Name;
        if(hit)
            hit.SetActive(false);
        cls = pr;
    }

    internal void ResetPos()
    {
        // Indices 0 to 5 are used, so stars has to hold at least six images.
        for (int i = 0; i < 6; i++)
        {
            stars[i].enabled = false;
        }
        img.enabled = false;
        imgType.enabled = false;
        isCheck = false;
        txtLevel.text = string.Empty;
        txtName.text = string.Empty;
        type = string.Empty;
        cls = null;
        // Reads MyTeamManager.Instance, which the manager's Awake assigns before calling this.
        hit = MyTeamManager.Instance.hits[idPos - 1];
        hit.transform.parent = this.transform;
        // The marker sits 0.5 units above the slot.
        hit.transform.position = this.transform.position + new Vector3(0, 0.5f, 0);
        hit.SetActive(true);  



    }

    internal void Restore()
    {
        if (!isCheck)
            return;

        for (int i = 0; i < 6; i++)
        {
            stars[i].enabled = false;
        }
        img.enabled = false;
        imgType.enabled = false;
        // The freed item becomes draggable and placeable again, and ClickItem then shows it and
        // moves the highlight to it.
        cls.isDisable = false;
        cls.imgPos.enabled = false;
        cls.imgSelect.enabled = true;
        isCheck = false;

        //save
        cls.element.Attribute("state").SetValue(0);
        DataManager.docPoki = cls.element.Document;
        // An empty id marks the slot as free in the MyTeam element.
        MyTeamManager.elementMyTeam.Element("Pos" + idPos).Attribute("id").SetValue(string.Empty);

        type = string.Empty;
        txtLevel.text = string.Empty;
        txtName.text = string.Empty;

        MyTeamManager.Instance.ClickItem(cls);

        hit.SetActive(true);
        cls = null;

    }

    public void Drag()
    {
        if (!isCheck)
            return;
        GridMyTeam.Instance.imgDrag.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

    }


    public void EndDrag()
    {
        if (!isCheck)
            return;
        isDrag = false;
        GridMyTeam.Instance.imgDrag.enabled = false;
        Vector2 pos = GridMyTeam.Instance.imgDrag.transform.position;
        Vector2 pos1 = MyTeamManager.Instance.Pos1.transform.position;
        Vector2 pos2 = MyTeamManager.Instance.Pos2.transform.position;
        Vector2 pos3 = MyTeamManager.Instance.Pos3.transform.position;

        // A drop on another slot swaps the two; a drop on this slot's own position is ignored. Any
        // other drop with world y below 2 empties the slot, and above that nothing changes.
        if (Vector2.Distance(pos, pos1) < 0.6f && idPos != 1)
        {
            SwapItem(MyTeamManager.Instance.Pos1);
        }
        else if (Vector2.Distance(pos, pos2) < 0.6f && idPos != 2)
        {
            SwapItem(MyTeamManager.Instance.Pos2);
        }
        else if (Vector2.Distance(pos, pos3) < 0.6f && idPos != 3)
        {
            SwapItem(MyTeamManager.Instance.Pos3);
        }
        else if (pos[1] < 2f)
        {
            Restore();
        }
    }

    /// <summary>
    /// Both slots are emptied first so their items lose isDisable; otherwise OnClick would take the
    /// already-placed branch and empty the slot instead. Restore calls ClickItem, which changes
    /// itemSelect, so the selection is set again before each OnClick. Restoring an empty slot
    /// returns early.
    /// </summary>
    private void SwapItem(PosMyTeam pos)
    {
        ItemMyTeam otherItem = pos.cls;
        ItemMyTeam ownItem = this.cls;

        pos.Restore();
        Restore();
        MyTeamManager.Instance.itemSelect = ownItem;
        pos.OnClick(true);
        if (otherItem)       
        {
            MyTeamManager.Instance.itemSelect = otherItem;
            this.OnClick(true);
        }

    }

    public void BeginDrag()
    {
        if (!isCheck)
            return;
        isDrag = true;
        GridMyTeam.Instance.imgDrag.enabled = true;
        GridMyTeam.Instance.imgDrag.sprite = img.sprite;
        // The drag image starts offset 0.5 units up and right of the slot picture.
        GridMyTeam.Instance.imgDrag.transform.position = img.transform.position + new Vector3(0.5f, 0.5f);
    }

    internal void OnClick(bool prDrag = true)
    {
        // While tutorial state 0 is stored, each slot click advances the tutorial.
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM) == 0 && TutMyTeam.Instance)
        {
            TutMyTeam.Instance.NextStep();
        }
        var item = MyTeamManager.Instance.itemSelect;

        if (item != null)
        {
            // Refuses a creature id that another slot holds. A drag shows a message. A tap on slot
            // 1 shows slot 1's occupant, while a tap on slot 2 or 3 just returns.
            switch (idPos)
            {
                case 1:
                    if (MyTeamManager.Instance.Pos2.cls != null && MyTeamManager.Instance.Pos2.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        else
                            MyTeamManager.Instance.ClickItem(MyTeamManager.Instance.Pos1.cls);
                        return;
                    }
                    else if (MyTeamManager.Instance.Pos3.cls != null && MyTeamManager.Instance.Pos3.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        else
                            MyTeamManager.Instance.ClickItem(MyTeamManager.Instance.Pos1.cls);
                        return;
                    }
                    break;
                case 2:
                    if (MyTeamManager.Instance.Pos1.cls != null && MyTeamManager.Instance.Pos1.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        return;
                    }
                    else if (MyTeamManager.Instance.Pos3.cls != null && MyTeamManager.Instance.Pos3.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        return;
                    }
                    break;
                case 3:
                    if (MyTeamManager.Instance.Pos1.cls != null && MyTeamManager.Instance.Pos1.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        return;
                    }
                    else if (MyTeamManager.Instance.Pos2.cls != null && MyTeamManager.Instance.Pos2.cls.info.Id == item.info.Id)
                    {
                        if (prDrag)
                            TutMessage.Instance.ShowTut("MyTeamPos1", true);
                        return;
                    }
                    break;
                default:
                    break;
            }
        }


        // With nothing selected there is nothing to place. If the selected creature is already in a
        // slot, the click empties this slot and frees its occupant instead of placing anything.
        if (item == null)
            return;
        if (item.isDisable)
        {
            for (int i = 0; i < 6; i++)
            {
                stars[i].enabled = false;
            }
            img.enabled = false;
            imgType.enabled = false;
            isCheck = false;
            // With an empty slot, no XML is written; only the display and marker reset.
            if (cls) {
                cls.isDisable = false;
                cls.imgPos.enabled = false;
                cls.imgSelect.enabled = true;

                //save
                cls.element.Attribute("state").SetValue(0);
                DataManager.docPoki = cls.element.Document;
                MyTeamManager.elementMyTeam.Element("Pos" + idPos).Attribute("id").SetValue(string.Empty);

                MyTeamManager.Instance.ClickItem(cls);
            }

            type = string.Empty;
            txtLevel.text = string.Empty;
            txtName.text = string.Empty;

            hit.SetActive(true);
            cls = null;
            return;
        }


        isCheck = true;

        img.enabled = true;
        img.sprite = item.img.sprite;
        img.SetNativeSize();

        imgType.enabled = true;
        item.imgPos.enabled = true;
        item.imgSelect.enabled = true;

        item.element.Attribute("state").SetValue(1);
        DataManager.docPoki = item.element.Document;
        // The PosN id is changed only in memory; the file is written later by a caller such as the
        // back button.
        MyTeamManager.elementMyTeam.Element("Pos" + idPos).Attribute("id").SetValue(item.info.Id);

        item.isDisable = true;
        imgType.sprite = item.imgType.sprite;

        countStar = item.info.Star;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].enabled = i < countStar;
        }

        type = item.info.Type + string.Empty;
        txtLevel.text = "Lv" + item.info.Level + ":";
        txtName.text = item.info.Name;
        hit.SetActive(false);

        // The previous occupant is freed (state 0, draggable again) and shown in the info panel.
        // The PosN id keeps the new item's id. cls is overwritten only after this, so the old
        // occupant is still reachable here.
        if (cls)
        {
            cls.element.Attribute("state").SetValue(0);
            DataManager.docPoki = cls.element.Document;
            MyTeamManager.elementMyTeam.Element("Pos" + idPos).Attribute("id").SetValue(item.info.Id);
            cls.isDisable = false;
            cls.imgPos.enabled = false;
            MyTeamManager.Instance.ClickItem(cls);
        }
        cls = item;

    }

}
