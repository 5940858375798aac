/*
 * Keeps the player's energy, coins and diamonds in step between the saved player XML and the
 * header texts, and wires the header buttons. Energy regenerates one point per 180 seconds. Start
 * adds the refill earned since last_time, and a once-a-second ExeTangNangLuong tick counts down,
 * adds points and stops itself at the maximum. The Change methods refuse a result below zero;
 * otherwise they update the field, the XML and the text, then save. The back button chooses the
 * next scene by the current scene name, and each currency button opens the shop filtered to one
 * item kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Linq;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{

    public Text txtNangLuong, txtCoin, txtDiamond;
    public Button btnSetting, btnBack;
    public Button btnNangLuong, btnCoin, btnDiamond;

    internal StateSystem stateSystem;

    internal static XElement elementPlayer;

    public int nangluong;
    public int maxNangluong;
    public int coin;
    public int diamond;
    public int exp;

    public GameObject goSetting;


    internal static PlayerManager Instance;
    /// <summary>
    /// Awake assigns this, so PlaySoundButton works only after some PlayerManager has woken.
    /// </summary>
    internal static AudioSource audioSource;

    public PanelShop panelShop;
    public Image imgShadow;

    /// <summary>
    /// Seconds left until the next energy point. Starting at 0, the first tick below the maximum
    /// takes it to -1, adds a point at once and sets 180.
    /// </summary>
    int countTime = 0;
    private void Awake()
    {
        Instance = this;

        audioSource = GetComponent<AudioSource>();
        imgShadow.gameObject.SetActive(false);
        // 0.5625 is 9/16, a portrait aspect.
        Camera.main.aspect = 0.5625f;
        // The tick starts immediately and repeats every second until it cancels itself at the
        // maximum.
        InvokeRepeating("ExeTangNangLuong", 0f, 1f);
    }

    internal static void PlaySoundButton()
    {
        // GetInt returns 0 for a missing key, so the sound plays only when SoundFX was stored as
        // 1.
        if (PlayerPrefs.GetInt("SoundFX") == 1)
            audioSource.Play();
    }

    // Use this for initialization
    void Start()
    {
        elementPlayer = DataManager.docPlayerInfo.Root.Element("Basic");

        nangluong = int.Parse(elementPlayer.Attribute("nangluong").Value);

        string last_time = elementPlayer.Attribute("last_time").Value;
        maxNangluong = int.Parse(elementPlayer.Attribute("max_nangluong").Value);

        // Offline refill, up to the saved maximum. last_time is then set to now, so the next load
        // counts only the time since this one.
        if (last_time != string.Empty && nangluong < maxNangluong)
        {
            // last_time is written below with the current culture's DateTime.ToString, and Parse
            // reads it back with the same culture's rules.
            DateTime savedTime = DateTime.Parse(last_time);

            TimeSpan elapsed = DateTime.UtcNow - savedTime;

            // The cast truncates before the integer division. For example, 10.9 minutes becomes
            // 10, which adds 3 points.
            nangluong += (int)elapsed.TotalMinutes / 3;

            if (nangluong > maxNangluong)
                nangluong = maxNangluong;
        }
        elementPlayer.Attribute("last_time").SetValue(DateTime.UtcNow.ToString());

        elementPlayer.Attribute("nangluong").SetValue(nangluong);
        elementPlayer.Document.Save(GlobalGame.pathPlayerInfo);

        ReadBasic();
        // In scene 0 the header is scaled to zero rather than deactivated, so the object stays
        // active and its tick keeps running.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            this.transform.localScale = Vector3.zero;
            goSetting.transform.localScale = Vector3.zero;
        }

        //add Event
        btnSetting.onClick.AddListener(() =>
        {
            ManagerAds.ShowAdmobFull();
            PlaySoundButton();
            goSetting.SetActive(true);
            goSetting.SendMessage("ShowSetting", SendMessageOptions.DontRequireReceiver);
        });
        btnBack.onClick.AddListener(() =>
        {
            ManagerAds.ShowAdmobFull();
            PlaySoundButton();
            switch (SceneManager.GetActiveScene().name)
            {
                // Slot changes in PosMyTeam.OnClick and Restore only edit the documents in memory,
                // so both files are saved here before leaving MyTeam.
                case "MyTeam":
                    DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
                    DataManager.docPoki.Save(GlobalGame.pathPoki);
                    PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, -1);
                    imgShadow.gameObject.SetActive(false);
                    SceneManager.LoadScene("Main");
                    break;
                case "SelectLevel":
                    SceneManager.LoadScene("SelectStage");
                    break;
                default:
                    SceneManager.LoadScene("Main");
                    break;
            }
        });
        btnNangLuong.onClick.AddListener(() =>
        {
            // Each currency button opens the shop only if it is not already open.
            if (panelShop.gameObject.activeSelf)
                return;
            panelShop.gameObject.SetActive(true);
            panelShop.FilterItem("ENERGY");        
        });
        btnCoin.onClick.AddListener(() =>
        {
            if (panelShop.gameObject.activeSelf)
                return;
            panelShop.gameObject.SetActive(true);
            panelShop.FilterItem("GOLD");
        });
        btnDiamond.onClick.AddListener(() =>
        {
            if (panelShop.gameObject.activeSelf)
                return;
            panelShop.gameObject.SetActive(true);
            panelShop.FilterItem("GEM");
        });
    }


    /// <summary>
    /// Shows the counts of the player file in memory. Logout calls it again after it resets the file.
    /// </summary>
    internal void ReadBasic()
    {
        // The Basic element is fetched again because the document in DataManager may have been
        // replaced.
        elementPlayer = DataManager.docPlayerInfo.Root.Element("Basic");
        nangluong = int.Parse(elementPlayer.Attribute("nangluong").Value);
        maxNangluong = int.Parse(elementPlayer.Attribute("max_nangluong").Value);
        coin = int.Parse(elementPlayer.Attribute("coin").Value);
        diamond = int.Parse(elementPlayer.Attribute("diamond").Value);      
        exp = int.Parse(elementPlayer.Attribute("exp").Value);

        txtCoin.text = coin + string.Empty;
        txtDiamond.text = diamond + string.Empty;
        txtNangLuong.text = nangluong + "/" + maxNangluong;
    }

    void ExeTangNangLuong()
    {
        countTime--;
        // At or above the maximum, the tick stops and the countdown resets to a full 180 seconds.
        // The text shows MAX unless the excess is 3 or more. With a maximum of 20, 21 shows "MAX"
        // and 23 shows "23/20".
        if (nangluong >= maxNangluong)
        {
            CancelInvoke("ExeTangNangLuong");
            countTime = 60 * 3;
            txtNangLuong.text = (nangluong - maxNangluong) < 3 ? "MAX" : nangluong + "/" + maxNangluong;
            return;
        }

        if (countTime <= 0)
        {
            countTime = 60 * 3;
            ++nangluong;
        }

        if (nangluong < maxNangluong)
        {
            // For 3 of every 10 seconds, when countTime ends in 0, 1 or 2, the text shows the
            // countdown as mm:ss (122 shows "02:02"). Otherwise it shows the count.
            if (countTime % 10 < 3)
            {
                txtNangLuong.text = (countTime / 60).ToString().PadLeft(2, '0') + ":" + (countTime % 60).ToString().PadLeft(2, '0');
            }
            else
            {
                txtNangLuong.text = nangluong + "/" + maxNangluong;
            }
        }
    }

    /// <summary>
    /// Refuses only a negative result and has no upper cap, so adding energy can go past the
    /// maximum. The file is saved on every change, with last_time set to now: the ticks have
    /// counted the time until now, so the next load must not count it again.
    /// </summary>
    internal bool ChangeNangLuong(int prValue)
    {
        if ((nangluong + prValue) < 0)
        {
            TutMessage.Instance.ShowTut("Energy1", true);
            return false;
        }
        this.nangluong += prValue;
        DataManager.docPlayerInfo.Root.Element("Basic").Attribute("nangluong").SetValue(nangluong);
        DataManager.docPlayerInfo.Root.Element("Basic").Attribute("last_time").SetValue(DateTime.UtcNow.ToString());
        txtNangLuong.text = nangluong + "/" + maxNangluong;
        if (nangluong < maxNangluong)
        {
            // Restarting sets a full 3 minutes to the next point. CancelInvoke first ensures only
            // one repeating tick runs.
            countTime = 180;
            CancelInvoke("ExeTangNangLuong");
            InvokeRepeating("ExeTangNangLuong", 0f, 1f);
        }
        DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
        return true;
    }

    internal bool ChangeGem(int prValue)
    {
        if ((diamond + prValue) < 0)
        {
            TutMessage.Instance.ShowTut("Diamond", true);
            return false;
        }
        this.diamond += prValue;
        DataManager.docPlayerInfo.Root.Element("Basic").Attribute("diamond").SetValue(diamond);
        txtDiamond.text = diamond + string.Empty;
        DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
        return true;
    }

    internal bool ChangeGold(int prValue)
    {
        if ((coin + prValue) < 0)
        {
            TutMessage.Instance.ShowTut("Golden", true);
            return false;
        }
        this.coin += prValue;
        DataManager.docPlayerInfo.Root.Element("Basic").Attribute("coin").SetValue(coin);
        txtCoin.text = coin + string.Empty;
        DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
        return true;
    }

    /// <summary>
    /// Unlike ChangeGold, this gives no message on refusal and animates the amount on
    /// UpgradeManager's text. The field changes at once, but the text, XML and file update only
    /// after the two 0.2-second scale steps finish.
    /// </summary>
    internal void ChangeCoin(int value)
    {
        if (coin + value < 0)
            return;
        coin += value;
        UpgradeManager.Instance.txtTruCoin.text = value.ToString();
        LeanTween.moveLocalY(UpgradeManager.Instance.txtTruCoin.gameObject, 360, 0.7f).setOnComplete(() =>
        {
            UpgradeManager.Instance.txtTruCoin.text = string.Empty;
            UpgradeManager.Instance.txtTruCoin.transform.localPosition = new Vector3(0, 300);
        });
        LeanTween.scale(txtCoin.gameObject, Vector3.one * 1.1f, 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(txtCoin.gameObject, Vector3.one, 0.2f).setOnComplete(() =>
            {
                txtCoin.text = coin.ToString();
                elementPlayer.Attribute("coin").SetValue(coin);
                // docPlayerInfo is pointed at the document that elementPlayer belongs to before
                // saving.
                DataManager.docPlayerInfo = elementPlayer.Document;
                DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
            });
        });

    }
}
