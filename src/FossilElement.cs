/*
 * Runs a fossil merge screen. Clicked stock items fill three input slots, and once all three are
 * filled the target slot shows the resulting level, price and success chance, and the upgrade
 * button appears. Paying starts a pulse animation, then a random roll decides the outcome. Either
 * way the three consumed items are saved as spent, and a success adds one to the matching stock
 * item. UpgradeManager.isBusy is raised while the roll animates, and tutorial text and hand hints
 * are driven through UpgradeManager along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FossilElement : MonoBehaviour
{

    /// <summary>
    /// Set in Awake so that ItemFossil.Start can subscribe its click event to this instance.
    /// </summary>
    internal static FossilElement Instance;
    public GridFossilElement Grid;

    public PosFossil Pos1, Pos2, Pos3;
    public PosFossil Target;

    public Image[] starsPos1;
    public Image[] starsPos2;
    public Image[] starsPos3;

    public Text txtPercent;
    public Text txtPrice;
    public Text txtMsg;

    public GameObject btnUpgrade;

    public GameObject effSuccess;
    public GameObject effFail;
    public GameObject effUpgrade;


    int price;
    float percent;
    /// <summary>
    /// Base success chance, indexed by target level, which ClickItem scales by how far each input
    /// sits below the highest input.
    /// </summary>
    float[] percents = new float[]
    {
        1,.9f,.8f,.8f,.4f,.3f,.25f
    };

    void Awake()
    {
        Instance = this;

        txtPercent.text = txtMsg.text = txtPrice.text = string.Empty;
        effSuccess.SetActive(false);
        effUpgrade.SetActive(false);
        effFail.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        Grid.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
    }

    private void OnEnable()
    {
        Grid.gameObject.SetActive(true);
        btnUpgrade.SetActive(false);
    }
    void Upgrade()
    {
        if (UpgradeManager.Instance.effHand.gameObject.activeSelf)
            UpgradeManager.Instance.effHand.SetEnableHand();
        btnUpgrade.SetActive(false);
        PlayerManager.Instance.ChangeCoin(-price);
        UpgradeManager.isBusy = true;
        Target.img.enabled = false;
        // Pulses the target for four ping-pong loops of 0.3 s before rolling. Since r lies in
        // [0,1] and succeeds when r <= percent, a percent of 1 always succeeds.
        LeanTween.scale(Target.gameObject, Vector3.one * .9f, .3f)
                 .setLoopPingPong()
                 .setLoopCount(4)
                 .setOnComplete(() =>
                 {
                     float r = UnityEngine.Random.Range(.0f, 1f);
                     txtMsg.text = r <= percent ? "Success" : "Failure";
                     UpgradeManager.isBusy = false;
                     SetComplete(r <= percent);
                 });

    }
    /// <summary>
    /// Shows goEff at once, then the success or fail effect 1.5 s later, and hides all three 2 s
    /// after that. On success the target image pops in from zero scale after a 1 s delay.
    /// </summary>
    IEnumerator showEff(GameObject goEff, bool success)
    {
        goEff.SetActive(true);
        if (success)
        {
            Target.img.transform.localScale = Vector3.zero;
            Target.img.enabled = true;
            LeanTween.scale(Target.img.gameObject, Vector3.one, .1f).setDelay(1f);
        }
        yield return new WaitForSeconds(1.5f);
        if (success)
        {
            effSuccess.SetActive(true);
        }
        else
        {
            effFail.SetActive(true);
        }
        yield return new WaitForSeconds(2f);

        effSuccess.SetActive(false);
        effFail.SetActive(false);
        goEff.SetActive(false);
    }
    void SetComplete(bool success)
    {
        // ResetPos saves the counts already taken from each input item, so the three fossils are
        // spent whether the roll won or lost.
        Pos1.ResetPos();
        Pos2.ResetPos();
        Pos3.ResetPos();
        StartCoroutine(showEff(effUpgrade, success));
        if (!success)
        {
            UpgradeManager.Instance.tutFossil.ShowText(3);
            Target.txtLevel.text = string.Empty;
        }
        else
        {
            UpgradeManager.Instance.tutFossil.ShowText(2);
            UpgradeManager.Instance.ShowEffTarget(Target.transform);

            // Credits the new fossil to the first stock item whose XML element is the one chosen
            // for the target. If none matches, nothing is added.
            int count = Grid.content.childCount;
            Target.img.color = Color.white;
            for (int i = 0; i < count; i++)
            {
                var item = Grid.content.GetChild(i).GetComponent<ItemFossil>();
                if (item.element == Target.cls.element)
                {
                    item.gameObject.SetActive(true);
                    item.SetValue(1);
                    break;
                }
            }
        }

        txtPercent.text = string.Empty;
        UpgradeManager.Instance.check.SetActive(false);
        btnUpgrade.SetActive(false);
    }
    internal void ShowHit()
    {
        // Filled slots are sent as null, so only the positions of empty slots are passed on.
        UpgradeManager.Instance.SendMessage("SetHit", new Transform[]
        {
            Pos1.isCheck ? null : Pos1.transform,
            Pos2.isCheck ? null : Pos2.transform,
            Pos3.isCheck ? null : Pos3.transform
        }, SendMessageOptions.DontRequireReceiver);
    }
    void SetDefault()
    {
        // Restore puts each slot's item back into stock in memory without saving, which undoes the
        // current selection.
        Target.txtLevel.text = string.Empty;
        Target.img.enabled = false;
        Pos1.Restore();
        Pos2.Restore();
        Pos3.Restore();
        SetEmpty();
        txtMsg.text = string.Empty;
        txtPercent.text = string.Empty;
        btnUpgrade.SetActive(false);
        Grid.gameObject.SetActive(false);
    }
    void SetEmpty()
    {
        txtPercent.text = txtPrice.text = string.Empty;
        btnUpgrade.SetActive(false);

        Target.txtLevel.text = string.Empty;
        Target.img.enabled = false;
    }
    internal void ClickItem(ItemFossil param)
    {
        if (UpgradeManager.Instance.effHand.gameObject.activeSelf)
            UpgradeManager.Instance.effHand.SetEnableHand();
        // The first pick goes into Pos1. Later picks fill Pos2, then Pos3, only when their type
        // matches Pos1's, and any other click is ignored.
        if (!Pos1.isCheck)
        {
            txtMsg.text = string.Empty;
            Target.img.enabled = false;
            Pos1.SetValue(param);
        }
        else if (!Pos2.isCheck && Pos1.cls.type == param.type)
        {
            Pos2.SetValue(param);
        }
        else if (!Pos3.isCheck && Pos1.cls.type == param.type)
        {
            Pos3.SetValue(param);
        }
        if (Pos1.isCheck && Pos2.isCheck && Pos3.isCheck)
        {
            Target.img.color = Color.gray;
            // The target level is one above the highest input level, so inputs 1, 1, 2 give level
            // 3. The target XML entry is then looked up by that level and the clicked item's type.
            int level = Mathf.Max(new int[] { Pos1.level, Pos2.level, Pos3.level }) + 1;
            Target.level = level;
            Target.txtLevel.text = "Level: " + level;
            Target.img.enabled = true;
            Target.img.sprite = Pos1.img.sprite;
            var element = DataManager.docFossil.Root.Element("Item" + level + param.element.Attribute("type").Value);
            Target.cls.element = element;
            price = int.Parse(element.Attribute("price").Value);
            txtPrice.text = price + string.Empty;
            btnUpgrade.SetActive(true);

            LeanTween.move(UpgradeManager.Instance.tutFossil.imgHand.gameObject, btnUpgrade.transform.position, .5f);
            UpgradeManager.Instance.tutFossil.ShowText(1);
            btnUpgrade.GetComponent<ButtonUpgrade>().isEnable = price <= PlayerManager.Instance.coin;
            // Example: inputs 1, 1, 2 give level 3, so percents[3] is .8 and the gaps are 1, 1, 0.
            // That yields (.8/3)*(.65+.65+1) ≈ .613, shown as 61%.
            percent = (percents[level] / 3) * (DPercent(level - 1 - Pos1.level) + DPercent(level - 1 - Pos2.level) + DPercent(level - 1 - Pos3.level));
            // When coins are short, the button stays visible but its ButtonUpgrade ignores
            // presses, and the chance text is replaced in red.
            txtPercent.text = price <= PlayerManager.Instance.coin ? (int)(percent * 100) + "%" : "Lack of gold";
            txtPercent.color = price <= PlayerManager.Instance.coin ? Color.white : Color.red;

        }
        ShowHit();
    }

    /// <summary>
    /// Returns a weight from how many levels an input sits below the highest input, which is 0 for
    /// the highest. Gaps from 1 to 5 shrink the weight, and any other value gives 1.
    /// </summary>
    float DPercent(int pr)
    {
        switch (pr)
        {
            case 1: return .65f;
            case 2: return .45f;
            case 3: return .2f;
            case 4: return .1f;
            case 5: return .025f;
        }
        return 1;
    }
}
