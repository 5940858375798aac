// The battle in the GamePlay scene: the start from SelectLevel, swaps and the turn's action,
// the clock, the enemy's turn and its move search, the match search, damage by type, winning,
// losing, pausing, the battle tutorials and the R key. Tiles are named by the cell they were dealt
// to and keep the name as they move, so a cell's tile is found through GamePlayManager.ListItem.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
	static Harness Battle(Harness h, string level, params string[] team) { return h.Battle(level, team); }

	static GamePlayManager Board(Harness h) { return h.Find("GamePlayManager").GetComponent<GamePlayManager>(); }
	static TeamPos Unit(Harness h, string path) { return h.Find(path).GetComponent<TeamPos>(); }
	static int[] Types(Harness h) { return Board(h).ListItem.Select(i => i.type).ToArray(); }
	static bool IsPlayer { get { return (bool)typeof(GamePlayManager).GetField("isPlayer", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); } }

	/// <summary>Runs frames until the condition holds (at most a minute of play).</summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1200 && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	/// <summary>A board of the three base types in turn (no line, and with six types no scoring swap),
	/// then the given cell/type pairs.</summary>
	static void Set(Harness h, int[] types, params int[] cellTypes)
	{
		var board = Board(h).ListItem;
		for (int i = 0; i < 56; i++) board[i].type = types[(i % 7 + (types.Length == 6 ? 3 : 2) * (i / 7)) % types.Length];
		for (int i = 0; i < cellTypes.Length; i += 2) board[cellTypes[i]].type = cellTypes[i + 1];
	}

	/// <summary>Tiles of the type at cells 0, 1 and 9: swapping cells 9 and 2 makes a line on the bottom row.</summary>
	static void Line(Harness h, int type)
	{
		Set(h, new[] { 0, 1, 2, 4, 5 }.Where(t => t != type).Take(3).ToArray(), 0, type, 1, type, 9, type);
	}

	static string Drag(Harness h, int a, int b)
	{
		return "drag Grid/" + Board(h).ListItem[a].name + " Grid/" + Board(h).ListItem[b].name;
	}

	/// <summary>Cells in a line of three or more on a 7 x 8 type array.</summary>
	static int Lines(int[] t)
	{
		var hit = new bool[56];
		for (int i = 0; i < 56; i++)
		{
			if (i % 7 < 5 && t[i] == t[i + 1] && t[i] == t[i + 2]) hit[i] = hit[i + 1] = hit[i + 2] = true;
			if (i < 42 && t[i] == t[i + 7] && t[i] == t[i + 14]) hit[i] = hit[i + 7] = hit[i + 14] = true;
		}
		return hit.Count(x => x);
	}

	static int Swapped(int[] t, Item a, Item b)
	{
		var s = (int[])t.Clone();
		s[a.y * 7 + a.x] = b.type;
		s[b.y * 7 + b.x] = a.type;
		return Lines(s);
	}

	[Fact]
	public void TheBattleStartsFromSelectLevelWithTheSavedTeamTheLevelsEnemiesAndTheClock()
	{
		var h = new Harness();
		h.NewGame(1);
		h.Do("click btnMyTeam", "wait 1", "click ItemMyTeam(Clone)",
			"click Pos1", "click btnBack", "click btnAdventure", "wait 1", "click Sprout", "wait 1", "click Level1", "wait 5");
		Assert.Equal("GamePlay", h.Scene);
		Assert.True(h.Active("StartGame"));
		Assert.Equal(new[] { "Lv: 0", "Level 1", "Mossy", "Emby", "Drippy" },
			new[] { "Team1/Pos1/txtLevel", "txtMap", "Team2/Pos1/txtLevel", "Team2/Pos2/txtLevel", "Team2/Pos3/txtLevel" }.Select(h.Text));
		Assert.Equal("Leafy", Unit(h, "Team1/Pos1").info.Name);
		Assert.False(h.Active("Team1/Pos2") || h.Active("Team1/Pos3"));
		Assert.Equal(new[] { 300, 220 }, new[] { Unit(h, "Team1/Pos1").Hp, Unit(h, "Team2/Pos3").Hp });
		Assert.All(new[] { "1mossy", "1emby", "1drippy" }, id =>
			Assert.Equal("1", h.Save("Pokidex.xml").Root.Elements().First(x => x.Attribute("id").Value == id).Attribute("state").Value));

		// After the countdown the first battle's tutorial shows; skipped, "your turn" starts the 15 s clock.
		h.Do("wait 2");
		Assert.False(h.Active("StartGame"));
		Assert.True(h.Active("TutGamePlay"));
		Assert.False(h.Active("goClock"));
		h.Do("click TutGamePlay/btnSkip", "wait 0.8");
		Assert.True(h.Active("goClock"));
		Assert.Equal("15s", h.Text("txtCountDown"));
		h.Do("wait 1");
		Assert.Equal("14s", h.Text("txtCountDown"));
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY));
		h.NoErrors();
	}

	[Fact]
	public void TheClockCountsFifteenSecondsThenPassesTheTurn()
	{
		var h = Battle(new Harness(), "Level1", "1leafy");
		Assert.Equal("15s", h.Text("txtCountDown"));
		h.Do("wait 9");
		Assert.Equal("06s", h.Text("txtCountDown"));
		Assert.True(IsPlayer);
		h.Do("wait 6");
		Assert.False(IsPlayer);
		Assert.False(h.Active("goClock"));
		h.NoErrors();
	}

	[Fact]
	public void AClockRunningOutDuringASwapPassesTheTurnOnceTheSwapHasGoneBack()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		Line(h, 3);
		var tiles = Board(h).ListItem.ToArray();
		Until(() => h.Text("txtCountDown") == "01s");
		// The swap starts just before the zero tick and goes back after it.
		Host.Run(0.85f);
		h.Do(Drag(h, 3, 4));
		Assert.Equal(tiles, Board(h).ListItem);
		Assert.True(IsPlayer);
		h.Do("wait 1");
		Assert.False(IsPlayer);
		h.NoErrors();
	}

	[Theory]
	[InlineData("1flamy", 146)]
	[InlineData("1leafy", 170)]
	[InlineData("1bubby", 186)]
	public void AnAttackLineClearsRefillsAndHitsTheLeaderByType(string attacker, int mossyHp)
	{
		var h = Battle(new Harness(), "Level1", attacker);
		Line(h, 3);
		var tiles = new[] { 0, 1, 9 }.Select(i => Board(h).ListItem[i]).ToArray();
		h.Do(Drag(h, 9, 2), "wait 1");
		// The line's tiles are refilled into the top cells of their columns; the bar shows the attack.
		Assert.Equal(new[] { 49, 50, 51 }, tiles.Select(t => t.y * 7 + t.x).OrderBy(i => i));
		Assert.True(tiles.All(t => t.isEnable));
		Assert.Equal("x3", h.Text("ListItemAction1/ItemAction1/txtValue"));
		h.Do("wait 1");
		// Atk x 1 (three tiles) x the type factor on Mossy (leaf): fire 1.5, leaf 1, water 0.5.
		Assert.Equal(mossyHp, Unit(h, "Team2/Pos1").Hp);
		Assert.Equal(new[] { 180, 220 }, new[] { Unit(h, "Team2/Pos2").Hp, Unit(h, "Team2/Pos3").Hp });
		h.Do("wait 1");
		Assert.False(IsPlayer);
		h.NoErrors();
	}

	[Fact]
	public void ASwapWithoutALineSwapsBackAndOnlyNeighboursSwap()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		Line(h, 3);
		var before = Types(h);
		var tiles = Board(h).ListItem.ToArray();
		h.Do(Drag(h, 3, 4), "wait 1");
		Assert.Equal(before, Types(h));
		Assert.Equal(tiles, Board(h).ListItem);
		Assert.Equal(new Vector3(3 - 3, 0, 0), tiles[3].transform.localPosition);
		Assert.True(IsPlayer);
		// Cells 0 and 2 are not neighbours: the second becomes the selection, the first stays put.
		h.Do(Drag(h, 0, 2), "wait 1");
		Assert.Equal(before, Types(h));
		Assert.Equal(tiles[2], Board(h).selectSwap1);
		Assert.Equal(200, Unit(h, "Team2/Pos1").Hp);
		h.NoErrors();
	}

	[Fact]
	public void HeartsHealTheActingMonsterAndGoldPaysCoins()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		var flamy = Unit(h, "Team1/Pos1");
		flamy.Hp = 100;
		// Swapping cells 9 and 2 makes hearts on the bottom row and gold on the row above.
		Set(h, new[] { 0, 1, 2 }, 0, 4, 1, 4, 9, 4, 2, 5, 7, 5, 8, 5);
		h.Do(Drag(h, 9, 2), "wait 1");
		Assert.Equal(new[] { "x3", "x3" }, new[] { h.Text("ListItemAction1/ItemAction1/txtValue"), h.Text("ListItemAction1/ItemAction2/txtValue") });
		h.Do("wait 2");
		// Three hearts heal round(3 x 260 / 20) = 39; three gold pay 10 each.
		Assert.Equal(139, flamy.Hp);
		Assert.Equal("30", h.Text("GamePlayAction/txtCoin"));
		Assert.False(IsPlayer);
		h.NoErrors();
	}

	[Fact]
	public void SkillTilesFillTheGaugeAndAFullGaugeCastsTheSkill()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		var flamy = Unit(h, "Team1/Pos1");
		// Leaf tiles charge a fire monster 3 each.
		Line(h, 0);
		h.Do(Drag(h, 9, 2), "wait 2");
		Assert.Equal(9, flamy.No);
		Assert.Equal(0.09f, flamy.progressSkill.fillAmount, 3);
		Until(() => IsPlayer && h.Active("goClock"));
		h.Do("wait 1");

		// Fire tiles charge it 10 each: 80 + 30 fills the gauge and Flamy strikes every enemy,
		// (atk 36 + dame 20) x the type factor: leaf 1.5, fire 1, water 0.5.
		flamy.No = 80;
		Line(h, 1);
		h.Do(Drag(h, 9, 2), "wait 2");
		Assert.Equal(0, flamy.No);
		Assert.True(h.Active("EffSkill/content"));
		h.Do("wait 2.5");
		Assert.Equal(new[] { 200 - 84, 180 - 56, 220 - 28 }, new[] { 1, 2, 3 }.Select(i => Unit(h, "Team2/Pos" + i).Hp));
		h.NoErrors();
	}

	[Fact]
	public void SearchTypeMarksEveryRunOfThreeOrMoreOnce()
	{
		var h = Battle(new Harness(), "Level1", "1leafy");
		var t = Enumerable.Range(0, 56).Select(i => 10 + i).ToArray();
		foreach (var i in new[] { 0, 1, 2, 3 }) t[i] = 1;            // a row of four
		foreach (var i in new[] { 10, 17, 24, 11, 12 }) t[i] = 2;    // an L: a column and a row of three sharing cell 10
		foreach (var i in new[] { 6, 13, 20, 27 }) t[i] = 4;         // a column of four
		foreach (var i in new[] { 38, 45, 52 }) t[i] = 5;            // a second column, further up the L's column
		foreach (var i in new[] { 40, 41, 47 }) t[i] = 3;            // no line
		var search = typeof(GamePlayManager).GetMethod("SearchType", BindingFlags.Instance | BindingFlags.NonPublic);
		var args = new object[] { t };
		search.Invoke(Board(h), args);
		var marked = ((int[])args[0]).Select((v, i) => v == -1 ? i : -1).Where(i => i >= 0);
		Assert.Equal(new[] { 0, 1, 2, 3, 6, 10, 11, 12, 13, 17, 20, 24, 27, 38, 45, 52 }, marked);
		h.NoErrors();
	}

	[Fact]
	public void TheEnemyPlaysTheSwapItsSearchPrefersAndDealsAgainWithoutOne()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		var search = typeof(GamePlayManager).GetMethod("GetItemSwap", BindingFlags.Instance | BindingFlags.NonPublic);
		// An attack swap (cells 9 and 2) and a heart swap (cells 51 and 44): attack first while healthy,
		// hearts first under a tenth of the health bar.
		Set(h, new[] { 0, 1, 2 }, 0, 3, 1, 3, 9, 3, 42, 4, 43, 4, 51, 4);
		var pair = (System.Collections.Generic.List<Item>)search.Invoke(Board(h), null);
		Assert.Equal(new[] { 2, 9 }, pair.Select(i => i.y * 7 + i.x).OrderBy(i => i));
		Unit(h, "Team1/Pos1").progress.fillAmount = 0.05f;
		pair = (System.Collections.Generic.List<Item>)search.Invoke(Board(h), null);
		Assert.Equal(new[] { 44, 51 }, pair.Select(i => i.y * 7 + i.x).OrderBy(i => i));

		// No swap scores on six types in turn: the board is dealt again, with no line and a swap found.
		Set(h, new[] { 0, 1, 2, 3, 4, 5 });
		var dealt = Types(h);
		pair = (System.Collections.Generic.List<Item>)search.Invoke(Board(h), null);
		Assert.NotEqual(dealt, Types(h));
		Assert.Equal(0, Lines(Types(h)));
		Assert.True(Swapped(Types(h), pair[0], pair[1]) > 0);

		// The enemy's turn, after the player's gold line: it highlights the attack swap, plays it a
		// second later, and Emby (the second enemy acts first; fire, atk 24) hits Flamy (fire) for 24.
		Unit(h, "Team1/Pos1").progress.fillAmount = 1;
		Set(h, new[] { 0, 1, 2 }, 0, 5, 1, 5, 9, 5);
		h.Do(Drag(h, 9, 2));
		Until(() => !IsPlayer);
		Set(h, new[] { 0, 1, 2 }, 0, 3, 1, 3, 9, 3);
		var tiles = new[] { 2, 9 }.Select(i => Board(h).ListItem[i]).ToArray();
		h.Do("wait 1.2");
		Assert.Equal(tiles.OrderBy(t => t.name), new[] { Board(h).selectSwap1, Board(h).selectSwap2 }.OrderBy(t => t.name));
		h.Do("wait 3");
		Assert.Equal("x3", h.Text("ListItemAction2/ItemAction1/txtValue"));
		Assert.Equal(236, Unit(h, "Team1/Pos1").Hp);
		Until(() => IsPlayer);
		h.NoErrors();
	}

	/// <summary>Three worn-down enemies and a nearly full gauge: Flameking's fire line casts its skill on
	/// all three. The enemies' turn starts while they fall and ends after the win (gold only, which no
	/// skill check stops).</summary>
	static Harness Win(Harness h, string level, params string[] team)
	{
		Battle(h, level, team);
		foreach (var i in new[] { 1, 2, 3 }) Unit(h, "Team2/Pos" + i).Hp = 30;
		Unit(h, "Team1/Pos1").No = 90;
		Line(h, 1);
		h.Do(Drag(h, 9, 2));
		Until(() => !IsPlayer);
		Set(h, new[] { 0, 1, 2 }, 0, 5, 1, 5, 9, 5);
		Until(() => h.Active("PanelComplete"));
		h.Do("wait 1");
		return h;
	}

	static XElement Poki(Harness h, string id) { return h.Save("Poki.xml").Root.Elements().First(x => x.Attribute("id").Value == id); }

	[Fact]
	public void WinningCountsUpSavesExpAndDropsAndNextPaysForTheNextLevel()
	{
		var h = new Harness();
		foreach (var f in DataManager.docFossil.Root.Elements()) f.SetAttributeValue("count", 2);
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, -1);
		Win(h, "Level1", "3flameking");
		var drops = h.Find("GamePlayAction").GetComponentsInChildren<VatPham>(true).Select(v => v.element.Name.ToString()).ToArray();
		h.Do("wait 6");
		Assert.Equal("Level 1", h.Text("txtMap"));
		Assert.Matches("^00:[01][0-9]s$", h.Text("PanelComplete/content/txtTime"));
		Assert.Equal(new[] { "50", "40" }, new[] { h.Text("PanelComplete/content/txtCoin"), h.Text("PanelComplete/content/txtExp") });
		Assert.Equal(new[] { "40", "0" }, new[] { Poki(h, "3flameking").Attribute("exp").Value, Poki(h, "3flameking").Attribute("level").Value });
		Assert.Equal("1050", h.Basic.Attribute("coin").Value);
		// Each egg is a new owned monster; each fossil adds one, and a third one shows the fossil tutorial.
		Assert.Equal(1 + drops.Count(d => d == "Poki"), h.Save("Poki.xml").Root.Elements().Count());
		Assert.Equal(42 + drops.Count(d => d != "Poki"), h.Save("Fossil.xml").Root.Elements().Sum(f => int.Parse(f.Attribute("count").Value)));
		Assert.Contains("Poki", drops);
		Assert.True(h.Active("TutGamePlayFossil"));
		Assert.Equal("x3", h.Text("TutGamePlayFossil/txtCount"));
		Assert.Equal(1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL));
		h.Do("click TutGamePlayFossil/btnSkip");
		Assert.False(h.Active("TutGamePlayFossil"));
		var level = h.Save("SelectLevel.xml").Root.Element("Sprout").Element("Normal");
		Assert.InRange(int.Parse(level.Element("Level1").Attribute("star").Value), 1, 3);

		h.Do("click btnNextLevel");
		Assert.Equal("Loading", h.Scene);
		Assert.Equal("1", h.Save("SelectLevel.xml").Root.Element("Sprout").Element("Normal").Element("Level2").Attribute("state").Value);
		Assert.Equal("Level2", PlayerPrefs.GetString("level"));
		Assert.Equal("18", h.Basic.Attribute("nangluong").Value);
		h.NoErrors();
	}

	[Fact]
	public void WinningTheLastLevelLevelsUpAndNextOpensTheNextDifficultyAndWorld()
	{
		var h = new Harness();
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, -1);
		// Level 1 was played first in this run.
		Battle(h, "Level1", "3flameking");
		Win(h, "Level3");
		h.Do("wait 1");
		// 120 exp: level 0 needs 100, so level 1 with 20 over.
		Assert.Equal("Lv: 1", h.Text("Team1/Pos1/txtLevel"));
		Assert.Equal(new[] { "20", "1" }, new[] { Poki(h, "3flameking").Attribute("exp").Value, Poki(h, "3flameking").Attribute("level").Value });
		h.Do("click btnNextLevel");
		Assert.Equal("SelectLevel", h.Scene);
		var save = h.Save("SelectLevel.xml").Root;
		Assert.Equal(new[] { "1", "1", "true", "1" }, new[] { save.Element("Sprout").Element("Hard").Attribute("state").Value,
			save.Element("Sprout").Element("Hard").Element("Level1").Attribute("state").Value,
			save.Element("Volcano").Attribute("state").Value, save.Element("Volcano").Element("Normal").Attribute("state").Value });
		Assert.Equal(new[] { "Hard", "Level1" }, new[] { PlayerPrefs.GetString("stage"), PlayerPrefs.GetString("level") });

		// The last world has no world after it: its last Normal level opens its Hard alone.
		PlayerPrefs.SetString("map", "Volcano");
		Win(h, "Level3");
		h.Do("click btnNextLevel");
		Assert.Equal("SelectLevel", h.Scene);
		Assert.Equal("1", h.Save("SelectLevel.xml").Root.Element("Volcano").Element("Hard").Attribute("state").Value);
		h.NoErrors();
	}

	[Theory]
	[InlineData("btnAgain", 0, "Main", "Level1")]
	[InlineData("btnAgain", 20, "Loading", "Level1")]
	[InlineData("btnLeave", 20, "SelectStage", "Level2")]
	public void AgainPaysTheLevelsEnergyAndLeaveGoesToSelectStage(string button, int energy, string scene, string level)
	{
		var h = new Harness();
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("nangluong", energy);
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, -1);
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, -1);
		Win(h, "Level1", "3flameking");
		h.Do("click " + button);
		Assert.Equal(scene, h.Scene);
		Assert.Equal(energy == 20 && button == "btnAgain" ? "18" : energy + "", h.Basic.Attribute("nangluong").Value);
		Assert.Equal("1", h.Save("SelectLevel.xml").Root.Element("Sprout").Element("Normal").Element("Level2").Attribute("state").Value);
		Assert.Equal(level, PlayerPrefs.GetString("level"));
		h.NoErrors();
	}

	/// <summary>The player's gold line passes the turn; the enemy's attack line finishes Leafy.</summary>
	static void Fall(Harness h)
	{
		Unit(h, "Team1/Pos1").Hp = 5;
		Set(h, new[] { 0, 1, 2 }, 0, 5, 1, 5, 9, 5);
		h.Do(Drag(h, 9, 2));
		Until(() => !IsPlayer);
		Set(h, new[] { 0, 1, 2 }, 0, 3, 1, 3, 9, 3);
		Until(() => h.Active("PanelGameOver"));
	}

	[Fact]
	public void LosingOffersARevivalForDiamondsAndLeaveReturnsToMain()
	{
		var h = Battle(new Harness(), "Level1", "1leafy");
		Fall(h);
		h.Do("wait 1");
		Assert.Equal(new[] { "10", "30" }, new[] { h.Text("PanelGameOver/txtDiamond"), h.Text("PanelGameOver/txtCoin") });
		Assert.False(h.Active("Team1/Pos1"));

		// Go on: Leafy is back with half its health, and the player plays on.
		h.Do("click btnGoOn");
		Assert.False(h.Active("PanelGameOver"));
		Assert.True(h.Active("Team1/Pos1"));
		Assert.Equal(150, Unit(h, "Team1/Pos1").Hp);
		Assert.Equal("30", h.Basic.Attribute("diamond").Value);
		h.Do("wait 1");
		Assert.True(IsPlayer);
		Assert.True(h.Active("goClock"));

		Fall(h);
		h.Do("wait 1");
		Assert.Equal("20", h.Text("PanelGameOver/txtDiamond"));
		h.Do("click PanelGameOver/btnLeave");
		Assert.Equal("Main", h.Scene);
		h.NoErrors();
	}

	[Fact]
	public void PauseFreezesTheBattleUntilPlayAndLeaveGoesToSelectStage()
	{
		var h = Battle(new Harness(), "Level1", "1leafy");
		h.Do("click btnPause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(h.Active("PanelPause"));
		Assert.False(h.Active("Grid"));
		var clock = h.Text("txtCountDown");
		h.Do("wait 3");
		Assert.Equal(clock, h.Text("txtCountDown"));
		h.Do("click PanelPause/btnPlay");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(h.Active("Grid"));
		Assert.False(h.Active("PanelPause"));
		Assert.NotEqual(clock, h.Text("txtCountDown"));

		h.Do("key Escape");
		Assert.True(h.Active("PanelPause"));
		h.Do("click PanelPause/btnLeave");
		Assert.Equal("SelectStage", h.Scene);
		Assert.Equal(1f, Time.timeScale);
		h.NoErrors();
	}

	[Fact]
	public void TheTutorialNamesEachTileThenPointsAtASwapThatEndsIt()
	{
		var h = new Harness();
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, 0);
		Battle(h, "Level1", "1flamy");
		var texts = new[] { h.Text("TutGamePlay/txtTut") }.ToList();
		for (int i = 0; i < 5; i++)
		{
			h.Do("click TutGamePlay/btnNext");
			texts.Add(h.Text("TutGamePlay/txtTut"));
		}
		Assert.Equal(new[] { "Leaf", "Fire", "Water", "Atk", "Hp", "Gold" }.Select(s => DataManager.docTut.Root.Element("GamePlay").Element(s).Value), texts);
		// A tile of the step's type is raised and the arrow sits over it.
		var shown = Board(h).ListItem.Where(t => t.spriteItem.sortingOrder == 5).ToArray();
		Assert.Equal(new[] { 5 }, shown.Select(t => t.type));
		Assert.Equal(shown[0].transform.position + new Vector3(0, 0.5f), h.Find("goArrow").transform.position);
		Assert.False(h.Active("goClock"));

		// The sixth step hides the panel and starts the turn, then the hand shows a swap.
		h.Do("click TutGamePlay/btnNext");
		Assert.Equal(Vector3.zero, h.Find("TutGamePlay").transform.localScale);
		h.Do("wait 1");
		Assert.True(h.Active("goClock"));
		Assert.True(h.Active("goHand"));
		var hint = Board(h).ListItem.Where(t => t.spriteItem.sortingOrder == 5).ToArray();
		Assert.Equal(2, hint.Length);
		Assert.True(Swapped(Types(h), hint[0], hint[1]) > 0);
		h.Do("drag Grid/" + hint[0].name + " Grid/" + hint[1].name);
		Assert.False(h.Active("TutGamePlay"));
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY));
		Assert.True(hint.All(t => t.spriteItem.sortingOrder == -5));
		h.NoErrors();
	}

	[Fact]
	public void AWonEggShowsItsTutorialWhoseNextOpensMyTeam()
	{
		var h = new Harness();
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, -1);
		Win(h, "Level1", "3flameking");
		h.Do("wait 5");
		Assert.True(h.Active("TutGamePlayPoki"));
		Assert.Equal(DataManager.docTut.Root.Element("GamePlay").Element("Poki").Value, h.Text("TutGamePlayPoki/txtTut"));
		h.Do("click TutGamePlayPoki/btnNext");
		Assert.Equal("MyTeam", h.Scene);
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY));
		h.NoErrors();
	}

	[Fact]
	public void TheRKeyDealsTheBoardAgainAndPlaysASwapFromIt()
	{
		var h = Battle(new Harness(), "Level1", "1flamy");
		Set(h, new[] { 0, 1, 2, 3, 4, 5 });
		var before = Types(h);
		Input.PressKey(KeyCode.R);
		Host.Frame();
		Assert.NotEqual(before, Types(h));
		Assert.Equal(0, Lines(Types(h)));
		var pair = new[] { Board(h).selectSwap1, Board(h).selectSwap2 };
		Assert.True(Swapped(Types(h), pair[0], pair[1]) > 0);
		Until(() => !IsPlayer);
		h.NoErrors();
	}
}
