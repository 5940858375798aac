/*
 * Represents one unit on the battle field. LoadInfo must run first: it scales the unit's hp and
 * attack, resets the bars, resolves effect and skill names through EffectManager tables, loads
 * sprites and starts an idle bob. During play, SetHP changes health, SetNo fills the skill gauge,
 * and GetTypeSkill maps the numeric skill type to a TypeSkill value. Items attached with
 * SetVatPham stay hidden until SetPokiDie fades the unit out and reveals them, and GamePlayAction
 * is told of the death both when it starts and after the fade.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TeamPos : MonoBehaviour
{
    /// <summary>
    /// Hp is current health, capped by info.Hp once LoadInfo has run; No is the skill gauge, which
    /// fires at 100 unless KhoaSkill is nonzero.
    /// </summary>
    public int idTeam = 1, idPos, Hp, No, BonusDame, Turn1, Turn2, KhoaSkill;
    public bool MatLuot;
    internal Vector3 dPos = Vector3.zero;
    internal Sprite spritePoki;
    public SpriteRenderer shadow;
    public Image imgPoki;
    public GameObject goPoki;
    public GameObject goEff;

    public string skill, atkNormal;

    public TypeSkill typeSkill;
    public PokiInfo info;
    public Image progress, progressSkill, bgSkill;
    public Text txtLevel;
    private List<VatPham> vatPham;

    internal void LoadInfo(PokiInfo prPoki, float dHp = 1, float dAtk = 1)
    {
        // dPos is one world unit to the right for team 0 and one unit to the left for any other
        // team.
        dPos = transform.position + (Vector3.right * (idTeam == 0 ? 1 : -1));
        info = prPoki;
        // The scaled values replace info.Hp and info.Atk, so info.Hp becomes the cap; Hp 120 with
        // dHp 1.5 gives 180, and 101 with 0.5 gives 50.5, which RoundToInt rounds to the even 50.
        info.Hp = Mathf.RoundToInt(info.Hp * dHp);
        info.Atk = Mathf.RoundToInt(info.Atk * dAtk);
        Hp = info.Hp;
        progress.fillAmount = 1;
        progressSkill.fillAmount = 0;
        // Team 0 shows its level; the other team shows the unit's name.
        txtLevel.text = idTeam == 0 ? "Lv: " + info.Level : info.Name;

        // as string yields null when an entry isn't a string; skill falls back to the normal
        // attack name when its lookup is null or empty.
        atkNormal = EffectManager.EffectValue[info.atkNormal] as string;

        skill = EffectManager.SkillValue[info.TypeSkill] as string;
        if (string.IsNullOrEmpty(skill))
        {
            skill = atkNormal;
        }
        // The particle prefab is loaded by skill name, so after the fallback it is the normal
        // attack's prefab.
        goEff = Resources.Load<GameObject>("Prefabs/Particles/" + skill);
        EffectManager.Instance.AddListEff(skill);
        EffectManager.Instance.AddListEff(atkNormal);

        spritePoki = Resources.Load<Sprite>(GlobalGame.pathItemPoki + info.Path + "/" + info.Id);
        // Type is shifted down by one for these asset names, so Type 1 loads Icon0 and gp_0_1.
        bgSkill.sprite = Resources.Load<Sprite>("Images/Texture/Icon" + (info.Type - 1));
        progressSkill.sprite = Resources.Load<Sprite>("Images/GamePlay/Items/gp_" + (info.Type - 1) + "_1");

        imgPoki.sprite = spritePoki;
        imgPoki.SetNativeSize();
		// Shadow width follows the sprite: a 200-pixel-wide native rect gives x scale 2 + 0.36 =
		// 2.36.
		shadow.transform.localScale = new Vector3(imgPoki.rectTransform.rect.width / 100 + 0.36f,1,1);
        // toScale adds 0.0005 to y and 1 to z; the bob and the scale pulse each start after their
        // own random delay, so they drift out of phase across units.
        Vector3 toScale = imgPoki.transform.localScale + new Vector3(0, 0.0005f,1);
		LeanTween.moveLocal(imgPoki.gameObject, new Vector3(0, 0.2f,0), 0.5f).setDelay(Random.Range(0, 0.5f)).setLoopPingPong();
        LeanTween.scale(imgPoki.gameObject, toScale, 0.5f).setDelay(Random.Range(0, 0.5f)).setLoopPingPong();
    }

    internal void SetVatPham(XElement value, bool isPoki)
    {
        // The list is created on first use and kept; each call adds one hidden item object to it.
        if (vatPham == null)
        {
            vatPham = new List<VatPham>();
        }
        VatPham vt = Instantiate(Resources.Load<GameObject>("Prefabs/vatPham")).GetComponent<VatPham>();
        // Parented under GamePlayAction, placed at this unit's position plus a random x offset
        // within ±0.7.
        vt.transform.parent = GamePlayAction.Instance.transform;
        vt.element = value;
        vt.transform.position = transform.position + new Vector3(Random.Range(-0.7f, 0.7f), 0);
        vt.gameObject.SetActive(false);
        vatPham.Add(vt);

        // Unit items show an egg image and keep the unit's sprite in vt.sprite; fossil items use
        // one sprite for both, loaded by the element's id.
        if (isPoki)
        {
            DataGamePlay.listPokiUse.Add(value);
			vt.img.sprite = Resources.Load<Sprite>("Images/Texture/item_egg");
            vt.sprite = Resources.Load<Sprite>(GlobalGame.pathItemPoki + vt.element.Attribute("path").Value + "/" + vt.element.Attribute("id").Value);
        }
        else
        {
            DataGamePlay.listFossilUse.Add(value);
            Sprite sprite = Resources.Load<Sprite>("Images/Texture/" + value.Attribute("id").Value);
            vt.sprite = vt.img.sprite = sprite;
        }
        vt.img.SetNativeSize();
    }

    internal void SetHP(int value, bool isSkill = true)
    {
        // value is added, so negative values damage and positive values heal.
        Hp += value;
        // Skill-driven changes clear BonusDame; passing isSkill false keeps it.
        if (isSkill)
        {
            BonusDame = 0;
        }

        // The death branch runs only on the change that crosses from above zero to zero or below;
        // Hp 10 hit by -15 leaves -5 with Hp - value = 10, which triggers it, while a further -5
        // gives Hp - value = -5, which doesn't.
        if (Hp > info.Hp)
        {
            Hp = info.Hp;
        }
        else if (Hp <= 0 && Hp - value > 0 && gameObject.activeSelf)
        {
            // ChangeStatePos is called here when death starts and again when the fade ends. A
            // blow that lands while the unit fades starts neither again.
            GamePlayAction.Instance.ChangeStatePos();
            StartCoroutine(SetPokiDie());
        }
        // A negative Hp gives a negative fill, which Image clamps to 0.
        progress.fillAmount = (float)Hp / info.Hp;
    }

    internal void SetNo(int value)
    {
        // The bar shows No/100, so No 45 fills 45%.
        No += value;
        progressSkill.fillAmount = No / 100f;
        // With a skill lock, No stays at 100 or more and the else branch runs instead.
        if (No >= 100 && KhoaSkill == 0)
        {
            No = 0;
            EffectManager.Instance.AttackSkill();
        }
        else
        {
            GamePlayAction.isActionSkill = true;
        }
    }

    internal void GetTypeSkill()
    {
        // Numbers 1-26 map onto fewer TypeSkill values, with 3-5 all becoming DanhMotThang; any
        // other number leaves typeSkill unchanged, and its name is still passed to InitSkill.
        switch (info.TypeSkill)
        {
            case 1: typeSkill = TypeSkill.DanhNhieuThang; break;
            case 2: typeSkill = TypeSkill.DanhNhieuThangTuChoang; break;
            case 3: typeSkill = TypeSkill.DanhMotThang; break;
            case 4: typeSkill = TypeSkill.DanhMotThang; break;
            case 5: typeSkill = TypeSkill.DanhMotThang; break;
            case 6: typeSkill = TypeSkill.MatLuotMotThang; break;
            case 7: typeSkill = TypeSkill.MatLuotNhieuThang; break;
            case 8: typeSkill = TypeSkill.MatLuotMotThang; break;
            case 9: typeSkill = TypeSkill.MatLuotNhieuThang; break;
            case 10: typeSkill = TypeSkill.GiamDameMotThang; break;
            case 11: typeSkill = TypeSkill.GiamDameMotThang; break;
            case 12: typeSkill = TypeSkill.HoiMauCaTeam; break;
            case 13: typeSkill = TypeSkill.TangDameCaTeam; break;
            case 14: typeSkill = TypeSkill.MatMauMotThangTheoLuot; break;
            case 15: typeSkill = TypeSkill.MatMauNhieuThangTheoLuot; break;
            case 16: typeSkill = TypeSkill.MatMauMotThangTheoLuot; break;
            case 17: typeSkill = TypeSkill.MatMauNhieuThangTheoLuot; break;
            case 18: typeSkill = TypeSkill.MatMauMotThangTheoLuot; break;
            case 19: typeSkill = TypeSkill.MatMauNhieuThangTheoLuot; break;
            case 20: typeSkill = TypeSkill.KhoaSkillNhieuThang; break;
            case 21: typeSkill = TypeSkill.HoiSinh; break;
            case 22: typeSkill = TypeSkill.PhanDonMotThang; break;
            case 23: typeSkill = TypeSkill.DanhRandomMotThang; break;
            case 24: typeSkill = TypeSkill.DanhNhieuThangHoiMau; break;
            case 25: typeSkill = TypeSkill.DanhThangCuoiCung; break;
            case 26: typeSkill = TypeSkill.DanhNhieuThangKhoaSkill; break;
            default:
                break;
        }
        EffSkill.Instance.InitSkill(this, typeSkill.ToString());
    }

    private IEnumerator SetPokiDie()
    {
        // Attached items are revealed as the fade begins; each item's own Start animation then
        // hands it to GamePlayAction.
        if(vatPham != null)
        {
            for (int i = 0; i < vatPham.Count; i++)
            {
                vatPham[i].gameObject.SetActive(true);
            }
        }

        // One step per frame: i runs 255, 252, … 12, which is 82 frames, and RGB is set to black,
        // so the unit darkens as it fades.
        for (int i = 255; i >= 10; i -= 3)
        {
            yield return new WaitForEndOfFrame();
            imgPoki.color = new Color(0, 0, 0, i/255f);
        }

        // Only the first effect targeting this unit is hidden.
        for (int i = 0; i < EffectManager.Instance.ListEff.Count; i++)
        {
            if (EffectManager.Instance.ListEff[i].target == this)
            {
                EffectManager.Instance.ListEff[i].gameObject.SetActive(false);
                break;
            }
        }

        gameObject.SetActive(false);
        GamePlayAction.Instance.ChangeStatePos();
    }
}
