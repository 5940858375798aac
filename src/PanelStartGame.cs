/*
 * Shows the three starting monsters for the player to choose from. Awake loads the three default
 * ids and wires each slot button to pulse, then mark itself selected by storing its index 0 to 2
 * in idSelect. Start finds the matching entries in the monster list and fills each slot's image,
 * type icon, stars and texts through LoadInfo. Holding a slot uses DownButton, UpButton and a
 * delayed ShowInfo so the monster's detail panel opens only after a long press.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStartGame : MonoBehaviour
{
    public GameObject goSelect, goLight;
    public Button btnPos1;
    public Button btnPos2;
    public Button btnPos3;

    public Image[] starPos1;
    public Image[] starPos2;
    public Image[] starPos3;
    public Image imgTypePos1, imgTypePos2, imgTypePos3;
    public Text[] txtNamePoki;
    public Text[] txtHp;
    public Text[] txtAtk;
    public Text[] txtDes;
    /// <summary>
    /// Default monster ids, one per slot; slot i is filled from the list entry whose Id equals
    /// arrIdPoki[i].
    /// </summary>
    string[] arrIdPoki = new string[3];
    public int idSelect;

    /// <summary>
    /// Per-slot monster data found in Start and read by ShowInfo; a slot stays null if its id is
    /// not in the list.
    /// </summary>
    public PokiInfo[] arrPoki = new PokiInfo[3];

    public GameObject pos1, pos2, pos3;
    /// <summary>
    /// True from DownButton until UpButton or the delayed ShowInfo; id holds the slot that was
    /// pressed.
    /// </summary>
    internal bool isDown;
    int id;

    void Awake()
    {
        // The light spins continuously but starts at scale zero, so it stays invisible until a
        // slot is chosen.
        LeanTween.rotateZ(goLight, 180, 3).setLoopType(LeanTweenType.linear);
        LeanTween.rotateZ(goLight.transform.GetChild(0).gameObject, -180, 1.3f).setLoopType(LeanTweenType.linear);
        goLight.transform.localScale = Vector3.zero;
        arrIdPoki = DataManager.GetIdPokiDefault();
        btnPos1.onClick.AddListener(() =>
        {
            // The selection moves only after the pulse finishes, through setOnComplete.
            LeanTween.scale(btnPos1.gameObject, Vector3.one * 1.1f, 0.1f).setLoopPingPong().setLoopCount(2).setOnComplete(() =>
            {
                goSelect.transform.position = btnPos1.transform.parent.position;
                goLight.transform.localScale = Vector3.one;
                // Reparenting carries the light with the chosen button; sibling index 2 and the
                // 50-unit upward offset set where it draws within that button.
                goLight.transform.parent = btnPos1.transform;
                goLight.transform.SetSiblingIndex(2);
                goLight.transform.localPosition = new Vector3(0, 50);
                idSelect = 0;
            });
        });
        btnPos2.onClick.AddListener(() =>
        {
            LeanTween.scale(btnPos2.gameObject, Vector3.one * 1.1f, 0.1f).setLoopPingPong().setLoopCount(2).setOnComplete(() =>
            {
                goSelect.transform.position = btnPos2.transform.parent.position;
                goLight.transform.localScale = Vector3.one;
                goLight.transform.parent = btnPos2.transform;
                goLight.transform.SetSiblingIndex(2);
                goLight.transform.localPosition = new Vector3(0, 50);
                idSelect = 1;
            });
        });
        btnPos3.onClick.AddListener(() =>
        {
            LeanTween.scale(btnPos3.gameObject, Vector3.one * 1.1f, 0.1f).setLoopPingPong().setLoopCount(2).setOnComplete(() =>
            {
                goSelect.transform.position = btnPos3.transform.parent.position;
                goLight.transform.localScale = Vector3.one;
                goLight.transform.parent = btnPos3.transform;
                goLight.transform.SetSiblingIndex(2);
                goLight.transform.localPosition = new Vector3(0, 50);
                idSelect = 2;
            });
        });
    }

    public void DownButton(int prId)
    {
        id = prId;
        isDown = true;
        // Cancelling first restarts the timer on each press, so only the latest press can fire
        // ShowInfo.
        CancelInvoke("ShowInfo");
        Invoke("ShowInfo", GlobalGame.timeShowPokiInfo);
    }

    public void UpButton()
    {
        // The pending Invoke is not cancelled here; ShowInfo checks this flag and returns if the
        // press ended early.
        isDown = false;
    }

    public void ShowInfo()
    {
        if (!isDown)
        {
            return;
        }

        // Cleared here so one long press opens the info only once.
        isDown = false;
       
        TutPokiInfo.Instance.SetValue(arrPoki[id], false);
    }

    void Start()
    {
        // Each slot image scales toward 1.1 and back, 1.5 seconds each way, separately from the
        // click pulse.
        LeanTween.scale(pos1, Vector3.one * 1.1f, 1.5f).setLoopPingPong();
        LeanTween.scale(pos2, Vector3.one * 1.1f, 1.5f).setLoopPingPong();
        LeanTween.scale(pos3, Vector3.one * 1.1f, 1.5f).setLoopPingPong();

        MainManager.Instance.goTips.SetActive(false);

        int dem = 0;
        // The else-if chain assigns each list entry to at most one slot, and the loop stops once
        // three matches are counted. If two default ids are equal, only the first of those slots
        // is filled and the scan runs to the end of the list.
        foreach (var item in DataManager.listPokidex)
        {
            if (item.Id == arrIdPoki[0])
            {
                arrPoki[0] = item;
                LoadInfo(item, 0);
                dem++;
            }
            else
            if (item.Id == arrIdPoki[1])
            {
                arrPoki[1] = item;
                LoadInfo(item, 1);
                dem++;
            }
            else
            if (item.Id == arrIdPoki[2])
            {
                arrPoki[2] = item;
                LoadInfo(item, 2);
                dem++;
            }

            if (dem == 3)
            {
                break;
            }
        }
    }

    void LoadInfo(PokiInfo info, int id)
    {
        // Sprites come from Images/Monster/{Path}/{Id}; a missing resource gives a null sprite.
        var spr = Resources.Load<Sprite>("Images/Monster/" + info.Path + "/" + info.Id);
        // Type 1 gives the leaf icon, 2 fire, and any other value water.
        Sprite sprType = Resources.Load<Sprite>("Images/Texture/" + (info.Type == 1 ? "item_leaf" : info.Type == 2 ? "item_fire" : "item_water"));

        switch (id)
        {
            case 0:
                var imgPos1 = pos1.GetComponent<Image>();
                imgTypePos1.sprite = sprType;
                imgTypePos1.SetNativeSize();

                imgPos1.sprite = spr;
                imgPos1.SetNativeSize();
                for (int i = 0; i < starPos1.Length; i++)
                {
                    // The first info.Star stars are shown: Star 2 with three star images shows
                    // indices 0 and 1 and hides 2.
                    starPos1[i].gameObject.SetActive(i < info.Star);
                }
                break;
            case 1:
                var imgPos2 = pos2.GetComponent<Image>();
                imgPos2.sprite = spr;
                imgTypePos2.sprite = sprType;
                imgTypePos2.SetNativeSize();
                imgPos2.SetNativeSize();
                for (int i = 0; i < starPos2.Length; i++)
                {
                    starPos2[i].gameObject.SetActive(i < info.Star);
                }
                break;
            case 2:
                var imgPos3 = pos3.GetComponent<Image>();
                imgPos3.sprite = spr;
                imgTypePos3.sprite = sprType;
                imgTypePos3.SetNativeSize();
                imgPos3.SetNativeSize();
                for (int i = 0; i < starPos3.Length; i++)
                {
                    starPos3[i].gameObject.SetActive(i < info.Star);
                }
                break;
            default:
                break;
        }

        // Texts are indexed by slot, so each Text array needs at least three entries in slot
        // order.
        txtNamePoki[id].text = info.Name;
        txtAtk[id].text = info.Atk + string.Empty;
        txtHp[id].text = info.Hp + string.Empty;
        txtDes[id].text = info.Des;
    }
}
