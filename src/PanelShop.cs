/*
 * Runs the shop panel. On Awake it builds one shop item per entry of the Data/Shop resource, then
 * shows one category at a time. Tab buttons call FilterItem with a category key, which enlarges
 * that tab, writes the key as its label and shows only items whose upper-cased type equals the
 * key. GEM is the view shown first.
 */
using System;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelShop : MonoBehaviour
{
    /// <summary>
    /// Category keys; because FilterItem upper-cases each item's typeItem before comparing, the
    /// data may use any letter case.
    /// </summary>
    const string GEM = "GEM";
    const string ENERGY = "ENERGY";
    const string GOLD = "GOLD";
    const string EGG = "EGG";
    const string MISC = "MISC";

    /// <summary>
    /// Static so PlayButtonSound can play it without an instance; it holds the source of the last
    /// panel that woke.
    /// </summary>
    internal static AudioSource audioSound;
    public Button btnExit, btnEnergy, btnGem, btnGold, btnEgg, btnMisc, btnShowAdsVideo;
    public Image imgBtnEnergy, imgBtnGem, imgBtnGold, imgBtnEgg, imgBtnMisc;
    Text txtEnergy, txtGem, txtGold, txtEgg, txtMisc;
    public Sprite[] spritesBtn;
    public BuyEgg clsBuyEgg;
    XDocument docShop;
    public RectTransform content;
    public GameObject goItemShop;

    void Awake()
    {
        audioSound = GetComponent<AudioSource>();

        txtEgg = btnEgg.GetComponentInChildren<Text>();
        txtEnergy = btnEnergy.GetComponentInChildren<Text>();
        txtGem = btnGem.GetComponentInChildren<Text>();
        txtGold = btnGold.GetComponentInChildren<Text>();
        txtMisc = btnMisc.GetComponentInChildren<Text>();

        // Labels stay empty until a tab is selected; only the selected tab shows its name.
        txtMisc.text = txtGold.text = txtGem.text = txtEnergy.text = txtEgg.text = string.Empty;

        // MISC cannot be clicked, but FilterItem(MISC) still selects it when called from code.
        btnMisc.interactable = false;

        btnEnergy.onClick.AddListener(() => { FilterItem(ENERGY); });
        btnGem.onClick.AddListener(() => { FilterItem(GEM); });
        btnGold.onClick.AddListener(() => { FilterItem(GOLD); });
        btnEgg.onClick.AddListener(() => { FilterItem(EGG); });
        btnMisc.onClick.AddListener(() => { FilterItem(MISC); });

        btnShowAdsVideo.onClick.AddListener(() => { });

        btnExit.onClick.AddListener(() => { gameObject.SetActive(false); });

        InitData();
    }

    void InitData()
    {
        // Entries sit two levels down: each child of the root holds entries, and each of its
        // children becomes one ItemShop, created in document order.
        docShop = XDocument.Parse(Resources.Load<TextAsset>("Data/Shop").text);
        foreach (XElement ele in docShop.Root.Elements())
        {
            foreach (XElement el in ele.Elements())
            {
                ItemShop item = Instantiate(goItemShop).GetComponent<ItemShop>();
                item.transform.parent = content;
                item.transform.localScale = Vector3.one;
                item.InitValue(el);
            }
        }

        // Runs after every item exists, so all but the GEM items start hidden; this also plays the
        // button sound.
        FilterItem(GEM);
    }

    internal void FilterItem(string pr)
    {
        PlayerManager.PlaySoundButton();
        txtMisc.text = txtGold.text = txtGem.text = txtEnergy.text = txtEgg.text = string.Empty;
        // Every tab is first reset to the normal sprite at native size, so only the tab chosen
        // below ends up at 130 by 120.
        imgBtnMisc.sprite = imgBtnGold.sprite = imgBtnGem.sprite = imgBtnEnergy.sprite = imgBtnEgg.sprite = spritesBtn[0];
        imgBtnEgg.SetNativeSize();
        imgBtnEnergy.SetNativeSize();
        imgBtnGem.SetNativeSize();
        imgBtnGold.SetNativeSize();
        imgBtnMisc.SetNativeSize();
        switch (pr)
        {
            case GEM:
                imgBtnGem.sprite = spritesBtn[1];
				imgBtnGem.rectTransform.sizeDelta = new Vector2(130, 120);
                txtGem.text = pr;
                break;
            case ENERGY:
                imgBtnEnergy.sprite = spritesBtn[1];
				imgBtnEnergy.rectTransform.sizeDelta = new Vector2(130, 120);
                txtEnergy.text = pr;
                break;
            case GOLD:
                imgBtnGold.sprite = spritesBtn[1];
				imgBtnGold.rectTransform.sizeDelta = new Vector2(130, 120);
                txtGold.text = pr;
                break;
            case EGG:
                imgBtnEgg.sprite = spritesBtn[1];
				imgBtnEgg.rectTransform.sizeDelta = new Vector2(130, 120);
                txtEgg.text = pr;
                break;
            case MISC:
                imgBtnMisc.sprite = spritesBtn[1];
				imgBtnMisc.rectTransform.sizeDelta = new Vector2(130, 120);
                txtMisc.text = pr;
                break;
            // An unknown key leaves every tab in its normal state.
            default:
                break;
        }

        // An item is shown only when its upper-cased type equals pr; for example, typeItem "Gem"
        // matches GEM, and an item whose type matches no key is never shown.
        for (int i = 0; i < content.childCount; i++)
        {
            ItemShop it = content.GetChild(i).GetComponent<ItemShop>();
            it.gameObject.SetActive(it.typeItem.ToUpper() == pr);
        }
    }
    internal static void PlayButtonSound()
    {
        // GetInt returns 0 for a missing key, so the sound stays silent until SoundFX is stored as
        // 1.
        if (PlayerPrefs.GetInt("SoundFX") == 1)
            audioSound.Play();
    }
}
