/*
 * Shows the level-complete panel. Awake picks 1 to 3 stars at random, writes them to the level XML
 * when they beat the stored count, and scales the content in before starting the two rotating
 * lights. Start marks the game won, counts coin and exp up through EffValue, wires the buttons,
 * and reveals reward images from arrIdVP and listSprite. It then plays the earned stars 1.5 s
 * apart, and only after that scales the buttons in one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelComplete : MonoBehaviour
{
    public Button btnNextLevel;
    public Button btnAgain;
    public Button btnLeave;
    public GameObject goEffPoki;
    public GameObject goEffEgg;
    public GameObject goEffFossil;
    GameObject content;
    public Text txtCoinBonus;
    int star = 2;
    public Image light1, light2;
    public Animator[] stars;
    public Text txtTime, txtCoin, txtExp;
    int coin;
    public TutGamePlayPoki tutPoki;
    public bool isShowVP;
    internal bool isEgg;
    private void Awake()
    {
        // The upper bound is exclusive, so this gives 1, 2 or 3, and SaveValue below reads it.
        star = Random.Range(1,4);
        isShowVP = false;
        content = transform.GetChild(0).gameObject;
        light1.enabled = light2.enabled = false;
        LeanTween.scale(content, Vector3.one, 1).setOnComplete(()=>{
            light1.enabled = light2.enabled = true;
            LeanTween.rotate(light1.gameObject, new Vector3(0, 0, -180), 4).setLoopType(LeanTweenType.linear);
            LeanTween.rotate(light2.gameObject, new Vector3(0, 0, 180), 2.7f).setLoopType(LeanTweenType.linear);
        });
        SaveValue();
        // The buttons stay hidden until the end of Start.
        btnNextLevel.transform.localScale = btnLeave.transform.localScale = btnAgain.transform.localScale = Vector3.zero;
    }
    IEnumerator Start() {
        GamePlayManager.stateGame = StateGame.Win;
        DataGamePlay.SaveComplete();
        // countTime in seconds is shown as minutes:seconds, each padded to two digits: 125 gives
        // 02:05s.
        txtTime.text = (GamePlayAction.countTime / 60).ToString().PadLeft(2, '0') + ":" + (GamePlayAction.countTime % 60).ToString().PadLeft(2, '0') + "s";
        coin = GamePlayAction.coin;
        txtCoinBonus.text = "+" + DataGamePlay.coin;
		// On arrival the bonus raises both the target coin and the shown dCoin, so the count-up
		// carries on to the new total.
		LeanTween.move(txtCoinBonus.gameObject, txtCoin.transform.position, 1.5f).setOnComplete(()=>{
            coin += DataGamePlay.coin;
            dCoin += DataGamePlay.coin;
            txtCoin.text = dCoin + string.Empty;
            txtCoinBonus.text = string.Empty;
        });

        InvokeRepeating("EffValue", 0, .05f);
        btnNextLevel.onClick.AddListener(() =>
        {
            DataGamePlay.SetStateSelectLevel(true);

            // With a next level, the nangluong attribute is charged through ChangeNangLuong:
            // success loads Loading and failure loads Main. Otherwise SelectLevel opens.
            if (DataGamePlay.elementNextLevel != null)
            {
                var energy = int.Parse(DataGamePlay.elementLevel.Attribute("nangluong").Value);
                if (PlayerManager.Instance.ChangeNangLuong(-energy))
                {
                    SceneManager.LoadScene("Loading");
                }
                else
                {
                    SceneManager.LoadScene("Main");
                }
            }
            else
            {
                SceneManager.LoadScene("SelectLevel");
            }
        });
        btnAgain.onClick.AddListener(delegate {
            DataGamePlay.SetStateSelectLevel(false);
            var energy = int.Parse(DataGamePlay.elementLevel.Attribute("nangluong").Value);
            if (PlayerManager.Instance.ChangeNangLuong(-energy))
            {
                SceneManager.LoadScene("Loading");
            }
            else
            {
                SceneManager.LoadScene("Main");
            }
            ManagerAds.ShowAdmobFull();
        });
        btnLeave.onClick.AddListener(delegate {
            DataGamePlay.SetStateSelectLevel(true);
            SceneManager.LoadScene("SelectStage");
            ManagerAds.ShowAdmobFull();
        });
        isShowVP = true;
        {
            for (int i = 0; i < arrIdVP.Length; i++)
            {
                // A slot shows only with an id other than -1 and a sprite. Id 0 gets the fossil
                // effect and its sprite at once; other ids wobble first.
                if(arrIdVP[i] != -1 && listSprite[i] != null)
                {
                    imgVP[i].enabled = true;
                    if(arrIdVP[i] == 0)
                    {
                        var eff = Instantiate(goEffFossil);
                        eff.transform.parent = imgVP[i].transform;
                        eff.transform.localPosition = Vector3.zero;
                        imgVP[i].sprite = listSprite[i];
                    }
                    else
                    {
                        var img = imgVP[i];
                        var sp = listSprite[i];

                        var eff1 = Instantiate(goEffEgg);
                        eff1.transform.parent = img.transform;
                        eff1.transform.localPosition = Vector3.zero;
                        eff1.SetActive(false);

                        var eff2 = Instantiate(goEffPoki);
                        eff2.SetActive(false);
                        eff2.transform.parent = img.transform;
                        eff2.transform.localPosition = Vector3.zero;

                        // The image swings between -25° and 25° for 8 loops of 0.1 s, then
                        // goEffEgg grows for 1.2 s before the sprite is swapped in and goEffPoki
                        // replaces it.
                        img.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -25));
                        LeanTween.rotate(img.gameObject, new Vector3(0, 0, 25), 0.1f).setLoopPingPong().setLoopCount(8).setOnComplete(()=>{
                            img.transform.rotation = Quaternion.identity;
                            eff1.SetActive(true);
                            LeanTween.scale(eff1, Vector3.one, 1.2f).setOnComplete(()=>{
                                img.sprite = sp;
                                eff1.SetActive(false);
                                eff2.SetActive(true);
                            });
                        });
                    }
                }
            }
        }
        // The coroutine waits here, so the buttons appear only after the last earned star.
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < star)
            {
                stars[i].enabled = i < star;
                stars[i].Play("star");
                yield return new WaitForSeconds(1.5f);
            }
        }

        LeanTween.scale(btnAgain.gameObject, Vector3.one, .4f).setOnComplete(()=>{
        LeanTween.scale(btnLeave.gameObject, Vector3.one, .4f).setOnComplete(()=>{
        LeanTween.scale(btnNextLevel.gameObject, Vector3.one, .4f);
        });
        });
        // The tutorial is shown only when its PlayerPrefs flag is 0 and isEgg is set.
        tutPoki.gameObject.SetActive(PlayerPrefs.GetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY) == 0 && isEgg);
		// One chance in four, on Android only, of calling ShareImage.
		if(Random.Range(0, 4) == 0) {
			if(Application.platform == RuntimePlatform.Android) {
				FacebookController.Instance.ShareImage();
			}
		}
    }
	
	int dCoin, dExp;
    
	/// <summary>
	/// Steps both counters by 7 and clamps them: a coin target of 20 shows 7, 14, then 20. The
	/// repeat cancels once both match their targets.
	/// </summary>
	void EffValue() {
        dCoin += 7;
        dExp += 7;
        if(dCoin >= coin) {
            dCoin = coin;
        }
        if(dExp >= DataGamePlay.exp) {
            dExp = DataGamePlay.exp;
        }
        txtCoin.text = dCoin + string.Empty;
        txtExp.text = dExp + string.Empty;
        if(dCoin == coin && dExp == DataGamePlay.exp) {
            CancelInvoke("EffValue");
        }
    }

    void SaveValue()
    {
        // Only a higher star count is written, but the document is saved either way.
        if (int.Parse(DataGamePlay.elementLevel.Attribute("star").Value) < star)
        {
            DataGamePlay.elementLevel.Attribute("star").SetValue(star);
        }
        DataGamePlay.elementLevel.Document.Save(GlobalGame.pathSelectLevel);
    }
	
	/// <summary>
	/// By default only index 4 holds an id (1), so only slot 4 can show, with the wobble reveal.
	/// </summary>
	internal int[] arrIdVP = new int[]{-1, -1, -1, -1, 1, -1};
	public Image[] imgVP;
	
	internal Sprite[] listSprite = new Sprite[6];
}
