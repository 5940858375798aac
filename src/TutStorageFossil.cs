/*
 * Drives the fossil upgrade tutorial overlay, which is active only while the saved tutorial state
 * is 1. It shows step texts from the tutorial XML and points a hand at a demo item. Skip hides it
 * and stores -1, so later Awake calls keep it hidden. GridFossilElement supplies, through SetItem,
 * the stock item that the demo tracks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml.Linq;

public class TutStorageFossil : MonoBehaviour
{
    public Text txtTut;
    public Image imgTut;
    public Button btnSkip;
    public GameObject goItem;
    GameObject goItemSelect;
    public GameObject imgHand;
    void Awake()
    {
        gameObject.SetActive(PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL) == 1);
    }
    // Use this for initialization
    IEnumerator Start()
    {
        btnSkip.onClick.AddListener(() =>
        {
            Skip();
        });
        LeanTween.scale(imgTut.gameObject, Vector3.one * 1.1f, 0.3f).setLoopPingPong();
        imgHand.SetActive(false);
        ShowText(0);
        // After one second the hand is placed over goItem, unless goItem is missing.
        yield return new WaitForSeconds(1f);
        if (!goItem)
            yield break;
        imgHand.transform.position = goItem.transform.position;
        imgHand.SetActive(true);
    }
    void Update()
    {
        if (goItemSelect)
        {
            // Once SetItem has set it, goItem copies the tracked clone's position every frame.
            goItem.transform.position = goItemSelect.transform.position;
        }
    }
    internal void SetItem(GameObject prItem, XElement prElement)
    {
        goItemSelect = prItem;
        goItem.GetComponent<ItemFossil>().SetInit(prElement);
    }
    void Skip()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, -1);
    }
    internal void ShowText(int id)
    {
        // Ids 0 to 3 are the item, upgrade, success and fail steps used by FossilElement, and any
        // other id leaves the text unchanged.
        switch (id)
        {
            case 0:
                txtTut.text = DataManager.docTut.Root.Element("Storage").Element("FossilUpgrade").Element("Item").Value;
                break;
            case 1:
                txtTut.text = DataManager.docTut.Root.Element("Storage").Element("FossilUpgrade").Element("Upgrade").Value;
                break;
            case 2:
                txtTut.text = DataManager.docTut.Root.Element("Storage").Element("FossilUpgrade").Element("Success").Value;
                break;
            case 3:
                txtTut.text = DataManager.docTut.Root.Element("Storage").Element("FossilUpgrade").Element("Fail").Value;
                break;
            default:
                break;
        }
    }
}
