/*
 * Shows a skill cut-in. InitSkill hides the caster's slot by scaling it to zero, then slides a
 * copy of its sprite in from its team's side of the screen and shows bonusNo where the slide ends.
 * Two seconds later GetSkill restores the caster and asks EffectManager to run a method named by
 * the skill type. Only one cut-in runs at a time, and Instance is set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffSkill : MonoBehaviour
{
    public static EffSkill Instance;
    public Image imgPoki;
    public GameObject content;
    private TeamPos teamPos;
    private string typeSkill;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        content.SetActive(false);
    }
    internal void InitSkill(TeamPos prTeamPos, string prTypeSkill)
    {
        Vector3 vtStart;
        Vector3 vtEnd;
        // Team 0 slides from x -5 to -1.5 and any other team from 5 to 1.5, both at y 3.7.
        if (prTeamPos.idTeam == 0)
        {
            vtStart = new Vector3(-5, 3.7f);
            vtEnd = new Vector3(-1.5f, 3.7f);
        }
        else
        {
            vtStart = new Vector3(5, 3.7f);
            vtEnd = new Vector3(1.5f, 3.7f);
        }
        // A skill still showing is finished first, so its slot comes back and its effect fires.
        if (IsInvoking("GetSkill"))
        {
            CancelInvoke("GetSkill");
            GetSkill();
        }
        teamPos = prTeamPos;
        typeSkill = prTypeSkill;
        content.SetActive(true);
        imgPoki.sprite = prTeamPos.imgPoki.sprite;
        // Zero scale hides the caster until GetSkill sets it back to one.
        prTeamPos.transform.localScale = Vector3.zero;
        imgPoki.SetNativeSize();
        imgPoki.transform.localPosition = vtStart;
        GamePlayAction.Instance.bonusNo.SetActive(false);
        LeanTween.moveLocal(imgPoki.gameObject, vtEnd, 0.1f).setOnComplete(() =>
        {
            GamePlayAction.Instance.bonusNo.transform.position = imgPoki.transform.position;
            GamePlayAction.Instance.bonusNo.SetActive(true);
        });

        var pokiScale = prTeamPos.imgPoki.transform.localScale;
        // The copy keeps the caster's scale, with x negated for teams other than 0 so it is
        // mirrored.
        imgPoki.transform.localScale = new Vector3((prTeamPos.idTeam == 0 ? 1 : -1) * pokiScale.x, pokiScale.y, pokiScale.z);
        // The method is named by a string here and in IsInvoking, so renaming GetSkill means
        // changing both.
        Invoke("GetSkill", 2f);
    }
    void GetSkill()
    {
        GamePlayAction.Instance.bonusNo.SetActive(false);
        teamPos.transform.localScale = Vector3.one;
        teamPos = null;
        content.SetActive(false);
        // Calls the EffectManager method whose name equals typeSkill; DontRequireReceiver makes an
        // unknown name do nothing instead of logging an error.
        EffectManager.Instance.SendMessage(typeSkill, SendMessageOptions.DontRequireReceiver);
    }
}
