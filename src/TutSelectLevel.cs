/*
 * Level-selection tutorial overlay. On start it writes -1 to the STATE_TUT_SELECTLEVEL PlayerPrefs
 * key and hides itself when that key reads -1. When the key reads 0, it puts the level grid inside
 * the overlay and fills the tutorial texts from the SelectLevel section of DataManager.docTut.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutSelectLevel : MonoBehaviour
{

    public Button btnSelect;
    public Button btnInfo;
    public Button btnNext;
    public Button btnSkip;
    public GameObject Grid;
    public Text txtTut;
    public Text txtInfo;
    public Text txtSelect;
    internal static TutSelectLevel Instance;
    public Image imgArrowNext;

    void Start()
    {
        Instance = this;
        imgArrowNext.gameObject.SetActive(false);
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_SELECTLEVEL, -1);
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_SELECTLEVEL) == -1)
        {
            this.gameObject.SetActive(false);
            return;
        }
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_SELECTLEVEL) == 0)
        {
            // The grid moves under this overlay, and the skip button's parent moves to last
            // sibling so that it draws above the grid.
            Grid.transform.parent = gameObject.transform;
            btnSkip.transform.parent.transform.SetAsLastSibling();
            // XElement.Element returns null for a missing child, so a missing node makes .Value
            // throw.
            txtTut.text = DataManager.docTut.Root.Element("SelectLevel").Element("Introduce").Value;
            txtSelect.text = DataManager.docTut.Root.Element("SelectLevel").Element("Level").Value;
            txtInfo.text = DataManager.docTut.Root.Element("SelectLevel").Element("InfoBoss").Value;
        }

        btnSelect.onClick.AddListener(() =>
        {
        });

        btnInfo.onClick.AddListener(() =>
        {
        });
        // The select and info buttons start hidden.
        btnSelect.gameObject.SetActive(false);
        btnInfo.gameObject.SetActive(false);
    }

    internal void SetInfo(ItemLevel prItem)
    {
    }
}
