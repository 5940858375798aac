/*
 * Stage-selection tutorial overlay; it is skipped when STATE_TUT_SELECTSTAGE is -1. It places
 * btnSprout over the first stage button every frame and animates a pointing hand. Clicking
 * btnSprout ends the tutorial and passes the click on to that stage button.
 */
using UnityEngine;
using UnityEngine.UI;


public class TutSelectStage : MonoBehaviour
{
    public Text txtTut;
    public Button btnSprout;
    public Image imgHand;
    GameObject goLandSprout;
    public GameObject goTut;

    void Start()
    {
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_SELECTSTAGE) == -1)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // Needs StageLevelManager.Instance set and ArrButton non-empty before this Start runs.
        goLandSprout = StageLevelManager.Instance.ArrButton[0].gameObject;
        txtTut.text = DataManager.docTut.Root.Element("SelectStage").Element("Introduce").Value;
        goTut.transform.localPosition = new Vector3(0, 700);
        btnSprout.onClick.AddListener(() =>
        {
            // The state is saved first so that the tutorial stays off on the next Start.
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_SELECTSTAGE, -1);
            PlayerManager.Instance.imgShadow.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            StageLevelManager.Instance.ArrButton[0].OnClick();
        });
        // The hand moves 10 units left and back, ping-ponging once per second.
        LeanTween.moveLocal(imgHand.gameObject, imgHand.transform.localPosition - new Vector3(10f, 0f), 1f).setLoopPingPong();
        
    }

    private void Update()
    {
        // Follows the button's world position so that the overlay stays aligned if the button
        // moves.
        btnSprout.transform.position = goLandSprout.transform.position;
    }

    
}
