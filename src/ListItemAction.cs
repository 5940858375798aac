/*
 * Collects item counts by action type, shows them as slots and resolves them at turn end.
 * AddItemAction adds to a type's count, re-sorts the six entries by Stage and fills arrItemAction
 * slots from the left with the non-zero ones. ExeAction turns the slot counts into skill points,
 * an attack, hp and coins, then runs the skill step before the attack step, ending in
 * GamePlayManager.SetDefault.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ListItemAction : MonoBehaviour
{
    public Sprite[] spritesItem;
    public ItemAction[] arrItemAction;
    public bool isActionPlayer;
    int valueSkill;
    int valueAtk;
    /// <summary>
    /// Awake fills one entry per arrItemAction slot, so arrItemAction needs exactly six elements.
    /// </summary>
    ItemActionInfo[] ListAction = new ItemActionInfo[6];
    private void Awake()
    {
        for (int i = 0; i < arrItemAction.Length; i++)
        {
            arrItemAction[i].transform.localScale = Vector3.zero;
            ListAction[i] = new ItemActionInfo()
            {
                Type = i,
                Count = 0
            };
        }
        // After sorting, Stage puts type 5 first, then 4, then 0–2, then 3.
        ListAction[0].Stage = ListAction[1].Stage = ListAction[2].Stage = 2;
        ListAction[3].Stage = 3;
        ListAction[4].Stage = 1;
        ListAction[5].Stage = 0;
    }

    private void Update()
    {
        if (!isActionPlayer)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            GamePlayAction.isActionSkill = true;
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            EffectManager.Instance.Attack(10);
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            EffectManager.Instance.AttackSkill();
        }
    }

    internal void AddItemAction(int prType, int prValue)
    {
        for (int i = 0; i < ListAction.Length; i++)
        {
            if (ListAction[i].Type == prType)
            {
                ListAction[i].Count += prValue;
                break;
            }
        }
        // OrderBy is stable, so types 0–2, which share Stage 2, keep their relative order.
        ListAction = ListAction.OrderBy(x => x.Stage).ToArray();
        int index = 0;
        // Only non-zero counts take a slot, packed from 0: counts for types 3 and 5 alone put type
        // 5 in slot 0 and type 3 in slot 1.
        for (int i = 0; i < ListAction.Length; i++)
        {
            arrItemAction[index].transform.localScale = ListAction[i].Count > 0 ? Vector3.one : Vector3.zero;
            if (ListAction[i].Count > 0)
            {

                arrItemAction[index].isEnable = true;
                arrItemAction[index].GetComponent<ParticleSystem>().Play();
                arrItemAction[index].type = ListAction[i].Type;
                arrItemAction[index].txtValue.text = string.Empty;
                arrItemAction[index].count = ListAction[i].Count;
                arrItemAction[index].spriteRender.sprite = spritesItem[ListAction[i].Type];
                MoveText(arrItemAction[index]);
                index++;
            }
        }
    }
	
	void MoveText(ItemAction item) {
		// Each TextValue label of the slot's type flies to it in 0.5 s. On arrival the slot shows
		// "x" + count, and the label is cleared and set to type -1 so it matches nothing again.
		for (int i = 0; i < TextValue.listText.Count; i++)
        {
			TypeValue t = TextValue.listText[i];
			if(item.type == t.type)
            {
				LeanTween.move(t.txt.gameObject, item.transform.position, 0.5f).setOnComplete(()=>{
					item.txtValue.text = "x" + item.count;
					t.txt.text = string.Empty;
					t.type = t.value = -1;
				});
			}
		}
	}

    internal void ExeAction()
    {
        // Counts are zeroed up front, so from here the slot fields hold this turn's items.
        GamePlayAction.isActionSkill = GamePlayAction.isActionAtk = false;
        for (int i = 0; i < ListAction.Length; i++)
        {
            ListAction[i].Count = 0;
        }
        valueSkill = 0;
        valueAtk = 0;
        var typeSkill = GamePlayAction.posAction.info.Type;
        for (int i = 0; i < arrItemAction.Length; i++)
        {
            var item = arrItemAction[i];
            if (item.count > 0)
            {
                LeanTween.scale(item.gameObject, Vector3.zero, 0.3f);
            }
            switch (item.type)
            {
                case 0:
                    // Each item gives 10 points when type + 1 equals the acting info.Type, else 3:
                    // 4 items of type 1 against Type 2 give 40.
                    valueSkill += (item.type + 1 == typeSkill) ? (item.count * 10) : (item.count * 3);
                    break;
                case 1:
                    valueSkill += (item.type + 1 == typeSkill) ? (item.count * 10) : (item.count * 3);
                    break;
                case 2:
                    valueSkill += (item.type + 1 == typeSkill) ? (item.count * 10) : (item.count * 3);
                    break;
                case 3:
                    if (item.count > 0)
                    {
                        valueAtk = item.count;
                        GamePlayAction.isActionAtk = true;
                    }
                    break;
                case 5:
                    // The player gains 10 per item; otherwise half of that is taken, so 5 items
                    // give +50 or -25.
                    int valueCoin = 10 * item.count;
                    valueCoin = GamePlayManager.isPlayer ? valueCoin : -(valueCoin/2);
                    var goCoin = GamePlayAction.Instance.bonusCoin.gameObject;
                    goCoin.transform.position = item.spriteRender.transform.position;
                    goCoin.SetActive(true);
                    goCoin.GetComponent<AudioSource>().Play();
                    var _txtCoin = goCoin.transform.GetComponentInChildren<Text>();
                    _txtCoin.text = (GamePlayManager.isPlayer ? "+" : string.Empty) + valueCoin;
                    goCoin.GetComponent<ParticleSystem>().Stop();
                    // After a 0.3 s delay the label rises for 0.2 s, then the coin flies to the
                    // counter in 0.8 s, and ChangeCoin runs only on arrival.
                    LeanTween.moveLocal(_txtCoin.gameObject, new Vector3(0, 0.4f), 0.2f).setDelay(0.3f).setOnComplete(()=>{
                        goCoin.GetComponent<ParticleSystem>().Play();
                        _txtCoin.text = string.Empty;
                        LeanTween.move(goCoin, GamePlayAction.Instance.txtCoin.transform.position, 0.8f).setOnComplete(delegate
                        { 
                            goCoin.SetActive(false);
                            GamePlayAction.Instance.effAfterCoin.Play();
                            _txtCoin.transform.localPosition = Vector3.zero;
                            GamePlayAction.Instance.ChangeCoin(valueCoin);
                        });
                    });
                    break;
                case 4:
                    GamePlayAction.Instance.ChangeHp(item.count);
                    break;          
            }
            // Slots are cleared so the next AddItemAction starts from empty.
            item.type = -1;
            item.count = 0;
        }
        if (valueSkill > 0)
        {
            StartCoroutine(RunExe());
        }
        else
        {
            CheckAtk();
        }
    }
	
	/// <summary>
	/// The attack runs only if type-3 items were counted; both paths end in SetDefault.
	/// </summary>
	void CheckAtk() {
		if(GamePlayAction.isActionAtk) {
			StartCoroutine(RunExeAtk());
		}
		else {
			GamePlayManager.Instance.SetDefault();
		}
	}

    IEnumerator RunExeAtk()
    {
        EffectManager.Instance.Attack(valueAtk);
        // Waits for isActionAtk to be cleared elsewhere.
        yield return new WaitUntil(()=>!GamePlayAction.isActionAtk);
        GamePlayManager.Instance.SetDefault();
    }

    IEnumerator RunExe()
    {
        // Once the game is over or won nothing follows, not even SetDefault.
        if (GamePlayManager.stateGame == StateGame.GameOver || GamePlayManager.stateGame == StateGame.Win)
        {
            yield break;
        }
        GamePlayAction.Instance.StartCoroutine(GamePlayAction.Instance.ChangeNo(valueSkill));
        // Waits for isActionSkill, which Z also sets, before the attack step.
        yield return new WaitUntil(()=>GamePlayAction.isActionSkill);
        CheckAtk();
    }
}
