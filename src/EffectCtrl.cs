using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The component on every Prefabs/Particles effect. EffectManager places and flies it for a skill
/// and calls SetBasic and CheckStop when it hits; Init plays the normal attack by itself. After the
/// hit has shown, the attack or the skill is over for ListItemAction (isActionAtk cleared,
/// isActionSkill set), and the effect hides, or stays on its target while it still has turns.
/// </summary>
public class EffectCtrl : MonoBehaviour
{
	public Animator _animator;
	public Text txtValue;
	// Offset from a unit where the effect shows, and offset from the target where a flying effect
	// lands.
	public Vector3 posDelta, posDeltaEff;
	// pokiMove: the attacker hops onto its target and the effect plays there. Otherwise the effect
	// flies from the attacker, to the target when effMove is set, or stays at the attacker.
	public bool pokiMove, effMove;

	internal TeamPos target;
	internal TeamPos posStart;
	// Turns left on the target. CheckTurnSkill counts it down on the target's own turns, or on every
	// turn when isRound is set.
	internal int turn;
	internal bool isRound;

	// Seconds the hit and its value stay on show.
	float timeShow = 1f;
	// Set once the hit has shown on an effect that lasts: Update hides it when its turns run out.
	bool isWait;
	// The effect lasts while its target has Turn2 left, rather than while its own turn is left.
	bool isTargetTurn;

	void OnEnable()
	{
		// A pooled effect shown again starts a new hit.
		isWait = false;
	}

	void Update()
	{
		if (!isWait)
		{
			return;
		}
		if (isTargetTurn ? target.Turn2 > 0 : turn > 0)
		{
			return;
		}
		isWait = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The normal attack of prStart on prTarget for prDame, played like a one-target skill. Its end
	/// clears GamePlayAction.isActionAtk.
	/// </summary>
	internal void Init(TeamPos prStart, TeamPos prTarget, int prDame)
	{
		if (pokiMove)
		{
			transform.position = prTarget.transform.position + posDelta;
			LeanTween.move(prStart.goPoki, prTarget.dPos, 0.2f).setOnComplete(() =>
			{
				gameObject.SetActive(true);
				transform.parent = prTarget.goPoki.transform;
				Hit(prStart, prTarget, prDame);
				LeanTween.move(prStart.goPoki, prStart.transform.position, 0.2f).setDelay(0.3f);
			});
		}
		else
		{
			transform.position = prStart.transform.position + posDelta;
			gameObject.SetActive(true);
			transform.parent = prTarget.goPoki.transform;
			LeanTween.move(gameObject, effMove ? prTarget.transform.position + posDeltaEff : prStart.transform.position, 0.3f).setOnComplete(() =>
			{
				Hit(prStart, prTarget, prDame);
			});
		}
	}

	void Hit(TeamPos prStart, TeamPos prTarget, int prDame)
	{
		SetBasic(prStart, prTarget);
		txtValue.text = "-" + prDame + " HP";
		// Not a skill, so the target keeps its BonusDame.
		prTarget.SetHP(-prDame, false);
		CheckStop(false, false);
	}

	/// <summary>
	/// Called at the hit: records who cast it on whom and plays its sound.
	/// </summary>
	internal void SetBasic(TeamPos prStart, TeamPos prTarget)
	{
		posStart = prStart;
		target = prTarget;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Ends the hit after timeShow: the value text clears, a skill sets isActionSkill (an attack
	/// clears isActionAtk), and the effect hides unless it lasts. It lasts while turn is above 0, or,
	/// with prIsTargetTurn, while its target's Turn2 is (the buff icon, the caster's own stun).
	/// </summary>
	internal void CheckStop(bool isSkill, bool prIsTargetTurn)
	{
		isTargetTurn = prIsTargetTurn;
		// A tween to the text's own place only times the end. Tweens run on while the effect is
		// hidden, so the battle flag is set even if the target's death hides the effect first.
		LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition, timeShow).setOnComplete(() =>
		{
			txtValue.text = string.Empty;
			if (isSkill)
			{
				GamePlayAction.isActionSkill = true;
			}
			else
			{
				GamePlayAction.isActionAtk = false;
			}

			if (isTargetTurn ? target.Turn2 > 0 : turn > 0)
			{
				isWait = true;
			}
			else
			{
				gameObject.SetActive(false);
			}
		});
	}

	/// <summary>
	/// The damage over turns: prDame now, then again each time CheckTurnSkill counts turn down,
	/// while turn is left. The caller sets turn after this call.
	/// </summary>
	internal void MatMauTheoLuot(TeamPos prTarget, int prDame)
	{
		prTarget.SetHP(-prDame, true);
		StartCoroutine(RunMatMau(prTarget, prDame));
	}

	IEnumerator RunMatMau(TeamPos prTarget, int prDame)
	{
		yield return null;
		int lastTurn = turn;
		while (turn > 0)
		{
			yield return new WaitUntil(() => turn != lastTurn);
			lastTurn = turn;
			if (turn > 0)
			{
				txtValue.text = "-" + prDame;
				prTarget.SetHP(-prDame, true);
				LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition, timeShow).setOnComplete(() =>
				{
					txtValue.text = string.Empty;
				});
			}
		}
	}

	/// <summary>
	/// The info panel's preview (TutSkill): hides the effect after timeShow, with no battle state.
	/// It may be called before the effect is shown.
	/// </summary>
	internal void SetStopInfo()
	{
		LeanTween.moveLocal(txtValue.gameObject, txtValue.transform.localPosition, timeShow).setOnComplete(() =>
		{
			gameObject.SetActive(false);
		});
	}
}
