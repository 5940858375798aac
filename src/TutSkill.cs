/*
 * Plays the visuals and sounds for attacks and skills in a battle view. It moves a starting image
 * toward three target images with LeanTween tweens. Effect prefabs are loaded from Resources by
 * name and pooled in listEff, and AtkEff and SkillEff map attack ids and skill ids to prefab
 * names. Callers run InitPos first so posStart and posTarget hold the image positions, then
 * SetInitAtk for a plain attack or SetInitSkill for a skill. SetInitSkill puts the chosen effect
 * in effCurrent and uses SendMessage to call the method whose name matches the skill's TypeSkill
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TutSkill : MonoBehaviour
{
	internal static TutSkill Instance;
	/// <summary>
	/// AtkEff maps string keys "z1" to "z20" to prefab names, with several keys sharing one prefab.
	/// SkillEff maps int keys 1 to 26 to prefab names, where an empty string means the skill reuses
	/// its attack effect. Both are filled in Awake.
	/// </summary>
	Hashtable AtkEff, SkillEff;

	public Image imgPokiStart;
	public Image imgPos2;
	public Image imgPos3;

	/// <summary>
	/// Indexed 0 to 2 throughout, so at least three targets must be assigned.
	/// </summary>
	public Image[] imgPokiTarget;
	internal static PokiInfo pokiInfo;

	/// <summary>
	/// Pool of every effect instance created so far. GetEff and GetFreeEff match entries by
	/// GameObject name, which is set to the prefab name when an instance is created.
	/// </summary>
	public List<EffectCtrl> listEff;

	public Vector3 posStart;
	/// <summary>
	/// Snapshot of the three target positions taken by InitPos. Some methods read posTarget and
	/// others read the target transforms live, so the two differ if the images move after InitPos.
	/// </summary>
	public Vector3[] posTarget;


	/// <summary>
	/// Effect chosen by SetInitAtk or SetInitSkill for the skill method that runs next. Tween
	/// callbacks read this field when they fire, not when they are scheduled, so reassigning it
	/// changes which instance a pending callback uses.
	/// </summary>
	EffectCtrl effCurrent;

	private void Awake()
	{
		InitEff();
		InitSkill();

		listEff = new List<EffectCtrl>();
	}

	/// <summary>
	/// Must run before any attack or skill, because every path positions effects relative to
	/// posStart or posTarget.
	/// </summary>
	internal void InitPos()
	{
		posStart = imgPokiStart.transform.position;
		posTarget = new Vector3[] {
			imgPokiTarget[0].transform.position,
			imgPokiTarget[1].transform.position,
			imgPokiTarget[2].transform.position
		};
	}

	/// <summary>
	/// Hides every pooled effect without destroying it, so later lookups can reuse the instances.
	/// </summary>
	internal void SetDefault()
	{
		for (int i = 0; i < listEff.Count; i++)
		{
			listEff[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Precondition: idAtk must be a key in AtkEff. Otherwise the Hashtable indexer returns null
	/// and ToString throws.
	/// </summary>
	internal void SetInitAtk(string idAtk)
	{
		// Puts the attacker back at its recorded start in case an earlier tween left it elsewhere.
		imgPokiStart.transform.position = posStart;

		string prefabNameAtk = AtkEff[idAtk].ToString();

		effCurrent = GetEff(prefabNameAtk);

		Attack();
	}

	/// <summary>
	/// Example: SetInitSkill(1, "z3") finds an empty SkillEff[1], falls back to AtkEff["z3"], maps
	/// 1 to TypeSkill.DanhNhieuThang, and sends the message "DanhNhieuThang". An id with no
	/// SkillEff entry throws at ToString before GetTypeSkill runs.
	/// </summary>
	internal void SetInitSkill(int idSkill, string idAtk)
	{
		imgPokiStart.transform.position = posStart;

		string prefabNameSkill = SkillEff[idSkill].ToString();
		// The empty-string entries (ids 1 to 5 and 24 to 26) mark skills that show the attacker's
		// own attack effect.
		if (prefabNameSkill == string.Empty)
		{
			prefabNameSkill = AtkEff[idAtk].ToString();
		}
		TypeSkill typeSkill = GetTypeSkill(idSkill);
				
		effCurrent = GetEff(prefabNameSkill);
				
		print(typeSkill.ToString());
		// SendMessage calls a method with this name on this GameObject's components, so each
		// TypeSkill name used here needs a same-named method. DontRequireReceiver makes a missing
		// method a silent no-op.
		SendMessage(typeSkill.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Single-target hit on target 0. With pokiMove the attacker walks onto the target and the
	/// effect appears there; otherwise the effect starts at the attacker and is tweened across.
	/// </summary>
	internal void Attack()
	{
		// Hidden and reset first so a pooled instance from a previous use does not show at its old
		// position during the tween.
		effCurrent.gameObject.SetActive(false);
		effCurrent.transform.position = posStart + effCurrent.posDelta;
		effCurrent.txtValue.text = string.Empty;
		if (effCurrent.pokiMove)
		{
			print("tan cong no");

			Vector3 posMoveHit = posTarget[0];

			// The attacker reaches the target in 0.2 s. The callback then shows the effect at the
			// target and starts the return tween, which waits 0.3 s and takes 0.1 s, so the
			// attacker is home about 0.6 s after the call.
			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.2f).setOnComplete(()=>{
				print(imgPokiStart.transform.position + " /" + posTarget[0]);

				effCurrent.transform.position = posTarget[0] + effCurrent.posDelta;
				effCurrent.gameObject.SetActive(true);
				effCurrent.GetComponent<AudioSource>().Play();

				effCurrent.SetStopInfo();
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.1f).setDelay(0.3f);
			});
		}
		else
		{
			effCurrent.gameObject.SetActive(true);
			Vector3 posEffMove = imgPokiTarget[0].transform.position+effCurrent.posDeltaEff;

			// The nudge stops 0.2 units left of target 0. Ping-pong with a loop count of 2 takes
			// it there and back, so the attacker ends where it started.
			Vector3 posMoveHit = imgPokiTarget[0].transform.position - new Vector3(0.2f, 0);

			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.1f).setLoopPingPong().setLoopCount(2); // animation

			// When effMove is false the tween goes to posStart, close to where the effect already
			// sits, so the effect mostly stays at the attacker and the callback still fires after
			// 0.2 s.
			LeanTween.move(effCurrent.gameObject, effCurrent.effMove ? posEffMove : posStart, 0.2f).setOnComplete(()=>
				{
					// The particle system lives on the _animator object, and it is played only
					// when that object has one.
					if(effCurrent._animator.GetComponent<ParticleSystem>())
					{
						effCurrent._animator.GetComponent<ParticleSystem>().Play();
					}

					effCurrent.txtValue.text = string.Empty;
					effCurrent.GetComponent<AudioSource>().Play();

					effCurrent.SetStopInfo();
				});
		}
	}

	/// <summary>
	/// The two tables are lookup data only. Adding an attack or skill needs a prefab under
	/// Resources/Prefabs/Particles with the same name.
	/// </summary>
	void InitEff()
	{
		AtkEff = new Hashtable();
		AtkEff.Add("z1","c_bite_1");
		AtkEff.Add("z2","c_bite_2");
		AtkEff.Add("z3","c_cut_1");
		AtkEff.Add("z4","c_cut_2");
		AtkEff.Add("z5","c_f_launch");

		AtkEff.Add("z6","c_magma_2");
		AtkEff.Add("z7","c_n_launch");
		AtkEff.Add("z8","c_n_quake_2");
		AtkEff.Add("z9","c_pierce_3");
		AtkEff.Add("z10","c_w_launch");

		AtkEff.Add("z11","tarang_attack");
		AtkEff.Add("z12","c_n_bladeprojectile_1");
		AtkEff.Add("z13","c_n_snake_1");
		AtkEff.Add("z14","c_scratch_1");
		AtkEff.Add("z15","c_w_ball");

		AtkEff.Add("z16","h_f_explosion_3");
		AtkEff.Add("z17","k_reflect");
		AtkEff.Add("z18","k_reflect");
		AtkEff.Add("z19","k_reflect");
		AtkEff.Add("z20","k_reflect");
		InitSkill();
	}

	void InitSkill()
	{
		SkillEff = new Hashtable();
		SkillEff.Add(1,string.Empty);
		SkillEff.Add(2,string.Empty);
		SkillEff.Add(3,string.Empty);
		SkillEff.Add(4,string.Empty);
		SkillEff.Add(5,string.Empty);

		SkillEff.Add(6,"c_w_quake_2");
		SkillEff.Add(7,"c_w_quake_2");
		SkillEff.Add(8,"k_stun");
		SkillEff.Add(9,"k_stun");
		SkillEff.Add(10,"c_debuff_1");

		SkillEff.Add(11,"c_debuff_1");
		SkillEff.Add(12,"c_heal_1");
		SkillEff.Add(13,"c_buff_1");
		SkillEff.Add(14,"k_poison");
		SkillEff.Add(15,"k_poison");

		SkillEff.Add(16,"k_burn");
		SkillEff.Add(17,"k_burn");
		SkillEff.Add(18,"k_frost");
		SkillEff.Add(19,"k_frost");
		SkillEff.Add(20,"k_silence_1");

		SkillEff.Add(21,"c_revival");
		SkillEff.Add(22,"k_thorn_1");
		SkillEff.Add(23,"k_confusion");
		SkillEff.Add(24,string.Empty);
		SkillEff.Add(25,string.Empty);

		SkillEff.Add(26,string.Empty);
	}

	/// <summary>
	/// Maps skill ids 1 to 26 to a TypeSkill, and several ids share one type (3, 4 and 5 all map to
	/// DanhMotThang). Any other id falls through to DanhMotThang.
	/// </summary>
	internal TypeSkill GetTypeSkill(int prIdSkill)
	{
		switch (prIdSkill)
		{
			case 1:
				return TypeSkill.DanhNhieuThang;
			case 2:
				return TypeSkill.DanhNhieuThangTuChoang;
			case 3:
				return TypeSkill.DanhMotThang;
			case 4:
				return TypeSkill.DanhMotThang;
			case 5:
				return TypeSkill.DanhMotThang;

			case 6:
				return TypeSkill.MatLuotMotThang;
			case 7:
				return TypeSkill.MatLuotNhieuThang;
			case 8:
				return TypeSkill.MatLuotMotThang;
			case 9:
				return TypeSkill.MatLuotNhieuThang;
			case 10:
				return TypeSkill.GiamDameMotThang;

			case 11:
				return TypeSkill.GiamDameMotThang;
			case 12:
				return TypeSkill.HoiMauCaTeam;
			case 13:
				return TypeSkill.TangDameCaTeam;
			case 14:
				return TypeSkill.MatMauMotThangTheoLuot;
			case 15:
				return TypeSkill.MatMauNhieuThangTheoLuot;

			case 16:
				return TypeSkill.MatMauMotThangTheoLuot;
			case 17:
				return TypeSkill.MatMauNhieuThangTheoLuot;
			case 18:
				return TypeSkill.MatMauMotThangTheoLuot;
			case 19:
				return TypeSkill.MatMauNhieuThangTheoLuot;
			case 20:
				return TypeSkill.KhoaSkillNhieuThang;

			case 21:
				return TypeSkill.HoiSinh;
			case 22:
				return TypeSkill.PhanDonMotThang;
			case 23:
				return TypeSkill.DanhRandomMotThang;
			case 24:
				return TypeSkill.DanhNhieuThangHoiMau;
			case 25:
				return TypeSkill.DanhThangCuoiCung;

			case 26:
				return TypeSkill.DanhNhieuThangKhoaSkill;
	    }
		return TypeSkill.DanhMotThang;
	}

	/// <summary>
	/// Returns the first pooled instance with this name that is currently inactive, leaving running
	/// effects alone. Otherwise it creates one. A reused instance keeps its previous parent and
	/// position, so callers set the position themselves. A new instance is added inactive, so two
	/// calls with no activation between them return the same object; callers therefore activate an
	/// effect before asking for the next one.
	/// </summary>
	EffectCtrl GetFreeEff(string nameEff)
	{
		if (listEff.Count > 0)
		{
			for (int i = 0; i < listEff.Count; i++)
			{
				if (listEff[i].name == nameEff && !listEff[i].gameObject.activeSelf)
				{
					return listEff[i];
				}
			}
		}

		// The prefab must exist at Resources/Prefabs/Particles/<name> and carry an EffectCtrl
		// component.
		EffectCtrl newEff = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/"+nameEff)).GetComponent<EffectCtrl>();
		newEff.name = nameEff;
		newEff.gameObject.SetActive(false);
		newEff.txtValue.text = string.Empty;
		listEff.Add(newEff);

		newEff.transform.SetParent(transform);
		// A sorting order of 25 and a scale of 100 apply only to newly created instances on this
		// path.
		newEff._animator.GetComponent<SpriteRenderer>().sortingOrder = 25;
		newEff.transform.localScale = Vector3.one*100;
		newEff.transform.localPosition = Vector3.zero;

		return newEff;
	}

	/// <summary>
	/// Unlike GetFreeEff, this hides every pooled effect while scanning, so calling it clears
	/// anything still on screen. When several instances share the name, the last match in the list
	/// wins. The parent, sorting order, scale and local position are reset on both the found and
	/// the new instance.
	/// </summary>
	EffectCtrl GetEff(string nameEff)
	{
		EffectCtrl res = null;
		if (listEff.Count > 0)
		{
			for (int i = 0; i < listEff.Count; i++)
			{
				listEff[i].gameObject.SetActive(false);

				if (listEff[i].name == nameEff)
				{
					res = listEff[i];
				}
			}
		}

		if (res == null)
		{
			EffectCtrl newEff = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/"+nameEff)).GetComponent<EffectCtrl>();
			newEff.name = nameEff;
			newEff.gameObject.SetActive(false);
			newEff.txtValue.text = string.Empty;
			listEff.Add(newEff);
			res = newEff;
		}

		res.transform.SetParent(transform);
		res._animator.GetComponent<SpriteRenderer>().sortingOrder = 25;
		res.transform.localScale = Vector3.one*100;
		res.transform.localPosition = Vector3.zero;

		return res;
	}

	/// <summary>
	/// Hits all three targets. In the moving branch, three tweens on the attacker start together
	/// and are staggered by delays. It arrives at target 0 at 0.2 s, target 1 at 0.4 s and target 2
	/// at 0.5 s, then returns after a further 0.3 s delay plus 0.2 s, about 1.0 s in all.
	/// </summary>
	internal void DanhNhieuThang()
	{
		if (effCurrent.pokiMove)
		{
			effCurrent.transform.position = imgPokiTarget[0].transform.position + effCurrent.posDelta;
			effCurrent.txtValue.text = string.Empty;
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[0], 0.2f).setOnComplete(() =>
			{
				effCurrent.gameObject.SetActive(true);
				effCurrent.GetComponent<AudioSource>().Play();
				// Parenting to the target keeps the effect attached if the target image later
				// moves.
				effCurrent.transform.parent = imgPokiTarget[0].transform; // follow
			});
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[1], 0.1f).setDelay(0.3f).setOnComplete(()=>{
				
				// effCurrent is already active at this point, so GetFreeEff returns another
				// instance and the first hit keeps showing.
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.transform.position = imgPokiTarget[1].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true); // anim
				newEff.GetComponent<AudioSource>().Play();
				
			});
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[2], 0.1f).setDelay(0.4f).setOnComplete(()=>{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.transform.position = imgPokiTarget[2].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.2f).setDelay(0.3f);
			});
		}
		else
		{
			// Each projectile is activated before the next GetFreeEff call, so the three
			// iterations get three distinct instances. Each starts at the attacker and flies for
			// 0.3 s toward its own target.
			for (int i = 0; i < 3; i++)
			{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				// The effect is parented to its target before the world position is set, so
				// posStart still applies in world space.
				newEff.transform.parent = imgPokiTarget[i].transform;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				newEff.transform.position = posStart + newEff.posDelta;
				
				Vector3 posTargetMove = posTarget[i]+newEff.posDeltaEff;
				
				newEff.txtValue.text = string.Empty;
				
				LeanTween.move(newEff.gameObject, posTargetMove, 0.3f);
			}
		}
	}

	internal void DanhMotThang()
	{
		Attack();
	}

	/// <summary>
	/// Shows the SkillEff[12] effect on the attacker and on the two images imgPos2 and imgPos3.
	/// Each instance is activated before the next lookup, which is what makes the three instances
	/// distinct.
	/// </summary>
	internal void HoiMauCaTeam()
	{
		EffectCtrl newEff = GetFreeEff(SkillEff[12] as string);
		newEff.transform.parent = imgPokiStart.transform;
		newEff.gameObject.SetActive(true);
		newEff.GetComponent<AudioSource>().Play();
		newEff.SetStopInfo();
		newEff.transform.position = posStart + newEff.posDelta;
		
		newEff = GetFreeEff(SkillEff[12] as string);
		newEff.gameObject.SetActive(true);
		newEff.GetComponent<AudioSource>().Play();
		newEff.SetStopInfo();
		newEff.transform.position = imgPos2.transform.position + newEff.posDelta;
		
		newEff = GetFreeEff(SkillEff[12] as string);
		newEff.gameObject.SetActive(true);
		newEff.GetComponent<AudioSource>().Play();
		newEff.SetStopInfo();
		newEff.transform.position = imgPos3.transform.position + newEff.posDelta;
	}

	/// <summary>
	/// Chains a buff from the attacker to imgPos2 and then to imgPos3. At each stop the pair of
	/// effects shown there stays active, so the following GetFreeEff calls hand out fresh
	/// instances. The lambdas capture the variable effBonus and the field effCurrent, not their
	/// values, so the reassignments before each tween pick which instances the next callback
	/// places.
	/// </summary>
	internal void TangDameCaTeam()
	{
		string strEffBonus = "c_bufficon_attack";
		EffectCtrl effBonus = GetFreeEff(strEffBonus);
		effBonus.transform.parent = imgPokiStart.transform;
		effBonus.transform.position = posStart + effBonus.posDelta;
		effBonus.gameObject.SetActive(true);

		effCurrent.transform.parent = imgPokiStart.transform;
		effCurrent.transform.position = posStart + effCurrent.posDelta;
		effCurrent.gameObject.SetActive(true);

		effBonus = GetFreeEff(strEffBonus);
		effCurrent = GetFreeEff(effCurrent.name);

		// The fresh effCurrent is still inactive while it tweens for 0.3 s. It only becomes
		// visible when the callback repositions and activates it at imgPos2.
		LeanTween.move(effCurrent.gameObject, imgPos2.transform.position, 0.3f).setOnComplete(()=>{

			effBonus.transform.parent = imgPos2.transform;
			effBonus.transform.position = imgPos2.transform.position + effBonus.posDelta;
			effBonus.gameObject.SetActive(true);

			effCurrent.transform.parent = imgPos2.transform;
			effCurrent.transform.position = imgPos2.transform.position + effCurrent.posDelta;
			effCurrent.gameObject.SetActive(true);

			effBonus = GetFreeEff(strEffBonus);
			effCurrent = GetFreeEff(effCurrent.name);

			LeanTween.move(effCurrent.gameObject, imgPos3.transform.position, 0.3f).setOnComplete(()=>{

				effBonus.transform.parent = imgPos3.transform;
				effBonus.transform.position = imgPos3.transform.position + effBonus.posDelta;
				effBonus.gameObject.SetActive(true);
				// Only the last buff icon plays its sound.
				effBonus.GetComponent<AudioSource>().Play();

				effCurrent.transform.parent = imgPos3.transform;
				effCurrent.transform.position = imgPos3.transform.position + effCurrent.posDelta;
				effCurrent.gameObject.SetActive(true);
				
			});


		});

	}

	internal void TuTangDame()
	{
	}

	internal void GiamDameNhieuThang()
	{
		DanhNhieuThang();
	}

	internal void GiamDameMotThang()
	{
		DanhMotThang();
	}

	internal void KhoaSkillNhieuThang()
	{
		DanhNhieuThang();
	}

	internal void KhoaSkillMotThang()
	{
		DanhMotThang();
	}

	/// <summary>
	/// Multi-target attack followed by the SkillEff[8] effect on the attacker. GetEff is used for
	/// that effect, so the lookup also hides every pooled effect before the attack begins.
	/// </summary>
	internal void DanhNhieuThangTuChoang()
	{
		string strEffChoang = SkillEff[8] as string;
		EffectCtrl effChoang = GetEff(strEffChoang);

		if(effCurrent.pokiMove)
		{
			effCurrent.transform.position = imgPokiTarget[0].transform.position + effCurrent.posDelta;
			effCurrent.txtValue.text = string.Empty;

			LeanTween.move(imgPokiStart.gameObject, posTarget[0], 0.2f).setOnComplete(() =>
				{
					effCurrent.gameObject.SetActive(true);
					effCurrent.GetComponent<AudioSource>().Play();

					effCurrent.transform.parent = imgPokiTarget[0].transform; // follow
				});

			LeanTween.move(imgPokiStart.gameObject, posTarget[1], 0.1f).setDelay(0.3f).setOnComplete(()=>{

				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.transform.position = imgPokiTarget[1].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true); // anim
				newEff.GetComponent<AudioSource>().Play();
				
			});
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[2], 0.1f).setDelay(0.4f).setOnComplete(()=>{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.transform.position = imgPokiTarget[2].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				
				// The stun appears only after the attacker's return tween finishes, about 1.0 s
				// after the call.
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.2f).setDelay(0.3f).setOnComplete(()=>
				{
					effChoang.gameObject.SetActive(true);
					effChoang.transform.parent = imgPokiStart.transform;
					effChoang.transform.position = posStart + effChoang.posDelta;

					effChoang.txtValue.text = string.Empty;
					effChoang.GetComponent<AudioSource>().Play();
				});
			});
		}
		else
		{
			print("Choang");
			for (int i = 0; i < 3; i++)
			{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.transform.parent = imgPokiTarget[i].transform;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				newEff.transform.position = posStart + newEff.posDelta;
				
				Vector3 posTargetMove = posTarget[i]+newEff.posDeltaEff;
				
				newEff.txtValue.text = string.Empty;
				
				LeanTween.move(newEff.gameObject, posTargetMove, 0.3f);
			}

			// Tweening the effect to its own current position moves nothing. It only delays the
			// callback by 0.2 s, after which the effect is shown on the attacker.
			LeanTween.move(effChoang.gameObject, effChoang.transform.position, 0.2f).setOnComplete(()=>
				{
					effChoang.gameObject.SetActive(true);
					effChoang.GetComponent<AudioSource>().Play();
					effChoang.transform.parent = imgPokiStart.transform;
					effChoang.transform.position = posStart + effChoang.posDelta;
				});
		}
	}

	internal void MatLuotNhieuThang()
	{
		DanhNhieuThang();
	}

	internal void MatLuotMotThang()
	{
		Attack();
	}

	/// <summary>
	/// Random.Range(0, 2) on ints returns 0 or 1, so each of imgPos2 and imgPos3 is picked about
	/// half the time.
	/// </summary>
	internal void HoiSinh()
	{
		int rnd = Random.Range(0,2);
		Image imgRevived = (rnd==0)?imgPos2 : imgPos3;
		effCurrent.transform.parent = imgRevived.transform;
		effCurrent.gameObject.SetActive(true);
		effCurrent.GetComponent<AudioSource>().Play();
		effCurrent.transform.position = imgRevived.transform.position + effCurrent.posDelta;
		Vector3 posEffMove = imgRevived.transform.position+effCurrent.posDeltaEff;

		LeanTween.move(effCurrent.gameObject, posEffMove, 0.3f).setOnComplete(()=>{

			effCurrent.SetStopInfo();
		});
	}

	internal void MatMauNhieuThangTheoLuot()
	{
		DanhNhieuThang();
	}

	/// <summary>
	/// Same staging as Attack, except that the moving branch stops 0.2 units left of target 0 and
	/// does not call SetStopInfo.
	/// </summary>
	internal void MatMauMotThangTheoLuot()
	{
		effCurrent.gameObject.SetActive(false);
		effCurrent.transform.position = posStart + effCurrent.posDelta;
		effCurrent.txtValue.text = string.Empty;
		if (effCurrent.pokiMove)
		{

			Vector3 posMoveHit = posTarget[0] - new Vector3(0.2f, 0);

			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.2f).setOnComplete(()=>{

				effCurrent.transform.position = posTarget[0] + effCurrent.posDelta;
				effCurrent.gameObject.SetActive(true);
				effCurrent.GetComponent<AudioSource>().Play();
				effCurrent.txtValue.text = string.Empty;
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.1f).setDelay(0.3f);
			});
		}
		else
		{
			effCurrent.gameObject.SetActive(true);
			Vector3 posEffMove = imgPokiTarget[0].transform.position+effCurrent.posDeltaEff;

			Vector3 posMoveHit = imgPokiTarget[0].transform.position - new Vector3(0.2f, 0);

			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.1f).setLoopPingPong().setLoopCount(2); // animation

			LeanTween.move(effCurrent.gameObject, effCurrent.effMove ? posEffMove : posStart, 0.2f).setOnComplete(()=>
				{
					if(effCurrent._animator.GetComponent<ParticleSystem>())
					{
						effCurrent._animator.GetComponent<ParticleSystem>().Play();
					}

					effCurrent.txtValue.text = string.Empty;
					effCurrent.GetComponent<AudioSource>().Play();
					effCurrent.SetStopInfo();
				});
		}
	}

	/// <summary>
	/// Random.Range(0, 3) yields 0, 1 or 2, so one of the three targets is hit. The local rand is
	/// captured, so the callback uses the same index that was drawn.
	/// </summary>
	internal void DanhRandomMotThang()
	{
		effCurrent.gameObject.SetActive(false);
		effCurrent.transform.position = posStart + effCurrent.posDelta;
		effCurrent.txtValue.text = string.Empty;

		int rand = Random.Range(0,3);
		if (effCurrent.pokiMove)
		{

			Vector3 posMoveHit = posTarget[rand] - new Vector3(0.2f, 0);

			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.2f).setOnComplete(()=>{

				effCurrent.transform.position = posTarget[rand] + effCurrent.posDelta;
				effCurrent.gameObject.SetActive(true);
				effCurrent.GetComponent<AudioSource>().Play();
				effCurrent.txtValue.text = string.Empty;
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.1f).setDelay(0.3f);

				effCurrent.SetStopInfo();
			});
		}
		else
		{
			effCurrent.gameObject.SetActive(true);
			Vector3 posEffMove = imgPokiTarget[rand].transform.position+effCurrent.posDeltaEff;
			
			Vector3 posMoveHit = imgPokiTarget[rand].transform.position - new Vector3(0.2f, 0);
			
			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.1f).setLoopPingPong().setLoopCount(2); // animation
			
			LeanTween.move(effCurrent.gameObject, effCurrent.effMove ? posEffMove : posStart, 0.2f).setOnComplete(()=>
				{
					if(effCurrent._animator.GetComponent<ParticleSystem>())
					{
						effCurrent._animator.GetComponent<ParticleSystem>().Play();
					}
					
					effCurrent.txtValue.text = string.Empty;
					effCurrent.GetComponent<AudioSource>().Play();
					effCurrent.SetStopInfo();
				});
		}
	}

	internal void PhanDonMotThang()
	{
		DanhMotThang();
	}

	/// <summary>
	/// Hits all three targets and, per target, with a 50% chance (Random.Range(0, 2) == 1), shows
	/// the SkillEff[20] effect on it. effSkill stays inactive until it is used, then it is swapped
	/// for a fresh instance so the next target gets its own copy.
	/// </summary>
	internal void DanhNhieuThangKhoaSkill()
	{
		string strEffKhoaSkill = SkillEff[20] as string;
		EffectCtrl effSkill = GetFreeEff(strEffKhoaSkill);
		
		if(effCurrent.pokiMove)
		{
			// The three coin flips are drawn up front, before any tween runs, and the nested
			// callbacks only read them.
			bool isLock1 = Random.Range(0,2) == 1;
			bool isLock2 = Random.Range(0,2) == 1;
			bool isLock3 = Random.Range(0,2) == 1;

			effCurrent.transform.position = posTarget[0] + effCurrent.posDelta;
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[0], 0.2f).setOnComplete(() =>
				{
					effCurrent.gameObject.SetActive(true);
					effCurrent.GetComponent<AudioSource>().Play();
					
					effCurrent.transform.parent = imgPokiTarget[0].transform; // follow

					if(isLock1)
					{
						effSkill.transform.parent = imgPokiTarget[0].transform; // follow
						effSkill.transform.position = imgPokiTarget[0].transform.position + effSkill.posDelta;
						effSkill.gameObject.SetActive(true);
						effSkill.GetComponent<AudioSource>().Play();

						effSkill = GetFreeEff(strEffKhoaSkill);
					}

					// The current hit is already active, so this returns a new instance for target
					// 1. Because the field is reassigned, the nested callback places that new
					// instance.
					effCurrent = GetFreeEff(effCurrent.name);
					effCurrent.transform.position = posTarget[1] + effCurrent.posDelta;
					
					// Each hop waits 0.1 s and moves for 0.1 s after the previous one completes.
					// The arrivals are at 0.2 s, 0.4 s and 0.6 s, and the attacker heads home
					// after a further 0.3 s.
					LeanTween.move(imgPokiStart.gameObject, posTarget[1], 0.1f).setDelay(0.1f).setOnComplete(()=>{
						
						effCurrent.transform.parent = imgPokiTarget[1].transform; // follow
						effCurrent.gameObject.SetActive(true);
						effCurrent.GetComponent<AudioSource>().Play();
						
						if(isLock2)
						{
							effSkill.transform.parent = imgPokiTarget[1].transform; // follow
							effSkill.transform.position = posTarget[1] + effSkill.posDelta;
							effSkill.gameObject.SetActive(true);
							effSkill.GetComponent<AudioSource>().Play();
							
							effSkill = GetFreeEff(strEffKhoaSkill);
						}

						effCurrent = GetFreeEff(effCurrent.name);
						effCurrent.transform.position = posTarget[2] + effCurrent.posDelta;
						
						LeanTween.move(imgPokiStart.gameObject, posTarget[2], 0.1f).setDelay(0.1f).setOnComplete(()=>{
							
							effCurrent.transform.parent = imgPokiTarget[2].transform; // follow
							effCurrent.gameObject.SetActive(true);
							effCurrent.GetComponent<AudioSource>().Play();
							
							if(isLock3)
							{
								effSkill.transform.parent = imgPokiTarget[2].transform; // follow
								effSkill.transform.position = posTarget[2] + effSkill.posDelta;
								effSkill.gameObject.SetActive(true);
								effSkill.GetComponent<AudioSource>().Play();
								
								effSkill = GetFreeEff(strEffKhoaSkill);
							}
							
							LeanTween.move(imgPokiStart.gameObject, posStart, 0.2f).setDelay(0.3f);
						});
					});
				});
		}
		else
		{
			effCurrent.transform.parent = imgPokiStart.transform;
			effCurrent.transform.position = posStart + effCurrent.posDelta;
			effCurrent.gameObject.SetActive(true);
			effCurrent.GetComponent<AudioSource>().Play();
			effCurrent.SetStopInfo();
			LeanTween.move(effCurrent.gameObject, posTarget[0] + effCurrent.posDeltaEff, 0.3f);

			// effCurrent was activated above, so this lookup and the next return two other
			// instances, one projectile per target.
			EffectCtrl effTarget1 = GetFreeEff(effCurrent.name);
			effTarget1.transform.parent = imgPokiStart.transform;
			effTarget1.transform.position = posStart + effTarget1.posDelta;
			effTarget1.gameObject.SetActive(true);
			effTarget1.GetComponent<AudioSource>().Play();
			effTarget1.SetStopInfo();
			LeanTween.move(effTarget1.gameObject, posTarget[1]+effTarget1.posDeltaEff, 0.3f);

			EffectCtrl effTarget2 = GetFreeEff(effCurrent.name);
			effTarget2.transform.parent = imgPokiStart.transform;
			effTarget2.transform.position = posStart + effTarget2.posDelta;
			effTarget2.gameObject.SetActive(true);
			effTarget2.GetComponent<AudioSource>().Play();
			effTarget2.SetStopInfo();
			LeanTween.move(effTarget2.gameObject, posTarget[2]+effTarget2.posDeltaEff, 0.3f);

			// effSkill is tweened while inactive only to wait 0.3 s plus 0.3 s before the flips.
			// Unlike the moving branch, the three flips are drawn here, when the callback fires.
			LeanTween.move(effSkill.gameObject, posTarget[0], 0.3f).setDelay(0.3f).setOnComplete(()=>{

				if(Random.Range(0,2) == 1)
				{
					effSkill.transform.parent = imgPokiTarget[0].transform; // follow
					effSkill.transform.position = posTarget[0] + effSkill.posDelta;
					effSkill.gameObject.SetActive(true);
					effSkill.GetComponent<AudioSource>().Play();
					effSkill.SetStopInfo();
					
					effSkill = GetFreeEff(strEffKhoaSkill);
				}
				
				if(Random.Range(0,2) == 1)
				{
					effSkill.transform.parent = imgPokiTarget[1].transform; // follow
					effSkill.transform.position = posTarget[1] + effSkill.posDelta;
					effSkill.gameObject.SetActive(true);
					effSkill.GetComponent<AudioSource>().Play();
					effSkill.SetStopInfo();
					
					effSkill = GetFreeEff(strEffKhoaSkill);
				}

				if(Random.Range(0,2)== 1)
				{
					effSkill.transform.parent = imgPokiTarget[2].transform; // follow
					effSkill.transform.position = posTarget[2] + effSkill.posDelta;
					effSkill.gameObject.SetActive(true);
					effSkill.GetComponent<AudioSource>().Play();
					effSkill.SetStopInfo();
				}
			});
		}
	}

	/// <summary>
	/// Multi-target attack, then the SkillEff[12] effect on the attacker. As with the stun variant,
	/// GetEff hides all pooled effects when the heal effect is looked up.
	/// </summary>
	internal void DanhNhieuThangHoiMau()
	{
		string strEffHoiMau = SkillEff[12] as string;
		EffectCtrl effHoiMau = GetEff(strEffHoiMau);

		if(effCurrent.pokiMove)
		{
			effCurrent.transform.position = imgPokiTarget[0].transform.position + effCurrent.posDelta;
			effCurrent.txtValue.text = string.Empty;
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[0], 0.2f).setOnComplete(() =>
				{
					effCurrent.gameObject.SetActive(true);
					effCurrent.GetComponent<AudioSource>().Play();
					effCurrent.SetStopInfo();
					effCurrent.transform.parent = imgPokiTarget[0].transform; // follow
				});
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[1], 0.1f).setDelay(0.3f).setOnComplete(()=>{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.SetStopInfo();
				newEff.transform.position = imgPokiTarget[1].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				
			});
			
			LeanTween.move(imgPokiStart.gameObject, posTarget[2], 0.1f).setDelay(0.4f).setOnComplete(()=>{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.txtValue.text = string.Empty;
				newEff.SetStopInfo();
				newEff.transform.position = imgPokiTarget[2].transform.position + newEff.posDelta;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();

				LeanTween.move(imgPokiStart.gameObject, posStart, 0.2f).setDelay(0.3f).setOnComplete(()=>
				{
					effHoiMau.gameObject.SetActive(true);
					effHoiMau.GetComponent<AudioSource>().Play();
					effHoiMau.transform.parent = imgPokiStart.transform;
					effHoiMau.transform.position = posStart + effHoiMau.posDelta;

					effHoiMau.txtValue.text = string.Empty;
				});
			});
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				
				EffectCtrl newEff = GetFreeEff(effCurrent.name);
				newEff.transform.parent = imgPokiTarget[i].transform;
				newEff.gameObject.SetActive(true);
				newEff.GetComponent<AudioSource>().Play();
				newEff.SetStopInfo();
				newEff.transform.position = posStart + newEff.posDelta;
				
				Vector3 posTargetMove = posTarget[i]+newEff.posDeltaEff;
				
				newEff.txtValue.text = string.Empty;
				
				LeanTween.move(newEff.gameObject, posTargetMove, 0.3f);
			}

			// Moving to its own position is only a 0.2 s timer before the heal effect is shown on
			// the attacker.
			LeanTween.move(effHoiMau.gameObject, effHoiMau.transform.position, 0.2f).setOnComplete(()=>{
				effHoiMau.gameObject.SetActive(true);
				effHoiMau.GetComponent<AudioSource>().Play();
				effHoiMau.transform.parent = imgPokiStart.transform;
				effHoiMau.transform.position = posStart + effHoiMau.posDelta;
				effHoiMau.SetStopInfo();
			});
		}
	}

	/// <summary>
	/// Single-target attack aimed at index 2, the last of the three targets, with the same staging
	/// as DanhRandomMotThang.
	/// </summary>
	internal void DanhThangCuoiCung()
	{
		effCurrent.gameObject.SetActive(false);
		effCurrent.transform.position = posStart + effCurrent.posDelta;
		effCurrent.txtValue.text = string.Empty;
		if (effCurrent.pokiMove)
		{

			Vector3 posMoveHit = posTarget[2] - new Vector3(0.2f, 0);

			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.2f).setOnComplete(()=>{

				effCurrent.transform.position = posTarget[2] + effCurrent.posDelta;
				effCurrent.gameObject.SetActive(true);
				effCurrent.GetComponent<AudioSource>().Play();
				effCurrent.txtValue.text = string.Empty;
				LeanTween.move(imgPokiStart.gameObject, posStart, 0.1f).setDelay(0.3f);
				effCurrent.SetStopInfo();
			});
		}
		else
		{
			effCurrent.gameObject.SetActive(true);
			Vector3 posEffMove = imgPokiTarget[2].transform.position+effCurrent.posDeltaEff;
			
			Vector3 posMoveHit = imgPokiTarget[2].transform.position - new Vector3(0.2f, 0);
			
			LeanTween.move(imgPokiStart.gameObject, posMoveHit, 0.1f).setLoopPingPong().setLoopCount(2); // animation
			
			LeanTween.move(effCurrent.gameObject, effCurrent.effMove ? posEffMove : posStart, 0.2f).setOnComplete(()=>
				{
					if(effCurrent._animator.GetComponent<ParticleSystem>())
					{
						effCurrent._animator.GetComponent<ParticleSystem>().Play();
					}
					
					effCurrent.txtValue.text = string.Empty;
					effCurrent.GetComponent<AudioSource>().Play();
					effCurrent.SetStopInfo();
				});
		}
	}
}
