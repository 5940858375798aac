/*
 * Shows the game-over panel. Start sets the state to GameOver, shows time and coins, wires the
 * buttons and plays the first star animations 1 s apart. Continue revives every TeamPos1 member at
 * half base Hp, sets isPlayer false and play state Play, hides all effects, and charges a diamond
 * cost that grows with each use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelGameOver : MonoBehaviour
{
    public Button btnGoOn;
    public Button btnLeave;
    public Animator[] stars;
    int star = 2;
    public Text txtTime, txtCoin, txtDiamond;
    public Image[] imgVP;
    /// <summary>
    /// The count is incremented before charging, so the first continue costs 20 diamonds, the next
    /// 30, and so on.
    /// </summary>
    internal int count = 1;


    IEnumerator Start()
    {
        GamePlayManager.stateGame = StateGame.GameOver;
        txtTime.text = (GamePlayAction.countTime / 60).ToString().PadLeft(2, '0') + ":" + (GamePlayAction.countTime % 60).ToString().PadLeft(2, '0') + "s";
        txtCoin.text = GamePlayAction.coin + string.Empty;
        btnGoOn.onClick.AddListener(() =>
        {
            for (int i = 0; i < GamePlayAction.Instance.TeamPos1.Count; i++)
            {
                GamePlayAction.Instance.TeamPos1[i].gameObject.SetActive(true);
                // Integer halving, so a base Hp of 75 revives with 37, whatever the blow left below zero.
                GamePlayAction.Instance.TeamPos1[i].Hp = 0;
                GamePlayAction.Instance.TeamPos1[i].SetHP(GamePlayAction.Instance.TeamPos1[i].info.Hp / 2, false);
                GamePlayAction.Instance.TeamPos1[i].imgPoki.color = Color.white;
                GamePlayManager.isPlayer = false;
                GamePlayManager.stateGame = StateGame.Play;
                gameObject.SetActive(false);
                GamePlayManager.Instance.SetDefault();
            }
            GamePlayAction.Instance.SetLeaderTeam();
            // Every effect in EffectManager.ListEff is deactivated.
            for (int i = 0; i < EffectManager.Instance.ListEff.Count; i++)
            {
                EffectManager.Instance.ListEff[i].gameObject.SetActive(false);
            }
            count++;
            DataGamePlay.ChangeDiamond(-count * 10);
        });
        btnLeave.onClick.AddListener(() =>
        {
            ManagerAds.ShowAdmobFull();
            DataGamePlay.SetStateSelectLevel(false);
            // Leaving re-activates the PlayerManager's parent object before loading Main.
            PlayerManager.Instance.transform.parent.gameObject.SetActive(true);
            SceneManager.LoadScene("Main");
        });
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < star)
            {
                stars[i].enabled = i < star;
                stars[i].Play("star");
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
