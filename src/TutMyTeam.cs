/*
 * In step 0 the overlay pulls the team grid and MyTeamManager under itself so they draw above the
 * shade, and it moves the skip panel to the front. Skip and NextStep to 1 both undo this by
 * restoring their parents and the GridMyTeam.idSib and MyTeamManager.idSib sibling indices, so
 * those two blocks must stay matched. SetHand shows a guiding hand until step 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Team-screen overlay driven by STATE_TUT_MYTEAM. -1 hides it, 0 shows the position-select step,
/// NextStep moves the state to 1 and Skip sets -1.
/// </summary>
public class TutMyTeam : MonoBehaviour {
    public Text txtTut;
    public Button btnSkip;
    public Button btnNext;
    public SpriteRenderer spriteHand;
    internal static TutMyTeam Instance;
    bool isHand = true;
    public Image imgArrowNext;
    void Start()
    {
        Instance = this;
        spriteHand.enabled = false;
        imgArrowNext.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        switch (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM))
        {
            case -1:
                this.gameObject.SetActive(false);
                return;

            case 0:
                PlayerManager.Instance.btnBack.gameObject.SetActive(false);
                PlayerManager.Instance.imgShadow.gameObject.SetActive(true);
                // Reparenting under this overlay lifts the grid and the team manager above the
                // shade, and the back button is hidden so the step cannot be left halfway.
                MyTeamManager.Instance.Grid.transform.parent = this.transform;
                MyTeamManager.Instance.transform.parent = this.transform;
                btnSkip.transform.parent.transform.SetAsLastSibling();
                txtTut.text = DataManager.docTut.Root.Element("MyTeam").Element("SelectPos").Value;
                break;
            case 2:
                 break;
            default:
                break;
        }

        btnSkip.onClick.AddListener(delegate
        {
            PlayerManager.Instance.imgShadow.gameObject.SetActive(false);
            MyTeamManager.Instance.Grid.transform.parent = MyTeamManager.Instance.Grid.goParent.transform;
            MyTeamManager.Instance.transform.parent = this.transform.parent;
            MyTeamManager.Instance.Grid.transform.SetSiblingIndex(GridMyTeam.idSib);
            MyTeamManager.Instance.transform.SetSiblingIndex(MyTeamManager.idSib);
            PlayerManager.Instance.btnBack.gameObject.SetActive(true);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, -1);
            this.gameObject.SetActive(false);
        });

        btnNext.onClick.AddListener(delegate
        {
            NextStep();
        });

    }

    internal void SetHand(Transform item)
    {
        StartCoroutine(ShowHand(item));
    }

    /// <summary>
    /// Waits 1 s, then moves the hand from the item to Pos1 over 2 s for two loops.
    /// </summary>
    IEnumerator ShowHand(Transform prItem)
    {
        yield return new WaitForSeconds(1);
        spriteHand.enabled = true;
        spriteHand.transform.position = prItem.transform.position;
        LeanTween.move(spriteHand.gameObject, MyTeamManager.Instance.Pos1.transform.position, 2f).setLoopType(LeanTweenType.linear).setLoopCount(2);

        // Holds until NextStep reaches state 1 and clears isHand, then hides the hand and cancels
        // its tweens. isHand is never set back to true, so a later call hides the hand right after
        // showing it.
        yield return new WaitUntil(()=> !isHand);

        spriteHand.enabled = false;
        LeanTween.cancel(spriteHand.gameObject);
    }

    internal void NextStep()
    {
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM) + 1);
        switch (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM))
        {
            case 1:
                isHand = false;
                MyTeamManager.Instance.Grid.transform.parent = MyTeamManager.Instance.Grid.goParent.transform;
                MyTeamManager.Instance.transform.parent = this.transform.parent;
                MyTeamManager.Instance.Grid.transform.SetSiblingIndex(GridMyTeam.idSib);
                MyTeamManager.Instance.transform.SetSiblingIndex(MyTeamManager.idSib);
                PlayerManager.Instance.btnBack.gameObject.SetActive(true);
                btnNext.gameObject.SetActive(false);
                imgArrowNext.gameObject.SetActive(true);
                // The arrow bobs 0.2 units toward the upper right and back every 0.4 s.
                LeanTween.move(imgArrowNext.gameObject, imgArrowNext.transform.position + new Vector3(1, 1, 0) * 0.2f, 0.4f).setLoopPingPong();
                txtTut.text = DataManager.docTut.Root.Element("MyTeam").Element("Back").Value;
                // Setting STATE_TUT_MAIN to 2 makes TutBegin open the adventure step the next time
                // the main screen starts.
                PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, 2);
                break;

            case 2:
                break;

            case 3:
                break;

            default:
                break;

        }
    }
}
