// The jobs on the Adventure path: the worlds in SelectStage, the difficulties and levels in
// SelectLevel with the energy they cost, the Loading bar into GamePlay, the select-stage tutorial
// and Back; and the refused locked level and too little energy.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
	/// <summary>A new game whose starter is put in the team, then Main's Adventure: SelectStage.</summary>
	static Harness Adventure()
	{
		var h = new Harness();
		h.NewGame(1);
		h.Do("click btnMyTeam", "wait 1",
			"click ItemMyTeam(Clone)", "click Pos1", "click btnBack", "click btnAdventure", "wait 1");
		return h;
	}

	/// <summary>Changes the SelectLevel save before the next select screen reads it.</summary>
	static void EditLevels(Harness h, System.Action<XElement> edit)
	{
		var doc = h.Save("SelectLevel.xml");
		edit(doc.Root);
		doc.Save(Path.Combine(h.dir, "SelectLevel.xml"));
	}

	static bool Locked(Harness h, string name) { return h.Find(name + "/goLock").activeSelf; }
	static int Energy(Harness h) { return int.Parse(h.Basic.Attribute("nangluong").Value); }
	static string Pref(string key) { return PlayerPrefs.GetString(key); }

	[Fact]
	public void OnlyAnOpenWorldOpensSelectLevelForItself()
	{
		var h = Adventure();
		Assert.Equal("SelectStage", h.Scene);
		Assert.Equal(new[] { "Sprout", "Volcano" }, new[] { h.Text("Sprout/txtName"), h.Text("Volcano/txtName") });
		Assert.False(Locked(h, "Sprout"));
		Assert.True(Locked(h, "Volcano"));
		h.Do("click Volcano");
		Assert.Equal("SelectStage", h.Scene);

		EditLevels(h, r => { r.Element("Volcano").SetAttributeValue("state", "true"); r.Element("Volcano").Element("Normal").SetAttributeValue("state", 1); });
		h.Do("click btnBack", "click btnAdventure", "wait 1");
		Assert.False(Locked(h, "Volcano"));
		h.Do("click Volcano");
		Assert.Equal("SelectLevel", h.Scene);
		Assert.Equal("Volcano", Pref("map"));
		// Volcano's first level, still locked in the save (Sprout's is open).
		Assert.True(Locked(h, "Level1"));
		h.NoErrors();
	}

	[Fact]
	public void SelectLevelShowsLocksAndStarsAndAnOpenLevelPaysItsEnergyIntoLoading()
	{
		var h = Adventure();
		EditLevels(h, r =>
		{
			var sprout = r.Element("Sprout");
			sprout.Element("Normal").Element("Level1").SetAttributeValue("star", 2);
			sprout.Element("Hard").SetAttributeValue("state", 1);
			sprout.Element("Hard").Element("Level1").SetAttributeValue("state", 1);
		});
		h.Do("click Sprout");
		Assert.Equal("SelectLevel", h.Scene);
		Assert.Equal(new[] { false, false, true }, new[] { "Normal", "Hard", "Hell" }.Select(d => Locked(h, d)));
		// Normal is shown first: its three levels, the first open with two of its three stars.
		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, new[] { 1, 2, 3 }.Select(i => h.Text("content/Level" + i + "/txtName")));
		Assert.Equal(new[] { false, true, true }, new[] { 1, 2, 3 }.Select(i => Locked(h, "Level" + i)));
		Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => h.Find("Level1/imgStar" + i).activeSelf));

		// Hard's first level: no stars, and it costs Hard's 3.
		h.Do("click Hard");
		Assert.False(h.Find("Level1/imgStar1").activeSelf);
		h.Do("click Level1");
		Assert.Equal("Loading", h.Scene);
		Assert.Equal(20 - 3, Energy(h));
		Assert.Equal(new[] { "Sprout", "Hard", "Level1" }, new[] { Pref("map"), Pref("stage"), Pref("level") });
		h.NoErrors();
	}

	[Fact]
	public void LoadingFillsItsBarThenLoadsGamePlay()
	{
		var h = Adventure();
		h.Do("click Sprout", "click Level1", "wait 2");
		Assert.Equal("Loading", h.Scene);
		float fill = h.Find("imgLoading").GetComponent<Image>().fillAmount;
		Assert.InRange(fill, 0.5f, 0.7f);
		Assert.InRange(h.Find("eff").transform.position.x, -2f + 4f * 0.5f, -2f + 4f * 0.7f);
		Assert.Contains("LOADING", h.Text("txtLoading"));
		h.Do("wait 3");
		Assert.Equal("GamePlay", h.Scene);
		Assert.Equal(new[] { "Sprout", "Normal", "Level1" }, new[] { Pref("map"), Pref("stage"), Pref("level") });
		h.NoErrors();
	}

	[Fact]
	public void TheTutorialFollowsTheFirstWorldAndEndsWhenUsedAndBackReturnsToSelectStage()
	{
		var h = Adventure();
		Assert.Equal("Choose a world to explore. Start with Sprout!", h.Text("TutSelectStage/goTut/txtTut"));
		h.Find("Sprout").transform.position = new Vector3(1f, 2f, 0f);
		h.Do("wait 0.1");
		Assert.Equal(new Vector3(1f, 2f, 0f), h.Find("btnSprout").transform.position);

		h.Do("click btnSprout");
		Assert.Equal("SelectLevel", h.Scene);
		Assert.Equal("Sprout", Pref("map"));
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_SELECTSTAGE));
		h.Do("click btnBack");
		Assert.Equal("SelectStage", h.Scene);
		Assert.False(h.Active("TutSelectStage"));
		h.NoErrors();
	}

	[Fact]
	public void ALockedLevelOrDifficultyDoesNothing()
	{
		var h = Adventure();
		h.Do("click Sprout", "click Level2", "click Hell");
		Assert.Equal("SelectLevel", h.Scene);
		// Normal's levels stay shown (Hell's first is locked).
		Assert.False(Locked(h, "Level1"));
		Assert.Equal(20, Energy(h));
		h.NoErrors();
	}

	[Fact]
	public void TooLittleEnergyIsRefusedWithTheMessageAndExactlyEnoughPays()
	{
		var h = Adventure();
		h.Do("click Sprout");
		// The header's energy, after its first refill tick; Level1 costs 2.
		var player = h.Find("PlayerManager").GetComponent<PlayerManager>();
		player.nangluong = 1;
		h.Do("click Level1");
		Assert.Equal("SelectLevel", h.Scene);
		Assert.Contains("Not enough energy.", h.Find("TutMessage").GetComponentsInChildren<Text>().Select(t => t.text));
		Assert.Equal(1, player.nangluong);

		player.nangluong = 2;
		h.Do("click Level1");
		Assert.Equal("Loading", h.Scene);
		Assert.Equal(0, Energy(h));
		h.NoErrors();
	}
}
