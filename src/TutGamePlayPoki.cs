/*
 * Points a hand at every slot of panelComplete whose arrIdVP entry equals 1 and turns on Canvas
 * overrideSorting for those images so they draw above the overlay. Next and Skip both write -1 to
 * STATE_TUT_POKIGAMEPLAY. Next also loads the MyTeam scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutGamePlayPoki : MonoBehaviour {
    public Button btnNext;
    public Button btnSkip;
    public Text txtTut;
    public SpriteRenderer hand;
    int count = 0;
    void Awake()
    {
        txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Poki").Value;
        int[] arrId = GamePlayAction.Instance.panelComplete.arrIdVP;
        Image[] arrImg = GamePlayAction.Instance.panelComplete.imgVP;
        for (int i = 0; i < arrId.Length; i++)
        {
            if (arrId[i] == 1)
            {
                Image img = arrImg[i];
                img.GetComponent<Canvas>().overrideSorting = true;
                count++;
                // The first match reuses the existing hand, and each later match gets its own
                // clone. With arrIdVP {0,1,1}, the hand sits on slot 1 and a clone on slot 2. With
                // no match, the hand keeps its scene position.
                if (count == 1)
                {
                    hand.transform.position = img.transform.position;
                }
                else
                {
                    SpriteRenderer clone = Instantiate(hand);
                    clone.transform.parent = this.transform;
                    clone.transform.position = img.transform.position;
                }
            }
        }

        btnNext.onClick.AddListener(delegate
        {
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, -1);
            PlayerManager.Instance.transform.parent.gameObject.SetActive(true);
            SceneManager.LoadScene("MyTeam");
        });

        btnSkip.onClick.AddListener(delegate
        {
            this.gameObject.SetActive(false);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, -1);
        });
    }
}
