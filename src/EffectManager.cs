/*
 * Runs the visible and numeric side of battle actions. Each skill method takes the acting unit
 * from GamePlayAction and looks up an EffectCtrl by name in ListEff, cloning it when the one found
 * is still active. It then tweens either the caster's goPoki or the effect with LeanTween. In the
 * tween's completion callback it changes the targets' HP, Turn1, Turn2, BonusDame or KhoaSkill.
 * CheckTurnSkill counts those turn fields down once per stage and then hands control back to
 * GamePlayAction. The static Instance, EffectValue and SkillValue are only set in Awake, so they
 * must not be read before it runs.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class EffectManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so it refers to the last EffectManager that woke. HoiSinh's callback
	/// reads the pool through it.
	/// </summary>
	internal static EffectManager Instance;
	/// <summary>
	/// Maps the string keys "z1" to "z20" to effect names. A new table is built on every Awake, so
	/// earlier references keep the old table.
	/// </summary>
	internal static Hashtable EffectValue;
	/// <summary>
	/// Maps the integer keys 1 to 26 to effect names. In this file, key 8 gives
	/// DanhNhieuThangTuChoang its second effect, key 12 gives DanhNhieuThangHoiMau its second
	/// effect, and key 20 gives DanhNhieuThangKhoaSkill its second effect.
	/// </summary>
	internal static Hashtable SkillValue;
	
	/// <summary>
	/// Effect instances matched by GameObject name, which every creating path sets to the resource
	/// or skill name. This class only appends to the list. A clone is added whenever the entry
	/// found is still active, so one name can have several copies here.
	/// </summary>
	public System.Collections.Generic.List<EffectCtrl> ListEff = new System.Collections.Generic.List<EffectCtrl>();
	
	public GameObject background;

	/// <summary>
	/// Instance is set before the tables are built, and both happen once per component wake-up.
	/// </summary>
	void Awake(){
		Instance = this;

		InitEff();
		
	}

	/// <summary>
	/// Preloads one inactive instance of the named resource under this object, unless an entry with
	/// that name already exists. LoadEff and the skill methods later match on that same name, so
	/// eff.name must equal prSkill.
	/// </summary>
	internal void AddListEff(string prSkill){
		for (int i = 0; i < ListEff.Count; i++) {
			if (ListEff[i].name == prSkill) {
				return;
			}
		}
		// Instantiate throws when Resources.Load finds nothing at the path, so prSkill must name
		// something under Resources/Prefabs/Particles.
		GameObject eff = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/"+prSkill));
		eff.SetActive(false);
		// Idle effects live under the manager. The skill methods reparent them onto a unit's
		// goPoki when they play.
		eff.transform.parent = transform;
		eff.name = prSkill;
		ListEff.Add(eff.GetComponent<EffectCtrl>());
		
	}

	/// <summary>
	/// Returns an effect ready to play. Only the first entry with the name is checked. If it is
	/// active, a clone is made, appended to ListEff and returned; if it is inactive, that entry
	/// itself is returned. Callers therefore activate the result before asking again. Two calls
	/// with no activation in between return the same object, while with the first entry busy, each
	/// call returns a new clone.
	/// </summary>
	internal EffectCtrl LoadEff(string prSkill) {
		EffectCtrl eff = new EffectCtrl ();
		for (int i = 0; i < ListEff.Count; i++) {
			if (ListEff[i].name == prSkill) {
				if(ListEff[i].gameObject.activeSelf){
					eff = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					eff.gameObject.SetActive(false);
					eff.transform.parent = transform;
					eff.name = prSkill;
					ListEff.Add(eff);
				}else{
					eff = ListEff[i];
				}
				break;
			}
		}
		// Target and posStart are cleared so a reused effect carries nothing from its last play.
		// CheckTurnSkill skips effects with no target until SetBasic is called on them.
		eff.target = null;
		eff.posStart = null;
		return eff;
	}

	/// <summary>
	/// Plays the caster's atkNormal effect against GamePlayAction.posTarget and passes the computed
	/// damage to EffectCtrl.Init. prValue affects only the multiplier from getAtkByItem.
	/// </summary>
	internal void Attack(int prValue) {

		TeamPos posStart = GamePlayAction.posAction;

		EffectCtrl effStart = new EffectCtrl ();

		// The same first-match lookup as LoadEff, keyed by atkNormal: the entry is reused when
		// idle and cloned when busy.
		for (int i = 0; i < ListEff.Count; i++) {
			if (ListEff[i].name == posStart.atkNormal) {
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);

					effStart.transform.parent = transform;
					effStart.name = posStart.atkNormal;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		TeamPos posTarget = GamePlayAction.posTarget;
		// Copies the scale of the target's parent onto the effect's animator, so the animation
		// takes that side's scale.
		effStart._animator.transform.localScale = posTarget.transform.parent.localScale;
		// Damage is (Atk + BonusAtk) × (1 + BonusDame/100) × getAtkByItem(prValue) × the
		// DataManager type factor, truncated by the int cast. For example, Atk 100, BonusAtk 20,
		// BonusDame 50, prValue 5 and factor 1 give 120 × 1.5 × 2.0 = 360. BuffAtk and Dame play
		// no part here, and BonusDame is not reset.
		int dame = (int)((posStart.info.Atk + posStart.info.BonusAtk) * (1 + (posStart.BonusDame / 100f)) * getAtkByItem(prValue) * DataManager.getDType(posStart.info.Type, posTarget.info.Type));
		// Looks for the first inactive copy with effStart's name, which can be effStart itself.
		// The predicate uses Unity's bool conversion on the object. When every copy is active,
		// FirstOrDefault yields null and the block below clones one.
		EffectCtrl eff = ListEff.Where (x => x.name == effStart.name && !x.gameObject.activeSelf).FirstOrDefault (x => x);
		if (!eff) {
			eff = Instantiate(effStart.gameObject).GetComponent<EffectCtrl>();
			eff.gameObject.SetActive(false);
			eff.transform.parent = transform;
			eff.name = effStart.name;
			ListEff.Add(eff);
		}
		eff.Init (posStart, posTarget, dame);
	}

	/// <summary>
	/// A unit whose KhoaSkill is above zero does nothing here. Otherwise control passes to the
	/// unit's GetTypeSkill. KhoaSkillNhieuThang and DanhNhieuThangKhoaSkill raise KhoaSkill, and
	/// CheckTurnSkill lowers it on that unit's stage.
	/// </summary>
	internal void AttackSkill() {
		TeamPos posStart = GetPosStart ();

		if (posStart.KhoaSkill > 0) {
			return;
		}

		posStart.GetTypeSkill ();
	}

	/// <summary>
	/// Builds the string-keyed table, then calls InitSkill. Hashtable.Add throws on a repeated key,
	/// so every key in both tables must stay unique.
	/// </summary>
	private void InitEff(){
		EffectValue = new Hashtable();
		EffectValue.Add("z1","c_bite_1"); //banh 1
		EffectValue.Add("z2","c_bite_2"); //banh 2
		
		EffectValue.Add("z3","c_cut_1"); //chem thang 1
		EffectValue.Add("z4","c_cut_2"); //chem thang 2
		
		EffectValue.Add("z5","c_f_launch"); //bay hoa
		EffectValue.Add("z6","c_magma_2");  //thiêu đạn
		EffectValue.Add("z7","c_n_launch");  //bay gio
		EffectValue.Add("z8","c_n_quake_2"); //ruung do
		EffectValue.Add("z9","c_pierce_3");  //xuyen thung
		EffectValue.Add("z10","c_w_launch"); //bay nuoc
		EffectValue.Add("z11","tarang_attack"); //nem lua
		EffectValue.Add("z12","c_n_bladeprojectile_1");  //tung lua
		EffectValue.Add("z13","c_n_snake_1");  //sac tham
		EffectValue.Add("z14","c_scratch_1");  //cao
		EffectValue.Add("z15","c_w_ball");  //cau nuoc
		
		EffectValue.Add("z16","h_f_explosion_3");  //no 
		// Keys z17 to z20 all map to one effect name; only the keys differ.
		EffectValue.Add("z17","k_reflect"); //phan dam bo thuong
		EffectValue.Add("z18","k_reflect"); //phan dam bo ko dung
		EffectValue.Add("z19","k_reflect"); //phan dam long thuong
		EffectValue.Add("z20","k_reflect"); //phan dam long ko dung
		
		InitSkill ();
	}
	
	/// <summary>
	/// Several neighbouring keys share one effect name, such as 6 and 7 or 18 and 19. Keys 1 to 5
	/// and 24 to 26 hold string.Empty.
	/// </summary>
	private void InitSkill() {
		SkillValue = new Hashtable();
		SkillValue.Add(1,string.Empty);   //a
		SkillValue.Add(2,string.Empty);  
		SkillValue.Add(3,string.Empty);  
		SkillValue.Add(4,string.Empty);  
		SkillValue.Add(5,string.Empty);  
		SkillValue.Add(6, "c_w_quake_2"); //b
		SkillValue.Add(7, "c_w_quake_2");  
		SkillValue.Add(8, "k_stun"); //c
		SkillValue.Add(9, "k_stun");
		SkillValue.Add(10, "c_debuff_1"); //d
		SkillValue.Add(11, "c_debuff_1");
		SkillValue.Add(12, "c_heal_1"); //k
		SkillValue.Add(13, "c_buff_1"); //l
		SkillValue.Add(14, "k_poison"); //m
		SkillValue.Add(15, "k_poison");
		SkillValue.Add(16, "k_burn"); //n
		SkillValue.Add(17, "k_burn");
		SkillValue.Add(18, "k_frost"); //o
		SkillValue.Add(19, "k_frost");
		SkillValue.Add(20, "k_silence_1"); //p
		SkillValue.Add(21, "c_revival"); //q
		SkillValue.Add(22, "k_thorn_1"); //f
		SkillValue.Add(23, "k_confusion"); //h
		SkillValue.Add(24,string.Empty);   //i
		SkillValue.Add(25,string.Empty);   //j
		SkillValue.Add(26,string.Empty);   //r
    }

    /// <summary>
    /// Counts status turns down once per stage. For each active effect that has a target, the
    /// target's Turn1 drops by one, so a unit carrying two such effects loses two. Effects on the
    /// acting unit also lower its KhoaSkill, the effect's own turn and its Turn2. Effects on other
    /// units tick their own turn only when isRound is set.
    /// </summary>
    internal void CheckTurnSkill() {
		for (int i = 0; i < ListEff.Count; i++) {
            EffectCtrl item = ListEff[i];
			
			// Inactive effects, and effects whose target was cleared by LoadEff and not yet set,
			// are skipped.
			if(item.gameObject.activeSelf && item.target){
				// Turn1, which the damage-over-time skills raise, is lowered whether or not the
				// target is the unit acting this stage.
				if(item.target.Turn1 > 0){
					item.target.Turn1 --;
				}
				
				// Reference comparison with GamePlayAction.posAction, the unit whose stage this
				// is.
				if(item.target == GamePlayAction.posAction){
					if(item.target.KhoaSkill > 0){
						item.target.KhoaSkill --;
					}
					
					if(item.turn > 0){
						item.turn --;
					}
					// The first effect on the acting unit that still has Turn2 left ends the scan.
					// Later effects in ListEff are not visited this stage, and SetDefault runs
					// instead of NextStage.
					if(item.target.Turn2 > 0){
						item.target.Turn2 --;

                        // When the countdown reaches zero, any BonusDame change from
                        // TangDameCaTeam or GiamDameMotThang is dropped at once. For example,
                        // BonusDame 30 with Turn2 at 1 becomes 0 here, and later getAtk calls use
                        // a factor of 1.
                        if (item.target.Turn2 <= 0) {
                            item.target.BonusDame = 0;
                        }

						GamePlayManager.Instance.SetDefault ();
						return;
                        
                    }


				}else{
                    // The lock, buff, debuff and lost-turn skills set isRound false, so their
                    // effects count down only on the target's own stage. The damage-over-time
                    // skills set it true, so those effects also count down on every other unit's
                    // stage.
                    if (item.turn > 0 && item.isRound)
                    {
						item.turn --;
					}
				}
			}
		}
		
		// Reached only when no effect on the acting unit had Turn2 left.
		GamePlayAction.Instance.NextStage ();
	}

	/// <summary>
	/// Skill damage: buffAtk percent of atk, truncated, plus the flat dame, times (1 +
	/// bonusDame/100) and the type factor, truncated again. For example, buffAtk 150, atk 80, dame
	/// 30, bonusDame 20 and factor 1 give 120 + 30 = 150, then × 1.2 = 180. A bonusDame of -100, as
	/// GiamDameMotThang can leave, gives 0.
	/// </summary>
	private int getAtk(int buffAtk, int dame,   int atk, int bonusDame, int type1, int type2){
		return (int)(((int)(buffAtk*atk/100f) + dame) * (1 + (bonusDame/100.0f)) * DataManager.getDType(type1, type2));
	}

	/// <summary>
	/// Multiplier for Attack's prValue. Values up to 3 give 1.0, 4 gives 1.5, 5 gives 2.0 and 6
	/// gives 2.5. From 7 on it is value × 0.4, so 7 gives 2.8 and 10 gives 4.0. Zero and negative
	/// values fall in the first branch and give 1.0.
	/// </summary>
	private float getAtkByItem(int value){
		if (value <= 3) {
			return 1.0f;
		} else if (value == 4) {
			return 1.5f;
		} else if (value == 5) {
			return 2.0f;
		} else if (value == 6) {
			return 2.5f;
		} else {
			return value*0.4f;
		}
	}

	/// <summary>
	/// Integer percentage, rounded down: buffHp 30 with hp 500 gives 150. The product is formed in
	/// int before dividing, so it must stay within int range.
	/// </summary>
	private int getHp(int buffHp, int hp){
		return buffHp*hp/100;
	}




	
	/// <summary>
	/// Skill methods read this once at their start. Their tween callbacks keep that reference even
	/// if posAction moves on before the tween ends.
	/// </summary>
	private TeamPos GetPosStart(){
		return GamePlayAction.posAction;
	}

	/// <summary>
	/// Returns GamePlayAction's own list for the current side, not a copy, with fallen units kept.
	/// HoiSinh needs those fallen units to find someone to revive.
	/// </summary>
	private System.Collections.Generic.List<TeamPos> GetListPosTargetHoiSinh(){
		System.Collections.Generic.List<TeamPos> listPos;
		if (GamePlayManager.isPlayer) {
			listPos = GamePlayAction.Instance.TeamPos1;
		} else {
			listPos = GamePlayAction.Instance.TeamPos2;
		}
		return listPos;
	}

	/// <summary>
	/// Picks the opposing team, or the caster's own team when isMyTeam is set, according to
	/// GamePlayManager.isPlayer. It then drops inactive units from a copy, so GamePlayAction's own
	/// team list keeps its fallen for everything else that reads it.
	/// </summary>
	private System.Collections.Generic.List<TeamPos> GetListPosTarget(bool isMyTeam = false){
		System.Collections.Generic.List<TeamPos> listPos;

		if(GamePlayManager.isPlayer){
			if(!isMyTeam){
				listPos = GamePlayAction.Instance.TeamPos2;
			}else{
				listPos = GamePlayAction.Instance.TeamPos1;
			}

		}else{
			if(!isMyTeam){
				listPos = GamePlayAction.Instance.TeamPos1;
			}else{
				listPos = GamePlayAction.Instance.TeamPos2;
			}

		}
		
		listPos = new System.Collections.Generic.List<TeamPos> (listPos);
		for (int i = listPos.Count - 1; i >= 0; i--) {
			if(!listPos[i].gameObject.activeSelf)listPos.Remove(listPos[i]);
		}
		return listPos;
	}
	
	
	/// <summary>
	/// Single-target skills strike GamePlayAction.posTarget. With isMyTeam set, the caster itself
	/// is returned instead.
	/// </summary>
	private TeamPos GetPosTarget(bool isMyTeam = false){
		if(!isMyTeam)return GamePlayAction.posTarget;
		return GamePlayAction.posAction;
	}

	
	#region danh
	/// <summary>
	/// Hits every living opponent with the caster's skill effect and getAtk damage. When pokiMove
	/// is set, the caster's goPoki dashes from target to target, for one to three targets.
	/// Otherwise a separate copy of the effect flies from the caster to each target at the same
	/// time.
	/// </summary>
	internal void DanhNhieuThang(){
		EffectCtrl effStart = new EffectCtrl ();

		TeamPos posStart = GetPosStart ();
        
        System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget (); 

		// Zeroed now, before any tween ends. The getAtk calls inside the callbacks therefore read
		// BonusDame as 0 unless something sets it in between.
		posStart.BonusDame = 0;

		// Finds the skill's first entry in ListEff by name and clones it if busy; every skill
		// method repeats this loop. Here effStart supplies only its name and pokiMove, because the
		// copies that play come from LoadEff.
		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		
		if (effStart.pokiMove) {
			// Only one, two or three targets are handled. Any other count, including none, plays
			// nothing but still reaches the fillAmount reset at the end.
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				// Positioned at the target before the dash starts, but shown only once goPoki
				// arrives.
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				// goPoki moves to the target's dPos over 0.2 s. Damage is applied only in the
				// completion callback, after which goPoki returns to the caster's own position
				// following a 0.3 s delay.
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					// Parenting to the target's goPoki makes the effect follow that sprite.
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic (posStart, listPos [0]);
					int dame1 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff1.txtValue.text = "-" + dame1 + " HP";
					listPos[0].SetHP (-dame1, true);
					eff1.CheckStop (true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				// Replaced inside the first callback. The second callback captures the variable
				// rather than this value, so it uses the effect loaded there.
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					eff2.SetBasic(posStart, listPos [0]);
					int dame2 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff2.txtValue.text = "-" + dame2 + " HP";
					listPos[0].SetHP (-dame2, true);
					eff2.CheckStop (true, false);

					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				// The 0.3 s delay counts from this call, so this leg ends at 0.4 s. The first leg
				// ends at 0.2 s, so eff3 has been loaded before this callback runs.
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					eff3.SetBasic(posStart, listPos [1]);
					int dame3 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff3.txtValue.text = "-" + dame3 + " HP";
					listPos[1].SetHP (-dame3, true);
					eff3.CheckStop (true, false);
					// Only the callback of the last leg sends goPoki back home.
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					eff4.SetBasic(posStart, listPos [0]);
					int dame4 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff4.txtValue.text = "-" + dame4 + " HP";
					listPos[0].SetHP (-dame4, true);
					eff4.CheckStop (true, false);

					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
					int dame5 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff5.txtValue.text = "-" + dame5 + " HP";
					listPos[1].SetHP (-dame5, true);
					eff5.CheckStop (true, false);

					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				// The third leg ends at 0.5 s. All leg timings are measured from the call, not
				// chained to one another.
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
					int dame6 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [2].info.Type);
					eff6.txtValue.text = "-" + dame6 + " HP";
					listPos[2].SetHP (-dame6, true);
					eff6.CheckStop (true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});

				break;
			default:
				break;
			}
		} else {
			// Each target gets its own copy. The copy is activated before the next LoadEff, so the
			// next call clones rather than returning the same object.
			for (int i = 0; i < listPos.Count; i++) {
                EffectCtrl eff = LoadEff(effStart.name);
                TeamPos posTarget = listPos[i];

                eff.transform.parent = posTarget.goPoki.transform;
                eff.gameObject.SetActive(true);

                // Set after reparenting, as a world position, so the start point is the caster's
                // position plus posDelta whatever the new parent is.
                eff.transform.position = posStart.transform.position + eff.posDelta;
                Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
                // Damage for this target lands when its 0.3 s flight ends.
                LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {

                    eff.SetBasic(posStart, posTarget);

                    int dame = getAtk(posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type);
                    eff.txtValue.text = "-" + dame + " HP";
                    posTarget.SetHP(-dame, true);
                    eff.CheckStop(true, false);
                });
            }

            
		}
		// Reset immediately, not when the animations finish.
		posStart.progressSkill.fillAmount = 0;
	}

	/// <summary>
	/// Single-target version against GamePlayAction.posTarget. The effect found by the lookup loop
	/// plays itself instead of a LoadEff copy.
	/// </summary>
	internal void DanhMotThang(){
		TeamPos posStart = GetPosStart ();
		TeamPos posTarget = GetPosTarget ();

		EffectCtrl effStart = new EffectCtrl ();

		// As in DanhNhieuThang, this reset happens before the callback computes the damage.
		posStart.BonusDame = 0;

		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		if(effStart.pokiMove){

			// Waits at the target until the 0.2 s dash ends, then is shown and reparented.
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
			LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete (() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;
				int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type);
				
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + dame + " HP";
				posTarget.SetHP (-dame, true);

				effStart.CheckStop(true, false);

				// goPoki heads home after the hit, following a 0.3 s pause.
				LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);

			});
		}else{
			effStart.transform.position = posStart.transform.position + effStart.posDelta;
            
			Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
			effStart.gameObject.SetActive(true);
			effStart.transform.parent = posTarget.goPoki.transform;
			// With effMove set, the effect flies to the target's landing point. Otherwise it moves
			// to the caster's own position from posDelta away, and the damage still goes to
			// posTarget when that tween ends.
			LeanTween.move(effStart.gameObject, effStart.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete (() => {
				effStart.SetBasic(posStart, posTarget);
				int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type);
				effStart.txtValue.text = "-" + dame + " HP";
				posTarget.SetHP (-dame, true);
				effStart.CheckStop(true, false);

			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	#endregion
	#region tăng hp
	internal void TuHoiMau() {
		
	}

	/// <summary>
	/// Heals every living member of the caster's own side by the same amount, getHp(BuffHp, Hp +
	/// BonusHP) taken from the caster's stats. For example, BuffHp 20 with Hp 450 and BonusHP 50
	/// gives 100 to each ally.
	/// </summary>
	internal void HoiMauCaTeam() {
        
        EffectCtrl effStart = new EffectCtrl ();
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listteamPos =  GetListPosTarget (true);
		int value = getHp (posStart.info.BuffHp, (posStart.info.Hp + posStart.info.BonusHP));
		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		for (int i = 0; i < listteamPos.Count; i++) {
			EffectCtrl eff = LoadEff(effStart.name);
			TeamPos posTarget = listteamPos[i];
            if(!posTarget.gameObject.activeSelf)continue;

			eff.transform.parent = posTarget.goPoki.transform;
			eff.gameObject.SetActive (true);
			eff.transform.position = posStart.transform.position + eff.posDelta;
			Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
			// The text is set before the flight, while HP changes only when the flight lands.
			eff.txtValue.text = "+" + value + " HP";
			LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
				eff.SetBasic(posStart, posTarget);
				posTarget.SetHP(value, true);

				eff.CheckStop(true, false);
			});
		}

		posStart.progressSkill.fillAmount = 0;
	}
	#endregion
	#region tang dmg
	/// <summary>
	/// Buffs every living member of the caster's own side. BonusDame rises by the caster's Dame and
	/// Turn2 by the caster's Turn. CheckTurnSkill zeroes BonusDame once an ally's Turn2 runs out.
	/// </summary>
	internal void TangDameCaTeam() {
		EffectCtrl effStart = new EffectCtrl ();
		EffectCtrl effTangDame = new EffectCtrl ();

		string strEffect = "c_bufficon_attack";

		TeamPos posStart = GetPosStart ();

        System.Collections.Generic.List<TeamPos> listteamPos =  GetListPosTarget (true);
		
		int value = posStart.info.Dame;
		

		// This loop also watches for strEffect, but it stops at the skill's entry. strEffect is
		// therefore matched only when it comes earlier in ListEff.
		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == strEffect){
				if(ListEff[i].gameObject.activeSelf){
					effTangDame = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effTangDame.gameObject.SetActive(false);
					effTangDame.transform.parent = transform;
					effTangDame.name = strEffect;
					ListEff.Add(effTangDame);
				}else{
					effTangDame = ListEff[i];
				}
			}
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		// Covers the case where strEffect was not matched, loading it from Resources and adding it
		// to ListEff so that the LoadEff calls below can find it.
		if (effTangDame == null) {
			effTangDame = Instantiate (Resources.Load<GameObject> ("Prefabs/Particles/" + strEffect)).GetComponent<EffectCtrl>();
			effTangDame.name = strEffect;
			effTangDame.gameObject.SetActive(false);
			effTangDame.transform.parent = transform;
			ListEff.Add(effTangDame);
		}
		for (int i = 0; i < listteamPos.Count; i++) {
			EffectCtrl eff = LoadEff(effStart.name);
            // Each ally gets two effects: the buff icon effIcon and the skill effect eff.
            EffectCtrl effIcon = LoadEff(strEffect);
            TeamPos posTarget = listteamPos[i];
			effIcon.transform.parent = posTarget.goPoki.transform;
			effIcon.gameObject.SetActive (true);
			effIcon.SetBasic(posStart, posTarget);
			effIcon.txtValue.text = string.Empty;
			eff.transform.parent = posTarget.goPoki.transform;
			eff.gameObject.SetActive (true);

			// Both effects are placed at the ally; only eff then flies to the landing point.
			effIcon.transform.position = posTarget.transform.position + effIcon.posDelta;
            eff.transform.position = posTarget.transform.position + eff.posDelta;

            Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
			eff.txtValue.text = "+" + value + " DAME";
			LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
				// The buff icon's stop is triggered when the skill effect lands, not when the icon
				// was shown.
				effIcon.CheckStop(true, true);

				eff.SetBasic(posStart, posTarget);
				// Additive, so two casts stack: Dame 20 cast twice gives +40 BonusDame, and Turn2
				// grows by Turn each time.
				posTarget.BonusDame += value;
				posTarget.Turn2 += posStart.info.Turn;
				// With isRound false, the effect's turn ticks only on the buffed unit's own stage.
				eff.isRound = false;
				eff.CheckStop(true, false);
			});
		}

		posStart.progressSkill.fillAmount = 0;
	}

	internal void TuTangDame() {
    }
	#endregion
	#region giam dmg
	internal void GiamDameNhieuThang() {

		
	}
	
	/// <summary>
	/// Lowers posTarget's BonusDame by the caster's Dame and adds the caster's Turn to its Turn2. When
	/// CheckTurnSkill brings that count to 0, BonusDame is cleared.
	/// </summary>
	internal void GiamDameMotThang() {
		EffectCtrl effStart = new EffectCtrl ();
		
		TeamPos posStart = GetPosStart ();

		TeamPos posTarget = GetPosTarget ();
		
		
		int value = posStart.info.Dame;
		int valueTurn = posStart.info.Turn;
		// The caster's own BonusDame is cleared, while value and valueTurn come from info and do
		// not depend on it.
		posStart.BonusDame = 0;

		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if(effStart.pokiMove){
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
            LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete(() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;

				effStart.SetBasic(posStart, posTarget);
                effStart.txtValue.text = "-" + value + " %DAME";
				// Turn2 is the countdown at whose end CheckTurnSkill clears posTarget's BonusDame,
				// so this reduction is undone together with any buff.
				posTarget.Turn2 += valueTurn;
				posTarget.BonusDame -= value;
				// The effect keeps its own count, which CheckTurnSkill lowers on posTarget's
				// stages.
				effStart.turn = valueTurn;
				
				effStart.isRound = false;
				effStart.CheckStop(true, false);

				LeanTween.move(posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);
				
			});
		}else{
			effStart.transform.position = posStart.transform.position + effStart.posDelta;

			Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
			effStart.gameObject.SetActive(true);
			effStart.transform.parent = posTarget.goPoki.transform;
			LeanTween.move(effStart.gameObject, effStart.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete (() => {
				effStart.SetBasic(posStart, posTarget);
				posTarget.Turn2 += valueTurn;
				posTarget.BonusDame -= value;
				effStart.turn = valueTurn;
				effStart.isRound = false;
				effStart.txtValue.text = "-" + value + " %DAME";
				effStart.CheckStop(true, false);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	#endregion
	#region khóa skill
	/// <summary>
	/// Locks the skills of every living opponent for the caster's Turn. AttackSkill does nothing
	/// for a unit while its KhoaSkill is above zero, and CheckTurnSkill lowers KhoaSkill on that
	/// unit's stage.
	/// </summary>
	internal void KhoaSkillNhieuThang() {
		EffectCtrl effStart = new EffectCtrl ();
		
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();

		// The lock length and the text both come from the caster's Turn.
		int value = posStart.info.Turn;
		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic (posStart, listPos [0]);
					// Assignment rather than addition, so a longer lock already on the target is
					// replaced by value; Turn2 on the next line is added to instead.
					listPos[0].KhoaSkill = value;
					listPos[0].Turn2 += value;
					eff1.isRound = false;
					eff1.turn = value;
					eff1.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff1.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					eff2.SetBasic(posStart, listPos [0]);
					listPos[0].KhoaSkill = value;
					listPos[0].Turn2 += value;
					eff2.turn = value;
					eff2.isRound = false;
					eff2.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff2.CheckStop(true, false);

					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				// Same timing as DanhNhieuThang: this leg ends at 0.4 s, after the first callback
				// has loaded eff3.
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					eff3.SetBasic(posStart, listPos [1]);
					listPos[1].KhoaSkill = value;
					listPos[1].Turn2 += value;
					eff3.turn = value;
					eff3.isRound = false;
					eff3.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff3.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					eff4.SetBasic(posStart, listPos [0]);
					listPos[0].KhoaSkill = value;
					listPos[0].Turn2 += value;
					eff4.isRound = false;
					eff4.turn = value;
					eff4.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff4.CheckStop(true, false);

					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
					listPos[1].KhoaSkill = value;
					listPos[1].Turn2 += value;
					eff5.turn = value;
					eff5.isRound = false;
					eff5.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff5.CheckStop(true, false);
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
					listPos[2].KhoaSkill = value;
					listPos[2].Turn2 += value;
					eff6.turn = value;
					eff6.isRound = false;
					eff6.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff6.CheckStop(true, false);

					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});

				break;
			default:
				break;
			}
		} else {
			// No dash in this branch: each target gets a flying copy, and the lock applies when
			// that copy lands.
			for (int i = 0; i < listPos.Count; i++) {
				if(!listPos[i].gameObject.activeSelf)continue;
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					eff.SetBasic(posStart, posTarget);
					posTarget.KhoaSkill = value;
					posTarget.Turn2 += value;
					eff.turn = value;
					eff.isRound = false;
					eff.txtValue.text = "LOCK SKILL "+value+" TURN";
					eff.CheckStop(true, false);
				});
			}
		}
		
		posStart.progressSkill.fillAmount = 0;
	}
	
	internal void KhoaSkillMotThang() {
	}
	#endregion
	#region danh tu choáng
	/// <summary>
	/// Damages every living opponent as DanhNhieuThang does, then applies SkillValue[8]'s effect to
	/// the caster itself. That effect is parented to the caster, and the caster's Turn2 grows by
	/// its own Turn.
	/// </summary>
	internal void DanhNhieuThangTuChoang() {
		
		EffectCtrl effStart = new EffectCtrl ();
		EffectCtrl effChoang = new EffectCtrl ();

		// Key 8 of SkillValue names this effect. Both the lookup in ListEff and the Resources path
		// below use it.
		string strEffChoang = SkillValue [8] as string;
		
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();
		// The caster's own Turn is both the amount and the effect's count.
		int valueChoang = posStart.info.Turn;
		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			
			// As in TangDameCaTeam, strEffChoang is found only when it sits before the skill's
			// entry; the block below loads it otherwise.
			if(ListEff[i].name == strEffChoang){
				if(ListEff[i].gameObject.activeSelf){
					effChoang = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effChoang.gameObject.SetActive(false);
					effChoang.transform.parent = transform;
					effChoang.name = strEffChoang;
					ListEff.Add(effChoang);
				}else{
					effChoang = ListEff[i];
				}
			}
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if (effChoang == null) {
			effChoang = Instantiate (Resources.Load<GameObject> ("Prefabs/Particles/" + strEffChoang)).GetComponent<EffectCtrl>();
			effChoang.name = strEffChoang;
			effChoang.gameObject.SetActive(false);
			effChoang.transform.parent = transform;
			ListEff.Add(effChoang);
		}
		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					int dame1 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic(posStart, listPos [0]);
					eff1.txtValue.text = "-" + dame1 + " HP";
					listPos[0].SetHP (-dame1, true);
					eff1.CheckStop(true, false);
					// The caster's part is chained to the return tween's completion, so it begins
					// only once goPoki is home.
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effChoang.gameObject.SetActive (true);
						effChoang.transform.parent = posStart.goPoki.transform;
						effChoang.transform.position = posStart.transform.position + effChoang.posDelta;
						// The caster is both source and target here, so CheckTurnSkill counts this
						// effect down on the caster's own stages.
						effChoang.SetBasic(posStart, posStart);
						effChoang.txtValue.text = "-"+valueChoang+" TURN";
						posStart.Turn2 += valueChoang;
						effChoang.isRound = false;
						effChoang.turn = valueChoang;
						effChoang.CheckStop(true, true);
					});
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					int dame2 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff2.SetBasic(posStart, listPos [0]);
					eff2.txtValue.text = "-" + dame2 + " HP";
					listPos[0].SetHP (-dame2, true);
					eff2.CheckStop(true, false);
					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					int dame3 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff3.SetBasic(posStart, listPos [1]);
					eff3.txtValue.text = "-" + dame3 + " HP";
					listPos[1].SetHP (-dame3, true);
					eff3.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effChoang.gameObject.SetActive (true);
						effChoang.transform.parent = posStart.goPoki.transform;
						effChoang.transform.position = posStart.transform.position + effChoang.posDelta;
						effChoang.SetBasic(posStart, posStart);
						effChoang.txtValue.text = "-"+valueChoang+" TURN";
						effChoang.turn = valueChoang;
						effChoang.isRound = false;
						posStart.Turn2 += valueChoang;
						effChoang.CheckStop(true, true);
					});
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					int dame4 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff4.SetBasic(posStart, listPos [0]);
					eff4.txtValue.text = "-" + dame4 + " HP";
					listPos[0].SetHP (-dame4, true);
					eff4.CheckStop(true, false);

					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					int dame5 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff5.SetBasic(posStart, listPos [1]);
					eff5.txtValue.text = "-" + dame5 + " HP";
					listPos[1].SetHP (-dame5, true);
					eff5.CheckStop(true, false);
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					int dame6 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [2].info.Type);
					eff6.SetBasic(posStart, listPos [2]);
					eff6.txtValue.text = "-" + dame6 + " HP";
					listPos[2].SetHP (-dame6, true);
					eff6.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effChoang.gameObject.SetActive (true);
						effChoang.transform.parent = posStart.goPoki.transform;
						effChoang.transform.position = posStart.transform.position + effChoang.posDelta;
						effChoang.SetBasic(posStart, posStart);
						effChoang.txtValue.text = "-"+valueChoang+" TURN";
						effChoang.turn = valueChoang;
						effChoang.isRound = false;
						posStart.Turn2 += valueChoang;
						effChoang.CheckStop(true, true);
					});
				});
				break;
			default:
				break;
			}
		} else {
			for (int i = 0; i < listPos.Count; i++) {
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type);
					eff.SetBasic(posStart, posTarget);
					eff.txtValue.text = "-" + dame + " HP";
					posTarget.SetHP (-dame, true);
					eff.CheckStop(true, false);
				});
			}
			// A tween from the effect's current position to that same position acts as a 0.2 s
			// wait before the caster's part, since this branch has no dash to chain on.
			LeanTween.move(effChoang.gameObject, effChoang.transform.position, 0.2f).setOnComplete(() => {
				effChoang.gameObject.SetActive (true);
				effChoang.transform.parent = posStart.goPoki.transform;
				effChoang.transform.position = posStart.transform.position + effChoang.posDelta;
				effChoang.SetBasic(posStart, posStart);
				effChoang.txtValue.text = "-"+valueChoang+" TURN";
				posStart.Turn2 += valueChoang;
				effChoang.turn = valueChoang;
				effChoang.isRound = false;
				effChoang.CheckStop(true, true);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	
	internal void DanhMotThangTuChoang() {
	}
	#endregion

	#region mat luot
	/// <summary>
	/// Adds the caster's Turn to Turn2 of every living opponent, with no damage. While a unit's
	/// Turn2 is above zero, CheckTurnSkill on that unit's stage lowers it and calls SetDefault
	/// instead of NextStage.
	/// </summary>
	internal void MatLuotNhieuThang() {
		EffectCtrl effStart = new EffectCtrl ();
		
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();
		int value = posStart.info.Turn;
		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic(posStart, listPos [0]);
					eff1.txtValue.text = "-"+value+ " TURN";
					// Added to, so repeated casts stack: Turn 2 twice gives Turn2 of 4.
					listPos[0].Turn2 += value;
					eff1.isRound = false;
					eff1.turn = value;
					eff1.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					eff2.SetBasic(posStart, listPos [0]);
					eff2.txtValue.text = "-"+value+ " TURN";
					listPos[0].Turn2 += value;
					eff2.turn = value;
					eff2.isRound = false;
					eff2.CheckStop(true, false);
					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					eff3.SetBasic(posStart, listPos [1]);
					eff3.txtValue.text = "-"+value+ " TURN";
					listPos[1].Turn2 += value;
					eff3.isRound = false;
					eff3.turn = value;
					eff3.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					eff4.SetBasic(posStart, listPos [0]);
					eff4.txtValue.text = "-"+value+ " TURN";
					listPos[0].Turn2 += value;
					eff4.turn = value;
					eff4.isRound = false;
					eff4.CheckStop(true, false);
					
					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
					eff5.txtValue.text = "-"+value+ " TURN";
					eff5.isRound = false;
					eff5.turn = value;
					listPos[1].Turn2 += value;
					eff5.CheckStop(true, false);
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
					eff6.txtValue.text = "-"+value+ " TURN";
					listPos[2].Turn2 += value;
					eff6.turn = value;
					eff6.isRound = false;
					eff6.CheckStop(true, false);
					
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				
				break;
			default:
				break;
			}
		} else {
			// Each opponent gets a flying copy, and Turn2 grows only when that copy lands.
			for (int i = 0; i < listPos.Count; i++) {
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					eff.SetBasic(posStart, posTarget);
					eff.txtValue.text = "-"+value+ " TURN";
					eff.turn = value;
					eff.isRound = false;
					
					posTarget.Turn2 += value;
					eff.CheckStop(true, false);
				});
			}
		}

		posStart.progressSkill.fillAmount = 0;
	}

	/// <summary>
	/// Single-target version against posTarget. In the non-pokiMove branch a LoadEff copy plays,
	/// not the entry found by the lookup loop.
	/// </summary>
	internal void MatLuotMotThang() {
		TeamPos posStart = GetPosStart ();
		TeamPos posTarget = GetPosTarget ();
		
		EffectCtrl effStart = new EffectCtrl ();
		
		posStart.BonusDame = 0;

		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		int value = posStart.info.Turn;

		if(effStart.pokiMove){
			
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
			LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete (() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;

				effStart.SetBasic(posStart, posTarget);
                posTarget.Turn2 += value;
				effStart.turn = value;
				effStart.isRound = false;

				effStart.txtValue.text = "-"+value + " TURN";
				
					effStart.CheckStop(true, false);
				
				LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);
				
			});
		}else{
			
			EffectCtrl eff = LoadEff(effStart.name);
			eff.transform.parent = posTarget.goPoki.transform;
			eff.gameObject.SetActive (true);
			
			eff.transform.position = posStart.transform.position + eff.posDelta;
			Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
			// With effMove set, the copy flies to the target. Otherwise it travels to the caster's
			// position, and posTarget is still the one whose Turn2 grows.
			LeanTween.move(eff.gameObject, eff.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete(() => {
				eff.SetBasic(posStart, posTarget);
				posTarget.Turn2 += value;
				eff.turn = value;
				eff.isRound = false;
				eff.txtValue.text = "-"+value + " turn";
				eff.CheckStop(true, false);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	#endregion

	#region hoi sinh

	/// <summary>
	/// Revives the first fallen unit in the caster's own team list. The HP given is that unit's Hp
	/// × BuffHp/100, truncated; for example, Hp 400 and BuffHp 50 give 200.
	/// </summary>
	internal void HoiSinh() {

		TeamPos posStart = GetPosStart ();
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTargetHoiSinh ();
		// Starts as the caster, who is active. If no inactive ally is found, the check below ends
		// the method.
		TeamPos posTarget = posStart;
		for (int i = 0; i < listPos.Count; i++) {
			if(!listPos[i].gameObject.activeSelf){
				posTarget = listPos[i];
				break;
			}

		}
		
		// With no one to revive, the method sets isActionSkill and returns. The effect does not
		// play and fillAmount is left as it is on this path.
		if(posTarget.gameObject.activeSelf){
			GamePlayAction.isActionSkill = true;
			return;
		}
		EffectCtrl effStart = new EffectCtrl ();

		// Uses the revived unit's own base Hp and BuffHp, not the caster's stats.
		int value = (int)(posTarget.info.Hp * (posTarget.info.BuffHp/100.0f));
		
		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		// posTarget is still inactive at this point and is reactivated only in the callback.
		effStart.transform.parent = posTarget.goPoki.transform;
		effStart.gameObject.SetActive (true);
		effStart.transform.position = posStart.transform.position + effStart.posDelta;
		Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
		
		
		effStart.txtValue.text = "+" + value+" HP";
		
		LeanTween.move(effStart.gameObject, landPos, 0.3f).setOnComplete(() => {
			effStart.SetBasic(posStart, posTarget);
			
			
			posTarget.gameObject.SetActive(true);
			// The blow that felled it may have left its Hp below zero.
			posTarget.Hp = 0;
			posTarget.SetHP(value, true);
			posTarget.imgPoki.color = Color.white;
			// Only the first entry in ListEff whose target is the revived unit is turned off,
			// because the loop breaks after one match.
			for (int i = 0; i < Instance.ListEff.Count; i++) {
				if(Instance.ListEff[i].target == posTarget){
					Instance.ListEff[i].gameObject.SetActive(false);
					break;
				}
			}
			// Runs after the unit is active again and its HP has been set.
			GamePlayAction.Instance.ChangeStatePos();
			
			effStart.CheckStop(true, true);
		});
		posStart.progressSkill.fillAmount = 0;
		
	}

	#endregion


	#region Mất mau theo luot nhiều người
	/// <summary>
	/// Damage over turns on every living opponent. Each target's Turn1 and the effect's turn grow
	/// by the caster's Turn, and the amount is handed to EffectCtrl.MatMauTheoLuot. Setting isRound
	/// true lets CheckTurnSkill count the effect down on every stage, not only the target's.
	/// </summary>
	internal void MatMauNhieuThangTheoLuot() {

		EffectCtrl effStart = new EffectCtrl ();
		TeamPos posStart = GetPosStart ();
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();

		// Cleared before the amounts below are computed, so they use BonusDame 0.
		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				// Computed before the dash starts, whereas DanhNhieuThang computes damage inside
				// its callbacks.
				int dame1 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type); 
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic(posStart, listPos [0]);
					eff1.txtValue.text = "-" + dame1;
                    // Turn1 also drops in CheckTurnSkill for every active effect aimed at this
                    // unit, on any stage.
                    listPos[0].Turn1 += posStart.info.Turn;
					eff1.isRound = true;
					eff1.turn = posStart.info.Turn;
					
					eff1.MatMauTheoLuot (listPos[0], dame1);
					eff1.CheckStop(true, false);

					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				// Writes the first target's type to the Unity console.
				UnityEngine.MonoBehaviour.print (listPos [0].info.Type);
				int dame2 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type); 
				int dame3 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type); 
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					eff2.SetBasic(posStart, listPos [0]);
					eff2.txtValue.text = "-" + dame2;
					eff2.MatMauTheoLuot (listPos[0], dame2);
					listPos[0].Turn1 += posStart.info.Turn;
					eff2.turn = posStart.info.Turn;
					eff2.isRound = true;
					eff2.CheckStop(true, false);
					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					eff3.SetBasic(posStart, listPos [1]);
					listPos[1].Turn1 += posStart.info.Turn;
					eff3.txtValue.text = "-" + dame3;
					eff3.turn = posStart.info.Turn;
					eff3.isRound = true;
					eff3.MatMauTheoLuot(listPos[1], dame3);
					eff3.CheckStop(true, false);
					
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;

				int dame4 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type); 
				int dame5 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type); 
				// All three amounts are fixed now, from the targets' types at cast time.
				int dame6 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [2].info.Type);
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					eff4.SetBasic(posStart, listPos [0]);
                    listPos[0].Turn1 += posStart.info.Turn;
					eff4.txtValue.text = "-" + dame4;
					eff4.isRound = true;
					eff4.turn = posStart.info.Turn;
					eff4.MatMauTheoLuot (listPos[0], dame4);
					eff4.CheckStop(true, false);
					
					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
                    listPos[1].Turn1 += posStart.info.Turn;

					eff5.txtValue.text = "-" + dame5;
					eff5.turn = posStart.info.Turn;
					eff5.isRound = true;
					eff5.MatMauTheoLuot(listPos[1], dame5);
					eff5.CheckStop(true, false);
					
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
                    listPos[2].Turn1 += posStart.info.Turn;
					eff6.isRound = true;
                    eff6.turn = posStart.info.Turn;
					eff6.txtValue.text = "-" + dame6;
					eff6.MatMauTheoLuot(listPos[2], dame6);
					eff6.CheckStop(true, false);
					
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				
				break;
			default:
				break;
			}
		} else {
			for (int i = 0; i < listPos.Count; i++) {
				
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				
				// Computed per target before its flight, and captured by that target's callback.
				int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 
				
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					eff.SetBasic(posStart, posTarget);
					eff.txtValue.text = "-" + dame;
					
					posTarget.Turn1 += posStart.info.Turn;
					eff.turn = posStart.info.Turn;
					eff.isRound = true;
					eff.MatMauTheoLuot(posTarget, dame);
					eff.CheckStop(true, false);
				});
			}
		}

		posStart.progressSkill.fillAmount = 0;
	}
	#endregion

	#region Mất mau theo luot một người
	/// <summary>
	/// Single-target damage over turns against posTarget, using the same Turn1, turn and isRound
	/// settings as MatMauNhieuThangTheoLuot.
	/// </summary>
	internal void MatMauMotThangTheoLuot() {
		TeamPos posStart = GetPosStart ();
		TeamPos posTarget = GetPosTarget ();
		
		EffectCtrl effStart = new EffectCtrl ();
		// Computed before the next line zeroes BonusDame, so the caster's current bonus is
		// included: BonusDame 50 makes this 1.5 times what it would be at 0.
		int value = getAtk(posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 
		posStart.BonusDame = 0;

		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}

		if(effStart.pokiMove){
			
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
			LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete (() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;
				
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value;
                posTarget.Turn1 += posStart.info.Turn;
				effStart.isRound = true;
				effStart.turn = posStart.info.Turn;
				effStart.MatMauTheoLuot (posTarget, value);
				effStart.CheckStop(true, false);
				LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);
			});
		}else{
			
			effStart.transform.position = posStart.transform.position + effStart.posDelta;
			Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
			effStart.gameObject.SetActive(true);
			effStart.transform.parent = posTarget.goPoki.transform;
			LeanTween.move(effStart.gameObject, effStart.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete (() => {
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value;
                posTarget.Turn1 += posStart.info.Turn;
				effStart.isRound = true;
				effStart.turn = posStart.info.Turn;
				effStart.MatMauTheoLuot (posTarget, value);
				effStart.CheckStop(true, false);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	#endregion

	#region khac
	/// <summary>
	/// Plays exactly as DanhMotThang does, against GamePlayAction.posTarget.
	/// </summary>
	internal void PhanDonMotThang() {
		DanhMotThang ();
	}
	

	/// <summary>
	/// Strikes one living opponent chosen at random, with damage fixed before BonusDame is cleared.
	/// </summary>
	internal void DanhRandomMotThang() {
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listT = GetListPosTarget ();
		
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
		// can come out. At least one opponent must be active, because indexing an empty list
		// throws.
		TeamPos posTarget = listT [Random.Range (0, listT.Count)];
		
		EffectCtrl effStart = new EffectCtrl ();
		int value = getAtk(posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 
		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		
		if(effStart.pokiMove){
			
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
			LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete (() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;
				
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value+" HP";
				posTarget.SetHP (-value, true);
				effStart.CheckStop(true, false);
				LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);
			});
		}else{
			
			effStart.transform.position = posStart.transform.position + effStart.posDelta;
			Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
			effStart.gameObject.SetActive(true);
			effStart.transform.parent = posTarget.goPoki.transform;
			LeanTween.move(effStart.gameObject, effStart.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete (() => {
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value+" HP";
				posTarget.SetHP (-value, true);
				effStart.CheckStop(true, false);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}

	/// <summary>
	/// Damages every living opponent and, with even odds per target, also locks its skills with
	/// SkillValue[20]'s effect. KhoaSkill and Turn2 grow by the caster's Turn, so repeated locks
	/// add up, unlike KhoaSkillNhieuThang, which overwrites.
	/// </summary>
	internal void DanhNhieuThangKhoaSkill() {

		EffectCtrl effStart = new EffectCtrl ();
		EffectCtrl effKhoaSkill = new EffectCtrl ();
		// Key 20 of SkillValue names the lock effect used for the lookup and the Resources path.
		string strEffKhoaSkill = SkillValue [20] as string;
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();
		int valueKhoaSkill = posStart.info.Turn;

		posStart.BonusDame = 0;

		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == strEffKhoaSkill){
				if(ListEff[i].gameObject.activeSelf){
					effKhoaSkill = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effKhoaSkill.gameObject.SetActive(false);
					effKhoaSkill.transform.parent = transform;
					effKhoaSkill.name = strEffKhoaSkill;
					ListEff.Add(effKhoaSkill);
				}else{
					effKhoaSkill = ListEff[i];
				}
			}
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if (effKhoaSkill == null) {
			effKhoaSkill = Instantiate (Resources.Load<GameObject> ("Prefabs/Particles/" + strEffKhoaSkill)).GetComponent<EffectCtrl>();
			effKhoaSkill.name = strEffKhoaSkill;
			effKhoaSkill.gameObject.SetActive(false);
			effKhoaSkill.transform.parent = transform;
			ListEff.Add(effKhoaSkill);
		}
		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				// Random.Range(0, 2) returns 0 or 1, so each target is locked with probability one
				// half. The pokiMove branch draws before the dashes start.
				bool isLock1 = Random.Range(0,2)==1;
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					int dame1 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic(posStart, listPos [0]);
					eff1.txtValue.text = "-" + dame1 + " HP";
					listPos[0].SetHP (-dame1, true);

					
					eff1.CheckStop(true, true);

					if(isLock1){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [0].goPoki.transform;
						effLock.transform.position = listPos[0].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [0]);
						// Added to, so a second lock on a unit already locked lengthens it: 2 plus
						// 2 gives 4.
						listPos[0].KhoaSkill += valueKhoaSkill;
						listPos[0].Turn2 += valueKhoaSkill;
						effLock.turn = valueKhoaSkill;
						effLock.isRound = false;
						
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.CheckStop(true, false);
					}
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				bool isLock2 = Random.Range(0,2)==1;
				bool isLock3 = Random.Range(0,2)==1;
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					int dame2 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff2.SetBasic(posStart, listPos [0]);
					eff2.txtValue.text = "-" + dame2 + " HP";
					listPos[0].SetHP (-dame2, true);

					eff2.CheckStop(true, true);
					eff3 = LoadEff (effStart.name);

					if(isLock2){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [0].goPoki.transform;
						effLock.transform.position = listPos[0].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [0]);
						listPos[0].KhoaSkill += valueKhoaSkill;
						listPos[0].Turn2 += valueKhoaSkill;
						effLock.isRound = false;
						effLock.turn = valueKhoaSkill;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.CheckStop(true, false);
					}
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					int dame3 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff3.transform.parent = listPos [1].goPoki.transform;
					eff3.SetBasic(posStart, listPos [1]);
					eff3.txtValue.text = "-" + dame3 + " HP";
					listPos[1].SetHP (-dame3, true);
					eff3.CheckStop(true, true);
					if(isLock3){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [1].goPoki.transform;
						effLock.transform.position = listPos[1].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [1]);
						listPos[1].KhoaSkill += valueKhoaSkill;
						listPos[1].Turn2 += valueKhoaSkill;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.turn = valueKhoaSkill;
						effLock.isRound = false;
						effLock.CheckStop(true, false);
					}

					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				bool isLock4 = Random.Range(0,2)==1;
				bool isLock5 = Random.Range(0,2)==1;
				bool isLock6 = Random.Range(0,2)==1;
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					eff4.SetBasic(posStart, listPos [0]);
					int dame4 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff4.txtValue.text = "-" + dame4 + " HP";
					listPos[0].SetHP (-dame4, true);
					eff4.CheckStop(true, true);
					if(isLock4){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [0].goPoki.transform;
						effLock.transform.position = listPos[0].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [0]);
						listPos[0].KhoaSkill += valueKhoaSkill;
						listPos[0].Turn2 += valueKhoaSkill;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.isRound = false;
						effLock.turn = valueKhoaSkill;
						effLock.CheckStop(true, false);
					}
					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
					int dame5 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff5.txtValue.text = "-" + dame5 + " HP";
					listPos[1].SetHP (-dame5, true);
					eff5.CheckStop(true, true);
					if(isLock5){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [1].goPoki.transform;
						effLock.transform.position = listPos[1].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [1]);
						listPos[1].KhoaSkill += valueKhoaSkill;
						listPos[1].Turn2 += valueKhoaSkill;
						effLock.turn = valueKhoaSkill;
						effLock.isRound = false;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.CheckStop(true, false);
					}
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
					int dame6 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [2].info.Type);
					eff6.txtValue.text = "-" + dame6 + " HP";
					listPos[2].SetHP (-dame6, true);
					eff6.CheckStop(true, true);
					if(isLock6){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = listPos [2].goPoki.transform;
						effLock.transform.position = listPos[2].transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, listPos [2]);
						listPos[2].KhoaSkill += valueKhoaSkill;
						listPos[2].Turn2 += valueKhoaSkill;
						effLock.isRound = false;
						effLock.turn = valueKhoaSkill;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.CheckStop(true, false);
					}
					
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f);
				});
				
				break;
			default:
				break;
			}
		} else {
			for (int i = 0; i < listPos.Count; i++) {
				
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					eff.SetBasic(posStart, posTarget);
					int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 
					eff.txtValue.text = "-" + dame+" HP";
					posTarget.SetHP(-dame, true);
					eff.CheckStop(true, true);
					
					// In this branch the draw is made separately for each target, when its copy
					// lands.
					bool isLock = Random.Range(0,2)==1;
					
					if(isLock){
						EffectCtrl effLock = LoadEff(strEffKhoaSkill);
						effLock.gameObject.SetActive (true);
						effLock.transform.parent = posTarget.goPoki.transform;
						effLock.transform.position = posTarget.transform.position + effLock.posDelta;
						effLock.SetBasic(posStart, posTarget);
						posTarget.KhoaSkill += valueKhoaSkill;
						effLock.turn = valueKhoaSkill;
						
						effLock.isRound = false;
						posTarget.Turn2 += valueKhoaSkill;
						effLock.txtValue.text = "LOCK SKILL "+valueKhoaSkill+" TURN";
						effLock.CheckStop(true, false);
					}
				});
			}
		}
		posStart.progressSkill.fillAmount = 0;
	}
	
	internal void DanhMotThangKhoaSkill() {
		print ("DanhMotThangKhoaSkill");
	}

	/// <summary>
	/// Damages every living opponent and heals the caster, playing SkillValue[12]'s effect on the
	/// caster.
	/// </summary>
	internal void DanhNhieuThangHoiMau() {
		EffectCtrl effStart = new EffectCtrl ();
		EffectCtrl effHoiMau = new EffectCtrl ();
		// Key 12 of SkillValue names the heal effect.
		string strEffHoiMau = SkillValue [12] as string;
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listPos = GetListPosTarget ();
		
		
		// A quarter of base info.Hp in integer arithmetic, with BonusHP left out: Hp 400 gives 100
		// and Hp 7 gives 1.
		int valueHoiMau = posStart.info.Hp * 25/100; 

		posStart.BonusDame = 0;
		
		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == strEffHoiMau){
				if(ListEff[i].gameObject.activeSelf){
					effHoiMau = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effHoiMau.gameObject.SetActive(false);
					effHoiMau.transform.parent = transform;
					effHoiMau.name = strEffHoiMau;
					ListEff.Add(effHoiMau);
				}else{
					effHoiMau = ListEff[i];
				}
			}
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if (effHoiMau == null) {
			effHoiMau = Instantiate (Resources.Load<GameObject> ("Prefabs/Particles/" + strEffHoiMau)).GetComponent<EffectCtrl>();
			effHoiMau.name = strEffHoiMau;
			effHoiMau.gameObject.SetActive(false);
			effHoiMau.transform.parent = transform;
			ListEff.Add(effHoiMau);
		}
		if (effStart.pokiMove) {
			switch (listPos.Count) {
			case 1:
				EffectCtrl eff1 = LoadEff (effStart.name);
				eff1.transform.position = listPos [0].transform.position + eff1.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff1.gameObject.SetActive (true);
					eff1.transform.parent = listPos [0].goPoki.transform;
					eff1.SetBasic(posStart, listPos [0]);
					int dame1 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff1.txtValue.text = "-" + dame1 + " HP";
					listPos[0].SetHP (-dame1, true);
					eff1.CheckStop(true, false);
					// In the pokiMove branch the heal comes once, after goPoki is back home.
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effHoiMau.gameObject.SetActive (true);
						effHoiMau.transform.parent = posStart.goPoki.transform;
						effHoiMau.transform.position = posStart.transform.position + effHoiMau.posDelta;
						effHoiMau.SetBasic(posStart, posStart);
						effHoiMau.txtValue.text = "+"+valueHoiMau+" HP";
						posStart.SetHP (valueHoiMau, true);
						effHoiMau.CheckStop(true, true);
					});
				});
				break;
			case 2:
				EffectCtrl eff2 = LoadEff (effStart.name);
				EffectCtrl eff3 = new EffectCtrl();
				eff2.transform.position = listPos [0].transform.position + eff2.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff2.gameObject.SetActive (true);
					eff2.transform.parent = listPos [0].goPoki.transform;
					int dame2 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff2.SetBasic(posStart, listPos [0]);
					eff2.txtValue.text = "-" + dame2+" HP";
					listPos[0].SetHP (-dame2, true);
					eff2.CheckStop(true, false);
					eff3 = LoadEff (effStart.name);
					eff3.transform.position = listPos [1].transform.position + eff3.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff3.gameObject.SetActive (true);
					eff3.transform.parent = listPos [1].goPoki.transform;
					int dame3 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff3.SetBasic(posStart, listPos [1]);
					eff3.txtValue.text = "-" + dame3 + " HP";
					listPos[1].SetHP (-dame3, true);
					eff3.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effHoiMau.gameObject.SetActive (true);
						effHoiMau.transform.parent = posStart.goPoki.transform;
						effHoiMau.transform.position = posStart.transform.position + effHoiMau.posDelta;
						effHoiMau.SetBasic(posStart, posStart);
						effHoiMau.txtValue.text = "+"+valueHoiMau+" HP";
						posStart.SetHP (valueHoiMau, true);
						effHoiMau.CheckStop(true, true);
					});
				});
				break;
			case 3:
				EffectCtrl eff4 = LoadEff(effStart.name);
				EffectCtrl eff5 = new EffectCtrl();
				EffectCtrl eff6 = new EffectCtrl();
				eff4.transform.position = listPos [0].transform.position + eff4.posDelta;
				LeanTween.move (posStart.goPoki, listPos [0].dPos, 0.2f).setOnComplete (() => {
					eff4.gameObject.SetActive (true);
					eff4.transform.parent = listPos [0].goPoki.transform;
					int dame4 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [0].info.Type);
					eff4.SetBasic(posStart, listPos [0]);
					eff4.txtValue.text = "-" + dame4 + " HP";
					listPos[0].SetHP (-dame4, true);
					eff4.CheckStop(true, false);
					
					eff5 = LoadEff (effStart.name);
					eff5.transform.position = listPos [1].transform.position + eff5.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [1].dPos, 0.1f).setDelay(0.3f).setOnComplete (() => {
					eff5.gameObject.SetActive (true);
					eff5.transform.parent = listPos [1].goPoki.transform;
					eff5.SetBasic(posStart, listPos [1]);
					int dame5 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [1].info.Type);
					eff5.txtValue.text = "-" + dame5 + " HP";
					listPos[1].SetHP (-dame5, true);
					eff5.CheckStop(true, false);
					eff6 = LoadEff (effStart.name);
					eff6.transform.position = listPos [2].transform.position + eff6.posDelta;
				});
				LeanTween.move (posStart.goPoki, listPos [2].dPos, 0.1f).setDelay(0.4f).setOnComplete (() => {
					eff6.gameObject.SetActive (true);
					eff6.transform.parent = listPos [2].goPoki.transform;
					eff6.SetBasic(posStart, listPos [2]);
					int dame6 = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, listPos [2].info.Type);
					eff6.txtValue.text = "-" + dame6 + " HP";
					listPos[2].SetHP (-dame6, true);
					eff6.CheckStop(true, false);
					LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay (0.3f).setOnComplete (() => {
						effHoiMau.gameObject.SetActive (true);
						effHoiMau.transform.parent = posStart.goPoki.transform;
						effHoiMau.transform.position = posStart.transform.position + effHoiMau.posDelta;
						effHoiMau.SetBasic(posStart, posStart);
						effHoiMau.txtValue.text = "+"+valueHoiMau+" HP";
						posStart.SetHP (valueHoiMau, true);
						effHoiMau.CheckStop(true, true);
					});
				});
				break;
			default:
				break;
			}
		} else {
			for (int i = 0; i < listPos.Count; i++) {
				EffectCtrl eff = LoadEff(effStart.name);
				TeamPos posTarget = listPos[i];
				
				eff.transform.parent = posTarget.goPoki.transform;
				eff.gameObject.SetActive (true);
				
				eff.transform.position = posStart.transform.position + eff.posDelta;
				Vector3 landPos = posTarget.transform.position + eff.posDeltaEff;
				LeanTween.move(eff.gameObject, landPos, 0.3f).setOnComplete(() => {
					eff.SetBasic(posStart, posTarget);
					int dame = getAtk (posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 
					eff.txtValue.text = "-" + dame + " HP";
					posTarget.SetHP (-dame, true);
					// In this branch the heal runs inside each target's callback, so the caster is
					// healed once per target hit, reusing the single effHoiMau object. For
					// example, three targets and Hp 400 give three heals of 100.
					effHoiMau.gameObject.SetActive (true);
					effHoiMau.transform.parent = posStart.goPoki.transform;
					effHoiMau.transform.position = posStart.transform.position + effHoiMau.posDelta;
					effHoiMau.SetBasic(posStart, posStart);
					effHoiMau.txtValue.text = "+"+valueHoiMau+" HP";
					posStart.SetHP (valueHoiMau, true);
					effHoiMau.CheckStop(true, true);
					eff.CheckStop(true, false);
				});
			}
		}
		posStart.progressSkill.fillAmount = 0;
	}


	/// <summary>
	/// Strikes the last living opponent in team order, with damage fixed before BonusDame is
	/// cleared.
	/// </summary>
	internal void DanhThangCuoiCung() {
		TeamPos posStart = GetPosStart ();
		
		System.Collections.Generic.List<TeamPos> listT = GetListPosTarget ();
		
		// Takes the last entry of the filtered list. With no living opponent the index is -1 and
		// indexing throws, so at least one must be active.
		TeamPos posTarget = listT [listT.Count-1];
		
		EffectCtrl effStart = new EffectCtrl ();
		// Includes the caster's current BonusDame, since the reset on the next line comes
		// afterwards.
		int value = getAtk(posStart.info.BuffAtk, posStart.info.Dame, (posStart.info.Atk + posStart.info.BonusAtk), posStart.BonusDame, posStart.info.Type, posTarget.info.Type); 

		posStart.BonusDame = 0;
		for (int i = 0; i < ListEff.Count; i++) {
			if(ListEff[i].name == posStart.skill){
				if(ListEff[i].gameObject.activeSelf){
					effStart = Instantiate(ListEff[i].gameObject).GetComponent<EffectCtrl>();
					effStart.gameObject.SetActive(false);
					effStart.transform.parent = transform;
					effStart.name = posStart.skill;
					ListEff.Add(effStart);
				}else{
					effStart = ListEff[i];
				}
				break;
			}
		}
		if(effStart.pokiMove){
			
			effStart.transform.position = posTarget.transform.position + effStart.posDelta;
			LeanTween.move(posStart.goPoki, posTarget.dPos, 0.2f).setOnComplete (() => {
				effStart.gameObject.SetActive(true);
				effStart.transform.parent = posTarget.goPoki.transform;
				
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value+" HP";
				posTarget.SetHP (-value, true);
				effStart.CheckStop(true, false);
				LeanTween.move (posStart.goPoki, posStart.transform.position, 0.2f).setDelay(0.3f);
			});
		}else{
			
			effStart.transform.position = posStart.transform.position + effStart.posDelta;
			Vector3 landPos = posTarget.transform.position + effStart.posDeltaEff;
			effStart.gameObject.SetActive(true);
			effStart.transform.parent = posTarget.goPoki.transform;
			LeanTween.move(effStart.gameObject, effStart.effMove?landPos : posStart.transform.position, 0.3f).setOnComplete (() => {
				effStart.SetBasic(posStart, posTarget);
				effStart.txtValue.text = "-" + value+" HP";
				posTarget.SetHP (-value, true);
				effStart.CheckStop(true, false);
			});
		}
		posStart.progressSkill.fillAmount = 0;
	}
	#endregion


	
}
