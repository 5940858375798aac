// Issue 4's monster info job: the info panel (TutPokiInfo) as Main carries it.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PokiInfoTests
{
	static string[] Texts(Harness h, params string[] names)
	{
		return names.Select(n => h.Text("TutPokiInfo/" + n)).ToArray();
	}

	static int Stars(Harness h, int slot)
	{
		return h.Find("TutPokiInfo/btnPos" + slot + "/star").GetComponentsInChildren<Image>().Length;
	}

	[Fact]
	public void InfoShowsTheLineAndItsSlotsSwitchTheMonster()
	{
		var h = new Harness();
		h.Do("click btnPlay", "send Pos3/btnPos3 OnPointerDown", "wait 1", "send Pos3/btnPos3 OnPointerUp");
		var info = h.Find("TutPokiInfo").GetComponent<TutPokiInfo>();
		Assert.Equal(Vector3.one, info.transform.localScale);
		Assert.Equal(new[] { "Bubby", "Bubblor", "Bubbleking" }, info.txtNamePokis.Select(t => t.text));
		Assert.Equal(new[] { "Images/Monster/nuoc/a/1bubby", "Images/Texture/frame_unknow", "Images/Texture/frame_unknow" }, info.imgPokis.Select(i => i.sprite.name));
		Assert.Equal(new[] { 1, 3, 5 }, new[] { 1, 2, 3 }.Select(i => Stars(h, i)));
		Assert.Equal(new[] { "Bubby", "0/20", "28", "340", "Strikes one enemy with a heavy blow." }, Texts(h, "txtName", "txtLevel", "txtAtk", "txtHp", "txtDes"));
		Assert.Equal(Color.white, info.imgPokiStart.color);
		Assert.Equal("Images/Texture/frame_water", info.imgType.sprite.name);
		Assert.True(h.Active("TutPokiInfo/btnMyTeam"));

		// An unseen member shows dark; the last of the line shows its level alone.
		h.Do("click TutPokiInfo/btnPos2");
		Assert.Equal(new[] { "Bubblor", "0/30", "46", "560" }, Texts(h, "txtName", "txtLevel", "txtAtk", "txtHp"));
		Assert.Equal(Color.black, info.imgPokiStart.color);
		h.Do("click TutPokiInfo/btnPos3");
		Assert.Equal(new[] { "Bubbleking", "0" }, Texts(h, "txtName", "txtLevel"));

		h.Do("click TutPokiInfo/btnExit");
		Assert.Equal(0f, info.transform.localScale.x);
		h.NoErrors();
		h.Do("send Pos1/btnPos1 OnPointerDown", "wait 1", "click TutPokiInfo/btnMyTeam");
		Assert.Equal("MyTeam", h.Scene);
	}

	[Fact]
	public void AnOwnedMonsterShowsItsBonusesAndAShortLineLocksTheLastSlot()
	{
		var h = new Harness();
		h.Do("click btnPlay");
		var poki = DataManager.listPokidex.First(p => p.Id == "1drippy");
		poki.Level = 3;
		poki.BonusAtk = 5;
		var info = h.Find("TutPokiInfo").GetComponent<TutPokiInfo>();
		typeof(TutPokiInfo).GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(info, new object[] { poki, false });
		h.Do("wait 1");
		Assert.Equal(new[] { "Drippy", "3/20", "18+5", "220" }, Texts(h, "txtName", "txtLevel", "txtAtk", "txtHp"));
		// Shown outside the Pokidex, the monster counts as seen.
		Assert.Equal(Color.white, info.imgPokiStart.color);
		Assert.False(h.Active("TutPokiInfo/btnPos3"));
		Assert.False(info.btnPos3.interactable);
		Assert.True(info.btnPos2.interactable);
		h.NoErrors();
	}

	[Fact]
	public void AttackAndSkillPlayOnTheTargets()
	{
		var h = new Harness();
		h.Do("click btnPlay", "send Pos3/btnPos3 OnPointerDown", "wait 1", "send Pos3/btnPos3 OnPointerUp");
		var skill = h.Find("tutSkill").GetComponent<TutSkill>();
		// Bubby's normal attack (z10) flies to the first target, then hides.
		h.Do("click btnAtk");
		var shown = skill.GetComponentsInChildren<EffectCtrl>();
		Assert.Equal(new[] { "c_w_launch" }, shown.Select(e => e.name));
		Assert.Equal(skill.imgPokiTarget[0].transform.position + shown[0].posDeltaEff, shown[0].transform.position);
		h.Do("wait 1");
		Assert.Empty(skill.GetComponentsInChildren<EffectCtrl>());

		// Flamy's skill (1) strikes all three targets with its attack effect.
		h.Do("send Pos2/btnPos2 OnPointerDown", "wait 1", "send Pos2/btnPos2 OnPointerUp", "click btnSkill");
		shown = skill.GetComponentsInChildren<EffectCtrl>();
		Assert.Equal(Enumerable.Repeat("c_f_launch", 3), shown.Select(e => e.name));
		Assert.Equal(skill.imgPokiTarget.Select(t => t.transform), shown.Select(e => e.transform.parent));
		Assert.Equal(skill.imgPokiTarget.Select(t => t.transform.position + shown[0].posDeltaEff), shown.Select(e => e.transform.position));
		h.NoErrors();
	}
}
