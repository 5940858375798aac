/*
 * Drives a creature index screen built from DataManager.docPokidex. InitGrid creates one cell per
 * XML entry on its first call and reuses the same children afterwards, fills each ItemPokidex, and
 * selects the first cell. Selecting a cell with SetItemSelect shows its details, moves the
 * highlight onto it, and calls PokiNext. PokiNext copies up to three cells that share the cell's
 * Path into the stage buttons btnPos1 to btnPos3. A stage button shows details on click, and after
 * a press held for GlobalGame.timeShowPokiInfo it opens TutPokiInfo. LoadByType filters the grid
 * by type.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridPokidex : MonoBehaviour
{
    public Transform content;
    public GameObject goItem;
    public Image imgSelect;

    /// <summary>
    /// Active entries use index Type - 1. Locked entries (state 0) use index 3, so at least four
    /// sprites are needed.
    /// </summary>
    public Sprite[] spriteType;
    /// <summary>
    /// Index 0 is the normal filter button look and index 1 is the selected look.
    /// </summary>
    public Sprite[] spritesButton;
    [Space(10)]
    public Button btnAll,btnLeaf, btnFire, btnWater;
    /// <summary>
    /// Cached in Awake so LoadByType can swap sprites and sizes without calling GetComponent again.
    /// </summary>
    private Image imgBtnAll, imgBtnLeaf, imgBtnFire, imgBtnWater;

    [Space(10), Header("Info")]
    public Button btnPos1;
    [Space(10), Header("Info")]
    public Button btnPos2;
    [Space(10), Header("Info")]
    public Button btnPos3;

    /// <summary>
    /// Long-press state: idBtn (1 to 3) picks which stage button ShowInfo reads, and isDown records
    /// whether it is still held.
    /// </summary>
    private bool isDown;
    private int idBtn;

    public Text txtNumber, txtName, txtHp, txtAtk, txtMota, txtFind;
    public GameObject Info2,goSelect;

    private void Awake()
    {
        // Kept hidden until SetSelect or SetItemSelect shows a selection.
        Info2.SetActive(false);

        imgBtnAll = btnAll.GetComponent<Image>();
        imgBtnLeaf = btnLeaf.GetComponent<Image>();
        imgBtnFire = btnFire.GetComponent<Image>();
        imgBtnWater = btnWater.GetComponent<Image>();
        // The All filter starts highlighted, with the same sprite and 130x120 size that LoadByType
        // gives a selected button.
        imgBtnAll.sprite = spritesButton[1];
        imgBtnAll.rectTransform.sizeDelta = new Vector2(130, 120);
        // The byte argument is compared with info.Type in LoadByType, and 0 means show every type.
        btnAll.onClick.AddListener(() => LoadByType());
        btnLeaf.onClick.AddListener(() => LoadByType(1));
        btnFire.onClick.AddListener(() => LoadByType(2));
        btnWater.onClick.AddListener(() => LoadByType(3));
        // Shows this stage's details and moves the goSelect marker onto the button. The grid
        // highlight and the stage row are left unchanged.
        btnPos1.onClick.AddListener(() => {
            MainManager.PlaySoundButton();
            SetSelect(btnPos1.GetComponent<ItemPokidex>());
            goSelect.transform.position = btnPos1.transform.position;
        });
        btnPos2.onClick.AddListener(() => {
            MainManager.PlaySoundButton();
            SetSelect(btnPos2.GetComponent<ItemPokidex>());
            goSelect.transform.position = btnPos2.transform.position;
        });
        btnPos3.onClick.AddListener(() => {
            MainManager.PlaySoundButton();
            SetSelect(btnPos3.GetComponent<ItemPokidex>());
            goSelect.transform.position = btnPos3.transform.position;
        });
    }

    public void DownButton(int prIdBtn)
    {
        // CancelInvoke drops any pending timer, so each new press restarts the full delay instead
        // of stacking timers.
        idBtn = prIdBtn;
        isDown = true;
        CancelInvoke("ShowInfo");
        Invoke("ShowInfo",GlobalGame.timeShowPokiInfo);
    }

    public void UpButton()
    {
        isDown = false;
    }

    void ShowInfo()
    {
        // Shows nothing if UpButton ran before the delay ended. For example, with a 0.5 s delay
        // and a release at 0.3 s, isDown is already false here. Clearing it afterwards stops a
        // second show from the same press.
        if (!isDown) return;
        isDown = false;
        switch (idBtn)
        {
            case 1:
                // Reads the info that PokiNext last copied into this stage button.
                TutPokiInfo.Instance.SetValue(btnPos1.GetComponent<ItemPokidex>().info, true);
                break;
            case 2:
                TutPokiInfo.Instance.SetValue(btnPos2.GetComponent<ItemPokidex>().info, true);
                break;
                case 3:
                TutPokiInfo.Instance.SetValue(btnPos3.GetComponent<ItemPokidex>().info, true);
                break;
        }
    }

    internal void InitGrid()
    {
        // Cells are instantiated only when content is empty. Later calls reuse the child at the
        // same index, so child order follows XML order.
        bool isLoaded = content.childCount > 0;
        int index = 0;
        foreach (var item in DataManager.docPokidex.Root.Elements())
        {
            GameObject goCell;
            if (!isLoaded)
            {
                goCell = Instantiate(goItem);
                // Assigning parent keeps the world scale, so localScale is reset to one to match
                // the grid.
                goCell.transform.parent = content;
                goCell.transform.localScale = Vector3.one;
            }
            else
            {
                goCell = content.GetChild(index).gameObject;
            }

            PokiInfo info = DataManager.ConvertXMLPokidexToPoki(item);

            ItemPokidex itemPoki = goCell.GetComponent<ItemPokidex>();
            itemPoki.info = info;
            // The number comes from the entry's position, not from the XML. For example, index 6
            // gives "007" and the label "No.007".
            itemPoki.idPoki = (index + 1).ToString().PadLeft(3, '0');
            itemPoki.txtNumber.text = "No." + itemPoki.idPoki;

            itemPoki.imgPoki.enabled = info.state != 0;
            // A locked entry hides its image, uses the generic type sprite and keeps its previous
            // path. An unlocked entry loads its sprite from Resources at pathItemPoki + Path + "/"
            // + Id.
            if (info.state == 0)
            {
                itemPoki.isActivate = false;
                itemPoki.imgType.sprite = spriteType[3];
            }
            else
            {
                itemPoki.isActivate = true;
                itemPoki.imgType.sprite = spriteType[info.Type - 1];
                itemPoki.imgPoki.sprite = Resources.Load<Sprite>(GlobalGame.pathItemPoki + info.Path + "/" + info.Id);
                itemPoki.path = info.Path;
            }

            // A reused cell keeps the listener of its first build.
            if (!isLoaded)
                itemPoki.GetComponent<Button>().onClick.AddListener(() => {
                    // Uses PanelPokidex's static sound, not MainManager's.
                    PanelPokidex.PlaySoundButton();
                    SetItemSelect(itemPoki);
                });
            index++;
        }

        // Requires at least one entry, because GetChild(0) throws when content has no children.
        ItemPokidex itemSelect = content.GetChild(0).GetComponent<ItemPokidex>();
        SetItemSelect(itemSelect);
    }

    /// <summary>
    /// Fills the detail texts from a stage button's item. Unlike SetItemSelect, it does not move
    /// imgSelect or refill the stage row.
    /// </summary>
    void SetSelect(ItemPokidex prItem)
    {
        Info2.SetActive(true);
        txtName.text = prItem.info.Name;
        txtAtk.text = prItem.info.Atk + string.Empty;
        txtHp.text = prItem.info.Hp + string.Empty;
        txtMota.text = prItem.info.Des;
        string stage = prItem.info.Id.Substring(0, 1);
        txtNumber.text = "No." + prItem.idPoki;
    }

    void SetItemSelect(ItemPokidex prItem)
    {
        // Parenting and centring the highlight on the cell makes it move with the cell when the
        // content scrolls.
        imgSelect.transform.parent = prItem.transform;
        imgSelect.transform.localPosition = Vector3.zero;
        Info2.SetActive(true);
        txtName.text = prItem.info.Name;
        txtAtk.text = prItem.info.Atk + string.Empty;
        txtHp.text = prItem.info.Hp + string.Empty;
        txtMota.text = prItem.info.Des;
        // The first character of Id is the stage digit. For example, Id "2..." puts goSelect on
        // btnPos2, and any character other than 2 or 3 falls to btnPos1.
        string stage = prItem.info.Id.Substring(0, 1);
        txtNumber.text = "No." + prItem.idPoki;
        PokiNext(prItem.info.Path);
        switch (stage)
        {
            case "2":
                goSelect.transform.position = btnPos2.transform.position;
                break;
            case "3":
                goSelect.transform.position =btnPos3.transform.position;
                break;
            case "1":
            default:
                goSelect.transform.position=btnPos1.transform.position;
                break;
        }
    }

    /// <summary>
    /// Hides all three stage buttons, then scans cells in grid order. Each cell with the same Path
    /// is copied into the button chosen by the first digit of its Id. A later match with the same
    /// digit overwrites an earlier one, and locked cells are copied with their image disabled.
    /// </summary>
    void PokiNext(string prPath)
    {
        int index = 0;
        btnPos1.gameObject.SetActive(false);
        btnPos2.gameObject.SetActive(false);
        btnPos3.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            ItemPokidex cell = content.GetChild(i).GetComponent<ItemPokidex>();
            if (cell.info.Path == prPath)
            {
                // The first character of Id must be a digit, or int.Parse throws.
                int stage = int.Parse(cell.info.Id.Substring(0, 1));
                switch (stage)
                {
                    case 2:
                        ItemPokidex itemStage2 = btnPos2.GetComponent<ItemPokidex>();
                        itemStage2.info = cell.info;
                        itemStage2.idPoki = cell.idPoki;
                        itemStage2.imgPoki.enabled = cell.isActivate;
                        itemStage2.imgPoki.sprite = cell.imgPoki.sprite;
                        itemStage2.imgType.sprite = cell.imgType.sprite;
                        itemStage2.txtNumber.text = "No." + cell.idPoki;
                        btnPos2.gameObject.SetActive(true);
                        break;
                    case 3:
                        ItemPokidex itemStage3 = btnPos3.GetComponent<ItemPokidex>();
                        itemStage3.info = cell.info;
                        itemStage3.idPoki = cell.idPoki;
                        itemStage3.imgPoki.enabled = cell.isActivate;
                        itemStage3.imgPoki.sprite = cell.imgPoki.sprite;
                        itemStage3.imgType.sprite = cell.imgType.sprite;
                        itemStage3.txtNumber.text = "No." + cell.idPoki;
                        btnPos3.gameObject.SetActive(true);
                        break;
                    case 1:
                    default:
                        ItemPokidex itemStage1 = btnPos1.GetComponent<ItemPokidex>();
                        itemStage1.info = cell.info;
                        itemStage1.idPoki = cell.idPoki;
                        itemStage1.imgPoki.enabled = cell.isActivate;
                        itemStage1.imgPoki.sprite = cell.imgPoki.sprite;
                        itemStage1.imgType.sprite = cell.imgType.sprite;
                        itemStage1.txtNumber.text = "No." + cell.idPoki;
                        btnPos1.gameObject.SetActive(true);
                        break;
                }
                index++;
            }
            // Checked after every cell, so the scan stops once three matches are found even if
            // more cells share the Path.
            if (index >= 3) return;
        }
    }

    void LoadByType(byte id = 0)
    {
        MainManager.PlaySoundButton();
        // Every filter button is reset to the normal sprite at native size before the chosen one
        // is enlarged to 130x120 with the selected sprite.
        imgBtnAll.sprite = imgBtnFire.sprite = imgBtnWater.sprite = imgBtnLeaf.sprite = spritesButton[0];
        imgBtnAll.SetNativeSize();
        imgBtnLeaf.SetNativeSize();
        imgBtnFire.SetNativeSize();
        imgBtnWater.SetNativeSize();
        switch (id)
        {
            case 0:
                imgBtnAll.sprite = spritesButton[1];
                imgBtnAll.rectTransform.sizeDelta = new Vector2(130, 120);
                break;
            case 1:
                imgBtnLeaf.sprite = spritesButton[1];
                imgBtnLeaf.rectTransform.sizeDelta = new Vector2(130, 120);
                break;
            case 2:
                imgBtnFire.sprite = spritesButton[1];
                imgBtnFire.rectTransform.sizeDelta = new Vector2(130, 120);
                break;
            case 3:
                imgBtnWater.sprite = spritesButton[1];
                imgBtnWater.rectTransform.sizeDelta = new Vector2(130, 120);
                break;
        }
        // Moves the scroll content back to its start so the filtered list begins from the top.
        content.localPosition = Vector3.zero;
        for (int i = 0; i < content.childCount; i++)
        {
            // Locked cells are filtered by their parsed Type too. For example, id 2 keeps only
            // cells whose Type is 2, whether or not they are locked.
            content.GetChild(i).gameObject.SetActive(id == 0 || content.GetChild(i).GetComponent<ItemPokidex>().info.Type == id);
        }
    }
}
