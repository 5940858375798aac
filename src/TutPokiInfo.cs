/*
 * Shows a popup for the evolution line of a creature. SetValue takes one PokiInfo and gathers
 * every DataManager.listPokidex entry that shares its Path. It fills up to three slots with a
 * sprite, name and stars, sets the type frames and icons, enables one slot button per entry, shows
 * slot 0 and scales the panel in. ShowInfo fills the detail panel for one slot, and the attack and
 * skill buttons pass that shown entry to TutSkill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutPokiInfo : MonoBehaviour
{
    [SerializeField]
    public Image[] imgPokis, imgTypes, imgTypeOther;
    [SerializeField]
    public Text[] txtNamePokis;
    [SerializeField]
    public Image imgPoki, imgPokiStart, imgType;
    [SerializeField]
    public Text txtName, txtLevel, txtAtk, txtHp, txtDes;
    internal static TutPokiInfo Instance;
    [SerializeField]
    public TutSkill tutSkill;
    [SerializeField]
    public Button btnExit, btnSkill, btnAtk, btnMyTeam, btnPos1, btnPos2, btnPos3;
    [SerializeField]
    public Transform[] arrStarPos;
    /// <summary>
    /// The entry shown in the detail panel; ShowInfo overwrites it and the attack and skill buttons
    /// read it.
    /// </summary>
    PokiInfo info;
    /// <summary>
    /// Makes tutSkill.InitPos run only once, after the first open animation finishes.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Entries of the current line in listPokidex order; slot i shows listPoki[i].
    /// </summary>
    List<PokiInfo> listPoki = new List<PokiInfo>();

    void Awake()
    {
        Instance = this;
        btnExit.onClick.AddListener(() =>
        {
            // Hides by scaling X to 0 over 0.3 s instead of deactivating; SetValue scales the
            // panel back to one.
            LeanTween.scale(gameObject, new Vector3(0f, 1f, 1f), 0.3f);

        });
        btnPos1.onClick.AddListener(() =>
        {
            ShowInfo(0);
        });
        btnPos2.onClick.AddListener(() =>
        {
            ShowInfo(1);
        });
        btnPos3.onClick.AddListener(() =>
        {
            ShowInfo(2);
        });
        btnAtk.onClick.AddListener(() =>
        {
            tutSkill.SetInitAtk(info.atkNormal);

        });
        btnSkill.onClick.AddListener(() =>
        {
            tutSkill.SetInitSkill(info.TypeSkill, info.atkNormal);
        });
        btnMyTeam.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("MyTeam");
            LeanTween.scale(gameObject, new Vector3(0f, 1f, 1f), 0.3f);
        });
    }

    /// <summary>
    /// id must be below listPoki.Count; SetValue disables the buttons of empty slots.
    /// </summary>
    void ShowInfo(int id)
    {
        info = listPoki[id];
        // Copies the slot sprite, so a locked entry shows the unknown frame here too.
        imgPoki.sprite = imgPokis[id].sprite;
        imgPokiStart.sprite = Resources.Load<Sprite>("Images/Monster/" + listPoki[id].Path + "/" + listPoki[id].Id);
        // A locked entry (state not 1) is drawn as a black silhouette.
        imgPokiStart.color = listPoki[id].state == 1 ? Color.white : Color.black;
        imgPokiStart.SetNativeSize();
        txtName.text = listPoki[id].Name;
        // Level 5 with a non-empty IdNext and MaxLevel 10 gives "5/10"; with IdNext empty it gives
        // "5".
        txtLevel.text = (listPoki[id].Level + (listPoki[id].IdNext != string.Empty ? ("/" + listPoki[id].MaxLevel) : string.Empty));
        // Atk 20 with BonusAtk 5 gives "20+5"; a bonus of 0 or below shows just "20".
        txtAtk.text = (listPoki[id].Atk + (listPoki[id].BonusAtk > 0 ? ("+" + listPoki[id].BonusAtk) : string.Empty));
        txtHp.text = (listPoki[id].Hp + (listPoki[id].BonusHP > 0 ? ("+" + listPoki[id].BonusHP) : string.Empty));
        txtDes.text = listPoki[id].Des;
        tutSkill.SetDefault();
    }


    internal void SetValue(PokiInfo prPokiInfo, bool isPokidex = false)
    {
        // The team button is hidden inside the MyTeam scene and in pokedex mode.
        btnMyTeam.gameObject.SetActive(!(SceneManager.GetSceneByName("MyTeam") == SceneManager.GetActiveScene() || isPokidex));
        info = prPokiInfo;
        // Outside pokedex mode, the passed entry is marked known (state 1).
        prPokiInfo.state = isPokidex == false ? 1 : prPokiInfo.state;
        listPoki = DataManager.listPokidex.Where(x => x.Path == prPokiInfo.Path).ToList();
        int type = prPokiInfo.Type;
        // Type 1 uses the leaf frame, 2 the fire frame, and any other value the water frame.
        Sprite sprite = Resources.Load<Sprite>("Images/Texture/" + (type == 1 ? "frame_leaf" : type == 2 ? "frame_fire" : "frame_water"));
        imgTypes[0].sprite = imgTypes[1].sprite = imgTypes[2].sprite = imgType.sprite = sprite;
        // The two other-type icons rotate: type 1 gives Icon1 and Icon2, type 2 gives Icon2 and
        // Icon0, and other types give Icon0 and Icon1.
        Sprite imgOtherFirst = Resources.Load<Sprite>("Images/Texture/" + (type == 1 ? "Icon1" : type == 2 ? "Icon2" : "Icon0"));
        Sprite imgOtherSecond = Resources.Load<Sprite>("Images/Texture/" + (type == 1 ? "Icon2" : type == 2 ? "Icon0" : "Icon1"));
        imgTypeOther[0].sprite = imgOtherFirst;
        imgTypeOther[1].sprite = imgOtherSecond;
        // Needs at least three entries in imgPokis, txtNamePokis and arrStarPos; slots beyond the
        // list are hidden.
        for (int i = 0; i < 3; ++i)
        {
            if (listPoki.Count - 1 >= i)
            {
                imgPokis[i].transform.parent.gameObject.SetActive(true);
                // Puts the passed object into the list so that its state 1 decides the slot
                // sprite.
                if(listPoki[i].Id == prPokiInfo.Id && isPokidex == false)
                {
                    listPoki[i] = prPokiInfo;
                }
                string path = listPoki[i].state == 1 ? ("Images/Monster/" + listPoki[i].Path + "/" + listPoki[i].Id) : "Images/Texture/frame_unknow";
                Sprite spritePoki = Resources.Load<Sprite>(path);
                txtNamePokis[i].text = listPoki[i].Name;
                imgPokis[i].sprite = spritePoki;
                for (int j = 0; j < 6; ++j)
                {
                    // Each star holder needs six children; Star 3 turns on children 0 to 2.
                    arrStarPos[i].transform.GetChild(j).gameObject.SetActive(j < listPoki[i].Star);
                }
            }
            else
            {
                imgPokis[i].transform.parent.gameObject.SetActive(false);
            }
        }
        // Any other count leaves the buttons' interactable flags as they were.
        switch (listPoki.Count)
        {
            case 1:
                btnPos1.interactable = true;
                btnPos3.interactable = btnPos2.interactable = false;
                break;
            case 2:
                btnPos1.interactable = btnPos2.interactable = true;
                btnPos3.interactable = false;
                break;
            case 3:
                btnPos1.interactable = btnPos3.interactable = btnPos2.interactable = true;
                break;
        }
        imgPokiStart.SetNativeSize();
        ShowInfo(0);
        // InitPos runs when the scale-in finishes, so the positions it reads are taken at full
        // size.
        LeanTween.scale(gameObject, Vector3.one, 0.3f).setOnComplete(() =>
        {
            if (isInit == false)
            {
                isInit = true;
                tutSkill.InitPos();
            }
        });
    }
}
