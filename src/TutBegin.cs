/*
 * Runs the main-menu tutorial overlay and picks its step from the STATE_TUT_MAIN value in
 * PlayerPrefs. imgLand copies the sprite of a real menu button, and Update keeps it over that
 * button every frame, so a click on the copy stands in for a click on the button. From step 0,
 * Next calls NextStep, which raises the state to 1 and shows the copy with a hand leading to the
 * team scene. Step 2 points the hand at the adventure button instead. Skip writes -1, so the
 * overlay hides on later starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutBegin : MonoBehaviour {
    public Text txtTut;
    public Button btnNext;
    public Button btnSkip;
    public Image imgLand;
    public Image imgTemp;

    public GameObject goHand;

	// Use this for initialization 
	void Start () {
        goHand.SetActive(false);
        // PlayerPrefs.GetInt returns 0 for an unset key, so a first launch lands on the welcome
        // step. A value of -1 removes the overlay before any listener is added.
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN) == -1)
        {
            this.gameObject.SetActive(false);
            return;
        }
        PlayerManager.Instance.imgShadow.gameObject.SetActive(true);
        imgLand.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN) == 0)
        {
            txtTut.text = DataManager.docTut.Root.Element("Main").Element("Welcome").Value;
            // imgTemp is set here even though imgLand stays hidden until NextStep, so Update
            // already keeps the copy aligned with the team button when it appears.
            imgTemp = MainManager.Instance.btnMyTeam.GetComponent<Image>();
            imgLand.sprite = imgTemp.sprite;
            imgLand.SetNativeSize();
        }
        else if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN) == 2)
        {
            txtTut.text = DataManager.docTut.Root.Element("Main").Element("Adventure").Value;
            imgTemp = MainManager.Instance.btnAdventure.GetComponent<Image>();
            imgLand.gameObject.SetActive(true);
            imgLand.sprite = imgTemp.sprite;
            imgLand.SetNativeSize();
            // In this step only a click on the copied adventure button moves on. It ends the main
            // tutorial with -1 and arms the next tutorial by setting STATE_TUT_POKIGAMEPLAY to 0,
            // then loads SelectStage.
            btnSkip.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(false);
            StartCoroutine(SetHand());
            imgLand.GetComponent<Button>().onClick.AddListener(delegate
            {
                MainManager.PlaySoundButton();
                PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, -1);
                PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, 0);
                MainManager.Instance.StartCoroutine(MainManager.Instance.LoadAfterClick("SelectStage"));
            });
        }

        btnNext.onClick.AddListener(delegate
        {
            NextStep();
        });

        btnSkip.onClick.AddListener(delegate
        {
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, -1);
            this.gameObject.SetActive(false);
        });
    }

    IEnumerator SetHand()
    {
        yield return new WaitForSeconds(1.5f);
        goHand.SetActive(true);
        goHand.transform.position = imgLand.transform.position;
        // The hand bobs 20 units down and back, one second each way, starting from the copy's
        // position.
        LeanTween.moveLocal(goHand.gameObject, goHand.transform.localPosition - new Vector3(0, 20), 1f).setLoopPingPong();
    }

    void NextStep()
    {
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN) + 1);
        switch (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN))
        {
            case 1:
                btnNext.gameObject.SetActive(false);
                txtTut.text = DataManager.docTut.Root.Element("Main").Element("MyTeam").Value;
                PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, 1);
                goHand.gameObject.SetActive(true);

                LeanTween.move(goHand.gameObject, imgLand.transform.position + Vector3.down, 0.7f).setOnComplete(delegate
                {
                    LeanTween.moveLocal(goHand.gameObject, goHand.transform.localPosition - new Vector3(0, 20), 1f).setLoopPingPong();
                });
                imgLand.gameObject.SetActive(true);
                imgLand.GetComponent<Button>().onClick.AddListener(delegate
                {
                    MainManager.PlaySoundButton();
                    MainManager.Instance.StartCoroutine(MainManager.Instance.LoadAfterClick("MyTeam"));
                });
                break;
            case 2:
                break;

            default:
                break;
        }
    }

    void Update()
    {
        // imgTemp stays null when Start left the step unset, so there is nothing to follow.
        if (!imgTemp)
            return;
        imgLand.transform.position = imgTemp.transform.position;
    }
}
