// The skills job: each TypeSkill cast in the battle through EffSkill and EffectManager, its
// effect and the turns it lasts; and the info panel's preview of the attack and the skill.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SkillTests
{
	static readonly Vector3 low = new Vector3(0, 0.3f, 0);
	static readonly string[] team = { "1bubby", "1flamy", "1leafy" };
	const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static object Get<T>(string field) { return typeof(T).GetField(field, all).GetValue(null); }
	static void Set<T>(string field, object value) { typeof(T).GetField(field, all).SetValue(null, value); }
	static object Get(object o, string field) { return o.GetType().GetField(field, all).GetValue(o); }
	static void Call(object o, string method, params object[] args) { o.GetType().GetMethod(method, all).Invoke(o, args); }

	/// <summary>
	/// Sprout, Normal, Level 1 (Mossy 200 Hp, Emby 180, Drippy 220) against Bubby, Flamy and Leafy,
	/// owned with the given TypeSkills. The battle waits on its tutorial, so no clock passes the turn.
	/// </summary>
	static Harness Battle(out TeamPos[] mine, out TeamPos[] foes, params int[] skills)
	{
		var h = new Harness();
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, 0);
		h.Battle("Level1", team, skills);
		mine = Slots(h, "Team1");
		foes = Slots(h, "Team2");
		return h;
	}

	static TeamPos[] Slots(Harness h, string side)
	{
		return new[] { 1, 2, 3 }.Select(i => h.Find(side + "/Pos" + i).GetComponent<TeamPos>()).ToArray();
	}

	/// <summary>
	/// The caster acts with a full gauge (SetNo, as the turn's skill tiles fill it): EffSkill shows it
	/// for 2 s, then its skill hits, and a second later the action is over.
	/// </summary>
	static void Cast(TeamPos caster)
	{
		Set<GamePlayAction>("posAction", caster);
		Set<GamePlayAction>("isActionSkill", false);
		Call(caster, "SetNo", 100);
		Host.Run(3.5f);
		Assert.True((bool)Get<GamePlayAction>("isActionSkill"));
	}

	/// <summary>The turn passes, as after every action (SetDefault), and lasting effects count down.</summary>
	static void EndTurn()
	{
		Call(Get<GamePlayManager>("Instance"), "SetDefault");
		Host.Run(0.1f);
	}

	/// <summary>The shown effects of that name, each with the unit it sits on.</summary>
	static (EffectCtrl eff, TeamPos on)[] Shown(string name)
	{
		return Object.FindObjectOfType<EffectManager>().ListEff.Where(e => e.name == name && e.gameObject.activeSelf)
			.Select(e => (e, (TeamPos)Get(e, "target"))).ToArray();
	}

	static int[] Hp(TeamPos[] units) { return units.Select(u => u.Hp).ToArray(); }
	static int[] Turn2(TeamPos[] units) { return units.Select(u => u.Turn2).ToArray(); }

	static EffectCtrl[] Shown(TutSkill skill, string name)
	{
		return skill.listEff.Where(e => e.name == name && e.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void AFullGaugeCastsTheSkillThroughEffSkill()
	{
		var h = Battle(out var mine, out var foes, 3, 1, 12);
		var bubby = mine[0];
		var effSkill = Object.FindObjectOfType<EffSkill>();

		// Bubby's gauge fills: it empties, and EffSkill shows the caster large while its slot hides.
		Set<GamePlayAction>("posAction", bubby);
		Set<GamePlayAction>("isActionSkill", false);
		Call(bubby, "SetNo", 100);
		Assert.Equal(0, bubby.No);
		Assert.True(effSkill.content.activeSelf);
		Assert.Same(bubby.imgPoki.sprite, effSkill.imgPoki.sprite);
		Assert.Equal(Vector3.zero, bubby.transform.localScale);

		// After 2 s DanhMotThang flies its attack effect at the enemy leader: (28 Atk + 20 Dame) x 0.5,
		// water on leaf.
		Host.Run(2.4f);
		Assert.False(effSkill.content.activeSelf);
		Assert.Equal(Vector3.one, bubby.transform.localScale);
		Assert.Equal(new[] { 176, 180, 220 }, Hp(foes));
		var hit = Assert.Single(Shown("c_w_launch"));
		Assert.Same(foes[0], hit.on);
		Assert.Equal("-24 HP", hit.eff.txtValue.text);
		Assert.False((bool)Get<GamePlayAction>("isActionSkill"));
		Host.Run(1f);
		Assert.True((bool)Get<GamePlayAction>("isActionSkill"));
		Assert.Empty(Shown("c_w_launch"));
		Assert.Equal(0f, bubby.progressSkill.fillAmount);

		// Flamy's DanhNhieuThang hits every enemy, by type: 56 x 1.5, x 1, x 0.5.
		Cast(mine[1]);
		Assert.Equal(new[] { 92, 124, 192 }, Hp(foes));

		// Leafy's HoiMauCaTeam heals each ally 20% of Leafy's 300 Hp, up to each one's maximum.
		mine[0].Hp = 100;
		mine[1].Hp = 250;
		Cast(mine[2]);
		Assert.Equal(new[] { 160, 260, 300 }, Hp(mine));

		// A second skill within 2 s of the first: the first is finished at once, and both slots come back.
		Set<GamePlayAction>("posAction", bubby);
		Call(bubby, "SetNo", 100);
		Host.Run(1f);
		Cast(mine[1]);
		Assert.Equal(new[] { Vector3.one, Vector3.one }, new[] { bubby, mine[1] }.Select(m => m.transform.localScale));
		h.NoErrors();
	}

	[Fact]
	public void StunAndSkillLockCostTurnsThatCountDown()
	{
		var h = Battle(out var mine, out var foes, 7, 20, 2);

		// MatLuotNhieuThang: every enemy is to lose Bubby's 2 turns, and takes no damage.
		Cast(mine[0]);
		Assert.Equal(new[] { 2, 2, 2 }, Turn2(foes));
		Assert.Equal(new[] { 200, 180, 220 }, Hp(foes));
		Assert.Equal(3, Shown("c_w_quake_2").Length);

		// The enemies' turn: the one to act (Emby) spends one of them and the turn is back at once.
		EndTurn();
		Assert.True((bool)Get<GamePlayManager>("isPlayer"));
		Assert.Equal(new[] { 2, 1, 2 }, Turn2(foes));
		// At the next, its last, and its effect goes.
		EndTurn();
		Assert.True((bool)Get<GamePlayManager>("isPlayer"));
		Assert.Equal(new[] { 2, 0, 2 }, Turn2(foes));
		Assert.Equal(new[] { foes[0], foes[2] }, Shown("c_w_quake_2").Select(s => s.on));

		// KhoaSkillNhieuThang locks every enemy's skill for Flamy's 2 turns: a full gauge then casts
		// nothing and the gauge keeps its points.
		Cast(mine[1]);
		Assert.Equal(new[] { 2, 2, 2 }, foes.Select(f => f.KhoaSkill));
		Assert.Equal(new[] { 4, 2, 4 }, Turn2(foes));
		Set<GamePlayAction>("isActionSkill", false);
		Call(foes[0], "SetNo", 100);
		Assert.Equal(100, foes[0].No);
		Assert.True((bool)Get<GamePlayAction>("isActionSkill"));
		Assert.False(Object.FindObjectOfType<EffSkill>().content.activeSelf);

		// DanhNhieuThangTuChoang: Leafy's scratch hits every enemy (50 x 1, x 0.5, x 1.5), then Leafy
		// stuns itself for its 2 turns, the stun shown on it while they last.
		Cast(mine[2]);
		Assert.Equal(new[] { 150, 155, 145 }, Hp(foes));
		Assert.Equal(2, mine[2].Turn2);
		Assert.Same(mine[2], Assert.Single(Shown("k_stun")).on);
		h.NoErrors();
	}

	[Fact]
	public void BuffAndDebuffChangeDamageForTheirUnitsTurns()
	{
		var h = Battle(out var mine, out var foes, 10, 3, 13);

		// GiamDameMotThang: the enemy leader's damage drops by Bubby's 20 % for 2 of its turns.
		Cast(mine[0]);
		Assert.Equal(-20, foes[0].BonusDame);
		Assert.Equal(2, foes[0].Turn2);
		var debuff = Assert.Single(Shown("c_debuff_1"));
		Assert.Same(foes[0], debuff.on);
		Assert.Equal(200, foes[0].Hp);

		// TangDameCaTeam: every ally deals Leafy's 20 % more for 2 of its turns, its icon over it.
		Cast(mine[2]);
		Assert.Equal(new[] { 20, 20, 20 }, mine.Select(m => m.BonusDame));
		Assert.Equal(new[] { 2, 2, 2 }, Turn2(mine));
		Assert.Equal(mine, Shown("c_bufficon_attack").Select(s => s.on).OrderBy(m => m.name));
		// Bubby's normal attack is stronger: 28 x 1.2 x 0.5 (water on leaf), 16 instead of 14.
		Set<GamePlayAction>("posAction", mine[0]);
		Call(Object.FindObjectOfType<EffectManager>(), "Attack", 3);
		Host.Run(0.5f);
		Assert.Equal(184, foes[0].Hp);

		// Three turns pass: the enemies' (Emby acts), ours (Flamy acts: one of its buff turns), the
		// enemies' (Drippy), then ours again, Flamy's last buff turn, which ends its bonus and icon.
		// The enemies' next (Mossy) then counts its debuff down, then it is our turn.
		EndTurn();
		EndTurn();
		EndTurn();
		Assert.Equal(new[] { 2, 0, 2 }, Turn2(mine));
		Assert.Equal(new[] { 20, 0, 20 }, mine.Select(m => m.BonusDame));
		Assert.Equal(new[] { mine[0], mine[2] }, Shown("c_bufficon_attack").Select(s => s.on).OrderBy(m => m.name));
		Assert.Equal(1, foes[0].Turn2);
		Assert.Equal(-20, foes[0].BonusDame);
		Assert.True(debuff.eff.gameObject.activeSelf);
		Assert.True((bool)Get<GamePlayManager>("isPlayer"));
		h.NoErrors();
	}

	[Fact]
	public void StrikesOnTheLastEnemyWithASelfHealOrAChanceToLock()
	{
		var h = Battle(out var mine, out var foes, 25, 24, 26);

		// DanhThangCuoiCung strikes the last enemy standing: (28 + 20) x 1, water on water.
		Cast(mine[0]);
		Assert.Equal(new[] { 200, 180, 172 }, Hp(foes));

		// DanhNhieuThangHoiMau hits every enemy (56 x 1.5, x 1, x 0.5), and each hit heals Flamy a
		// quarter of its 260 Hp.
		mine[1].Hp = 50;
		Cast(mine[1]);
		Assert.Equal(new[] { 116, 124, 144 }, Hp(foes));
		Assert.Equal(245, mine[1].Hp);

		// DanhNhieuThangKhoaSkill hits every enemy (50 x 1, x 0.5, x 1.5), each with an even chance
		// of a lock for Leafy's 2 turns: with this draw, the second and the last.
		Random.InitState(3);
		Cast(mine[2]);
		Assert.Equal(new[] { 66, 99, 69 }, Hp(foes));
		Assert.Equal(new[] { 0, 2, 2 }, foes.Select(f => f.KhoaSkill));
		Assert.Equal(new[] { foes[1], foes[2] }, Shown("k_silence_1").Select(s => s.on));
		h.NoErrors();
	}

	[Fact]
	public void ReflectReviveAndDamageOverTurns()
	{
		var h = Battle(out var mine, out var foes, 14, 22, 21);

		// PhanDonMotThang strikes the leader as DanhMotThang: (36 + 20) x 1.5, fire on leaf.
		Cast(mine[1]);
		Assert.Equal(116, foes[0].Hp);

		// HoiSinh with no ally fallen does nothing, and the gauge stays full.
		Cast(mine[2]);
		Assert.Equal(new[] { 340, 260, 300 }, Hp(mine));
		Assert.Equal(1f, mine[2].progressSkill.fillAmount);

		// Flamy falls to a blow past its Hp; HoiSinh brings it back with 20 % of its 260 Hp.
		Call(mine[1], "SetHP", -300, true);
		Host.Run(4.5f);
		Assert.False(mine[1].gameObject.activeSelf);
		Cast(mine[2]);
		Assert.True(mine[1].gameObject.activeSelf);
		Assert.Equal(52, mine[1].Hp);
		Assert.Equal(Color.white, mine[1].imgPoki.color);

		// MatMauMotThangTheoLuot poisons the leader: 24 now (water on leaf), and again as each turn
		// passes while Bubby's 2 turns last; at the last the poison goes.
		Cast(mine[0]);
		Assert.Equal(92, foes[0].Hp);
		EndTurn();
		Assert.Equal(68, foes[0].Hp);
		Assert.Same(foes[0], Assert.Single(Shown("k_poison")).on);
		EndTurn();
		Assert.Equal(68, foes[0].Hp);
		Assert.Empty(Shown("k_poison"));
		h.NoErrors();
	}

	[Fact]
	public void InfoPreviewPlaysTheAttackAndTheSkillThenHides()
	{
		var h = new Harness();
		h.Do("click btnPlay", "send PanelStartGame DownButton 0", "wait 1");
		var skill = h.Find("TutPokiInfo/tutSkill").GetComponent<TutSkill>();

		// Leafy's scratch: the attacker hops onto the first target and back; the hit shows there a second.
		h.Do("click TutPokiInfo/btnAtk");
		var hit = Assert.Single(Shown(skill, "c_scratch_1"));
		Assert.Equal(skill.posTarget[0] + low, hit.transform.position);
		Assert.Equal(skill.posStart, skill.imgPokiStart.transform.position);
		h.Do("wait 0.5");
		Assert.Empty(Shown(skill, "c_scratch_1"));

		// Its skill heals the whole team: one heal on the attacker and on each teammate, for a second.
		h.Find("TutPokiInfo/btnSkill").GetComponent<UnityEngine.UI.Button>().Click();
		Host.Run(0.5f);
		var heals = Shown(skill, "c_heal_1").Select(e => e.transform.position).ToArray();
		Assert.Equal(new[] { skill.posStart, skill.imgPos2.transform.position, skill.imgPos3.transform.position }.Select(p => p + low), heals);
		h.Do("wait 0.5");
		Assert.Empty(Shown(skill, "c_heal_1"));

		// Flamy's skill has no effect of its own: its attack flies to all three targets.
		h.Do("send PanelStartGame DownButton 1", "wait 1", "click TutPokiInfo/btnSkill");
		Assert.Equal(skill.posTarget.Select(p => p + low), Shown(skill, "c_f_launch").Select(e => e.transform.position));
		h.NoErrors();
	}

	[Fact]
	public void TurnsGoRoundTheStandingMembersAndALostTurnFindsTheLastOne()
	{
		var h = Battle(out var mine, out var foes, 6, 1, 12);
		// Drippy falls, a second blow landing as it fades; then Flamy and Emby: Mossy is the last
		// enemy standing.
		Call(foes[2], "SetHP", -300, true);
		Host.Run(0.5f);
		Call(foes[2], "SetHP", -10, true);
		Host.Run(4.5f);
		foreach (var unit in new[] { mine[1], foes[1] }) Call(unit, "SetHP", -300, true);
		Host.Run(4.5f);
		// Bubby's MatLuotMotThang costs Mossy its next turn: the turn comes back at once.
		Cast(mine[0]);
		EndTurn();
		Assert.True((bool)Get<GamePlayManager>("isPlayer"));
		Assert.Equal(1, foes[0].Turn2);
		var acting = new System.Collections.Generic.List<TeamPos>();
		for (int i = 0; i < 6; i++)
		{
			acting.Add((TeamPos)Get<GamePlayAction>("posAction"));
			EndTurn();
		}
		// Mossy spends its last lost turn; then Leafy and Bubby take turns, none acting twice running,
		// in the order that one fall of Drippy's left.
		Assert.Equal(new[] { mine[2], mine[0], foes[0], mine[2], foes[0], mine[0] }, acting);
		h.NoErrors();
	}

	[Fact]
	public void AFallenAllyStaysInItsTeamForTheWinsExpAndRevival()
	{
		var h = Battle(out var mine, out var foes, 3, 1, 12);
		// Flamy falls; Leafy's team heal then goes to the two standing.
		Call(mine[1], "SetHP", -300, true);
		Host.Run(4.5f);
		Cast(mine[2]);
		foreach (var foe in foes) Call(foe, "SetHP", -300, true);
		Host.Run(4.5f);
		// The win revives Flamy and gives each monster's save the level's exp.
		Assert.True(mine[1].gameObject.activeSelf);
		Assert.Equal(new[] { "40", "40", "40" }, team.Select(id => h.Save("Poki.xml").Root.Elements().Single(x => x.Attribute("id").Value == id).Attribute("exp").Value));
		h.NoErrors();
	}
}
