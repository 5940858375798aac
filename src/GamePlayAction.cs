/*
 * Runs a turn-based fight between two teams of TeamPos slots: TeamPos1 is the player side and
 * TeamPos2 is the boss side. The acting member, the target and each side's leader live in static
 * fields that other classes read. Awake must run first, because it sets Instance and resets the
 * counters. SetLeaderTeam must then run before ChangeStatePos or NextStage, since those
 * dereference leaderPlayer and leaderBoss. After each turn, NextStage calls ChangeStatePos, which
 * picks the next actor round-robin, retargets the opposing leader and ends the game once a side
 * has no active member; picked-up items, coin, HP and No bonuses are shown along the way.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Linq;

public class GamePlayAction : MonoBehaviour
{
  /// <summary>
  /// Holds the element of every item picked up in this battle; Awake replaces it with an empty list
  /// and AddVatPham appends to it.
  /// </summary>
  internal static List<XElement> listVP;

  public GameObject bonusHp;
  public GameObject bonusNo;
  public GameObject goClock;

  public GameObject bonusCoin;
  public ParticleSystem effAfterCoin;

  public PanelComplete panelComplete;
  public PanelGameOver panelGameOver;
  public PanelPause panelPause;


  /// <summary>
  /// Offset that puts the effAction and effTarget markers slightly above the member they are
  /// parented to.
  /// </summary>
  internal Vector3 posDelta = new Vector3(0, 0.3f, 0);
  public List<TeamPos> TeamPos1;
  public List<TeamPos> TeamPos2;

  internal static TeamPos leaderPlayer;
  internal static TeamPos leaderBoss;
  internal static TeamPos posAction;
  internal static TeamPos posTarget;
  internal static int countBoss = 3;
  internal static int countPlayer = 3;

  internal static int coin = 0;
  internal static int no = 0;
  internal static int countTime = 0;
  internal static int idActionPlayer = 0;
  internal static int idActionBoss = 0;

  internal static bool isActionSkill;
  internal static bool isActionAtk;

  public EffectCtrl effAction;
  public EffectCtrl effTarget;
  public List<EffectCtrl> ListEff;
  internal static GamePlayAction Instance;

  public SpriteRenderer[] imgListVp;
  public Button btnPause;
  public Text[] txtValues;
  public Text txtValue;
  public Text txtMap;
  public Text txtCoin;

  private int count;
  /// <summary>
  /// Five item slots: -1 means free and 0 means taken. AddVatPham claims the lowest free index,
  /// which then indexes imgListVp and the arrays of both panels.
  /// </summary>
  private int[] PosItemUse = new int[] { -1, -1, -1, -1, -1 };

  private void Awake()
  {
    Instance = this;

    countTime = 0;
    countBoss = 3;
    countPlayer = 3;
    ListEff = new List<EffectCtrl>();
    listVP = new List<XElement>();

    // After a 3 second delay, countTime goes up by one every second, so it counts seconds of play.
    InvokeRepeating("CountTime", 3f, 1f);

    bonusCoin.SetActive(false);
    bonusHp.gameObject.SetActive(false);
    bonusNo.gameObject.SetActive(false);

    for (int i = 0; i < imgListVp.Length; i++)
    {
      imgListVp[i].enabled = false;
    }

    coin = 0;

    txtValue.text = "+200";
    txtCoin.text = coin + "";
    txtValue.transform.localScale = Vector3.one * 0.6f;
    LeanTween.scale(txtValue.gameObject, new Vector3(1.6f, 1.6f, 1.6f), 1.5f).setLoopPingPong().setLoopCount(2);
    // Each chained step reads localPosition when it starts, so the offsets add up: down 20, up 40,
    // then up 100, a net rise of 120 before the text is cleared.
    LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition + new Vector3(0, -20, 0), 1.7f).setOnComplete(() =>
    {
      LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition + new Vector3(0, 40, 0), 0.7f).setOnComplete(() =>
      {
        LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition + new Vector3(0, 100, 0), 0.6f).setOnComplete(() =>
        {
          txtValue.text = string.Empty;
        });
      });
    });

    btnPause.onClick.AddListener(() =>
    {
      // Freezing timeScale stops time-scaled updates while the pause panel is open, and the grid
      // is hidden at the same time.
      Time.timeScale = 0;
      GamePlayManager.Instance.Grid.SetActive(false);
      panelPause.gameObject.SetActive(true);
    });
  }

  /// <summary>
  /// Takes the first active member of each team as both its leader and the first actor or target.
  /// If a team has no active member, its fields keep their earlier values.
  /// </summary>
  internal void SetLeaderTeam()
  {
    for (int i = 0; i < TeamPos1.Count; i++)
    {
      if (TeamPos1[i].gameObject.activeSelf)
      {
        leaderPlayer = TeamPos1[i];
        posAction = TeamPos1[i];
        break;
      }
    }

    for (int i = 0; i < TeamPos2.Count; i++)
    {
      if (TeamPos2[i].gameObject.activeSelf)
      {
        leaderBoss = TeamPos2[i];
        posTarget = TeamPos2[i];
        break;
      }
    }

    // Starts the gray/white blink on posAction every half second; CancelChangeColor stops it.
    InvokeRepeating("ChangeColor", 0f, 0.5f);

    effAction.transform.parent = posAction.transform;
    effTarget.transform.parent = posTarget.transform;

    effAction.transform.localPosition = posDelta;
    effTarget.transform.localPosition = posDelta;
  }

  /// <summary>
  /// Finds the next actor without changing idActionPlayer or idActionBoss. For example, with three
  /// members and idActionPlayer 2, actionP wraps to 0 and slots 0, 1, 2 are checked in that order.
  /// If none is active, posAction stays unchanged.
  /// </summary>
  internal void GetPosAction()
  {
    // Start from the member after the current one and go round the team to the next active one.
    int actionP = idActionPlayer + 1;
    int actionB = idActionBoss + 1;
    if (GamePlayManager.isPlayer)
    {
      if (actionP >= TeamPos1.Count)
        actionP = 0;

      for (int k = 0; k < TeamPos1.Count; k++)
      {
        int i = (actionP + k) % TeamPos1.Count;
        if (TeamPos1[i].gameObject.activeSelf)
        {
          posAction = TeamPos1[i];
          break;
        }
      }
    }
    else
    {
      if (actionB >= TeamPos2.Count)
        actionB = 0;

      for (int k = 0; k < TeamPos2.Count; k++)
      {
        int i = (actionB + k) % TeamPos2.Count;
        if (TeamPos2[i].gameObject.activeSelf)
        {
          posAction = TeamPos2[i];
          break;
        }
      }
    }
  }


  /// <summary>
  /// Call this while posAction is still the old actor, because ChangeColor and this reset both act
  /// on whichever member posAction names.
  /// </summary>
  internal void CancelChangeColor()
  {
    posAction.bgSkill.color = posAction.progressSkill.color = posAction.progress.color = Color.white;
    CancelInvoke("ChangeColor");
  }
  bool isWhite = true;
  private void ChangeColor()
  {
    posAction.bgSkill.color = posAction.progressSkill.color = posAction.progress.color = isWhite ? Color.gray : Color.white;
    isWhite = !isWhite;
  }

  /// <summary>
  /// Replaces a dead leader with the first active member of its team, then advances the acting
  /// side's index and aims at the other side's leader. Game over and win are checked only after
  /// that selection.
  /// </summary>
  internal void ChangeStatePos()
  {
    bool checkDeadBoss = true;
    bool checkDeadPlayer = true;

    for (int i = 0; i < TeamPos1.Count; i++)
    {
      if (TeamPos1[i].gameObject.activeSelf)
      {
        if (!leaderPlayer.gameObject.activeSelf)
          leaderPlayer = TeamPos1[i];
        checkDeadPlayer = false;
        break;
      }
    }

    for (int i = 0; i < TeamPos2.Count; i++)
    {
      if (TeamPos2[i].gameObject.activeSelf)
      {
        if (!leaderBoss.gameObject.activeSelf)
          leaderBoss = TeamPos2[i];
        checkDeadBoss = false;
        break;
      }
    }

    if (GamePlayManager.isPlayer)
    {
      // For example, with three members and idActionPlayer 1, the index moves to 2; if slot 2 is
      // inactive and slot 0 is active, slot 0 acts and idActionPlayer becomes 0.
      idActionPlayer++;
      if (idActionPlayer >= TeamPos1.Count)
        idActionPlayer = 0;

      for (int k = 0; k < TeamPos1.Count; k++)
      {
        int i = (idActionPlayer + k) % TeamPos1.Count;
        if (TeamPos1[i].gameObject.activeSelf)
        {
          posAction = TeamPos1[i];
          idActionPlayer = i;
          break;
        }
      }

      posTarget = leaderBoss;

    }
    else
    {
      idActionBoss++;
      if (idActionBoss >= TeamPos2.Count)
        idActionBoss = 0;

      for (int k = 0; k < TeamPos2.Count; k++)
      {
        int i = (idActionBoss + k) % TeamPos2.Count;
        if (TeamPos2[i].gameObject.activeSelf)
        {
          posAction = TeamPos2[i];
          idActionBoss = i;
          break;
        }
      }
      posTarget = leaderPlayer;
    }

    // The player side is checked first, so if both teams were empty the result would be game over.
    if (checkDeadPlayer)
    {
      ManagerAds.ShowAdmobFull();
      GamePlayManager.stateGame = StateGame.GameOver;
      panelGameOver.txtDiamond.text = (panelGameOver.count * 10) + "";
      panelGameOver.gameObject.SetActive(true);
      return;
    }

    if (checkDeadBoss)
    {
      GamePlayManager.stateGame = StateGame.Win;
      StartCoroutine(SetGameWin());
      return;
    }



    // A new blink starts only when the fight goes on, so it always follows the actor just chosen.
    InvokeRepeating("ChangeColor", 0f, 0.5f);
    effAction.transform.parent = posAction.transform;
    effTarget.transform.parent = posTarget.transform;

    effAction.transform.localPosition = posDelta;
    effTarget.transform.localPosition = posDelta;
  }

  private void CountTime()
  {
    countTime++;
  }
  /// <summary>
  /// Records the item, stores its sprite in the claimed slot of both panels, and flies it to the
  /// matching slot image. Items whose element is named "Poki" are flagged with arrIdVP 1 and isEgg,
  /// and they get a reveal animation on the complete panel.
  /// </summary>
  internal void AddVatPham(VatPham prVatPham)
  {
    XElement element = prVatPham.element;
    listVP.Add(element);

    int newIndex = 0;
    // If every slot is taken, newIndex stays 0, so slot 0 is written again.
    for (int i = 0; i < PosItemUse.Length; i++)
    {
      if (PosItemUse[i] == -1)
      {
        PosItemUse[i] = 0;
        newIndex = i;
        break;
      }
    }

    SpriteRenderer img = imgListVp[newIndex];
    panelComplete.listSprite[newIndex] = prVatPham.sprite;
    if (prVatPham.element.Name.ToString() == "Poki")
    {
      panelComplete.arrIdVP[newIndex] = 1;
      panelComplete.isEgg = true;
      StartCoroutine(ShowVP(panelComplete.imgVP[newIndex], prVatPham.sprite));
    }
    else
      panelComplete.arrIdVP[newIndex] = 0;

    panelGameOver.imgVP[newIndex].sprite = prVatPham.sprite;
    panelGameOver.imgVP[newIndex].enabled = true;

    LeanTween.move(prVatPham.gameObject, img.transform.position - new Vector3(0, 0.2f, 0), 0.5f)
    .setOnComplete(() =>
    {
      img.sprite = prVatPham.img.sprite;
      img.enabled = true;


      // The slot image pulses between its scale and 0.55 without end once it is filled.
      LeanTween.scale(img.gameObject, Vector3.one * 0.55f, 0.5f).setLoopType(LeanTweenType.pingPong);
      prVatPham.gameObject.SetActive(false);
    });
  }

  internal void ChangeCoin(int value)
  {
    coin += value;
    // Coin is clamped at zero: with coin 50 and value -80, the result is 0, not -30.
    if (coin < 0) coin = 0;
    txtCoin.text = coin + "";
  }

  internal void ChangeHp(int prValue)
  {
    bonusHp.gameObject.transform.position = posAction.imgPoki.transform.position + Vector3.up;
    bonusHp.gameObject.SetActive(true);
    bonusHp.GetComponent<AudioSource>().Play();

    Text txt = bonusHp.GetComponentInChildren<Text>();
    // The heal scales with the actor's Hp: with prValue 2 and Hp 300, the value is round(2 * 300 /
    // 20) = 30.
    int value = Mathf.RoundToInt(prValue * posAction.info.Hp / 20f);
    txt.text = "+" + value;
    txt.transform.localPosition = new Vector3(0, -0.5f);

    posAction.SetHP(value, false);
    LeanTween.move(txt.gameObject, txt.transform.position + new Vector3(0, 1f), 0.8f).setOnComplete(() =>
        {
          bonusHp.gameObject.SetActive(false);
        });

  }

  /// <summary>
  /// This is a coroutine, so it does nothing unless it is started with StartCoroutine. The popup
  /// shows for 1.5 seconds.
  /// </summary>
  internal IEnumerator ChangeNo(int value)
  {
    posAction.SetNo(value);
    bonusNo.GetComponent<AudioSource>().Play();
    bonusNo.GetComponentInChildren<Text>(true).text = "+" + value;
    bonusNo.gameObject.transform.position = posAction.imgPoki.transform.position + Vector3.up;
    bonusNo.gameObject.SetActive(true);
    yield return new WaitForSeconds(1.5f);
    bonusNo.gameObject.SetActive(false);
  }

  /// <summary>
  /// Does nothing unless the state is Play. Otherwise it moves the turn on, shows the clock only on
  /// the player's turn, and either hands control to BossAction or shows the YourTurn prompt.
  /// </summary>
  internal void NextStage()
  {
    if (GamePlayManager.stateGame != StateGame.Play) return;
    ChangeStatePos();
    goClock.SetActive(GamePlayManager.isPlayer);
    if (!GamePlayManager.isPlayer)
    {
      GamePlayManager.Instance.BossAction();
    }
    else
    {
      YourTurn.Instance.Show(goClock, false);
    }

  }

  /// <summary>
  /// Revives every inactive player member with a revival effect that is destroyed after 3 seconds.
  /// It levels each member from DataGamePlay.exp, assuming TeamPos1[i] matches
  /// DataGamePlay.pokiTeam[i], and shows the level-up effect only when the new level is above
  /// info.Level. After 2 seconds it shows the ad and the complete panel.
  /// </summary>
  IEnumerator SetGameWin()
  {
    GameObject goUpLevel = Resources.Load<GameObject>("Prefabs/Particles/EffTangLevel");
    GameObject goHoiSinh = Resources.Load<GameObject>("Prefabs/Particles/c_revival");
    for (int i = 0; i < TeamPos1.Count; i++)
    {
      TeamPos tp = TeamPos1[i];
      if (!tp.gameObject.activeSelf)
      {
        tp.gameObject.SetActive(true);
        GameObject go = Instantiate<GameObject>(goHoiSinh);
        go.transform.parent = tp.transform;
        go.transform.localPosition = Vector3.zero;
        Destroy(go, 3f);
      }

      tp.imgPoki.color = Color.white;
      tp.goPoki.transform.localScale = Vector3.one;
      PokiInfo dInfo = tp.info;
      int upLevel = DataManager.ChangePokiByExp(DataGamePlay.exp, DataGamePlay.pokiTeam[i]);
      tp.txtLevel.text = "Lv: " + upLevel;
      if (upLevel > dInfo.Level)
      {


        EffUpgradeLevel go = Instantiate<GameObject>(goUpLevel).GetComponent<EffUpgradeLevel>();
        go.transform.parent = tp.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetValue(upLevel);
      }
    }

    yield return new WaitForSeconds(2f);
    ManagerAds.ShowAdmobFull();
    panelComplete.gameObject.SetActive(true);
  }


  /// <summary>
  /// Waits until the complete panel sets isShowVP. Then it shakes the image (25 degrees, ping-pong,
  /// 8 loops), grows the egg effect over 1.2 seconds, swaps in the real sprite and replaces the egg
  /// effect with the second effect.
  /// </summary>
  IEnumerator ShowVP(Image imgVP, Sprite _sprite)
  {
    yield return new WaitUntil(() => Instance.panelComplete.isShowVP);
    GameObject eff1 = Instantiate<GameObject>(panelComplete.goEffEgg);
    eff1.transform.parent = imgVP.transform;
    eff1.transform.localPosition = Vector3.zero;
    eff1.SetActive(false);
    GameObject eff2 = Instantiate<GameObject>(panelComplete.goEffPoki);
    eff2.SetActive(false);
    eff2.transform.parent = imgVP.transform;
    eff2.transform.localPosition = Vector3.zero;
    LeanTween.rotate(imgVP.gameObject, new Vector3(0, 0, 25), 0.1f).setLoopPingPong().setLoopCount(8)
    .setOnComplete(() =>
    {
      eff1.SetActive(true);
      LeanTween.scale(eff1, Vector3.one, 1.2f).setOnComplete(() =>
      {
        imgVP.sprite = _sprite;
        eff1.SetActive(false);
        eff2.SetActive(true);
      });
    });
  }
}
