// The jobs in the Main scene: the new game and its starter pick, the menu, the Pokidex, the
// invite and mail panels, the header, and the main tutorial.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets its own save folder through Harness, and a test that restarts the game passes the
/// same folder back in (h.dir) so the restart reads the files the first run wrote.
/// </summary>
public class MainTests
{
	/// <summary>
	/// A fresh save folder and a new game picked from slot 3, so Bubby ("1bubby") is the only
	/// monster owned and the only Pokidex entry seen, which the tests below rely on.
	/// </summary>
	static Harness NewGame()
	{
		var h = new Harness();
		h.NewGame(3);
		return h;
	}

	/// <summary>
	/// LoadScene only switches on a later frame, so the settle run lets the new scene's start-up
	/// code finish before anything is read.
	/// </summary>
	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.Run(Commands.settle);
	}

	/// <summary>
	/// The menu buttons are checked through interactable, which goes false while the panel each one
	/// opens is shown.
	/// </summary>
	static Button Btn(Harness h, string name) { return h.Find(name).GetComponent<Button>(); }

	/// <summary>The text of every toast the header's TutMessage shows now.</summary>
	static string[] Toasts(Harness h)
	{
		// Without includeInactive, GetComponentsInChildren skips hidden objects, so only toasts on
		// screen are returned; an array allows several stacked toasts.
		return h.Find("TutMessage").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
	}

	[Fact]
	public void NewGameClearsTheTeamAndThePickedStarterIsSaved()
	{
		var h = new Harness();
		// The in-memory team and tutorial state are dirtied first, so the asserts below can show
		// that Play resets both.
		DataManager.docPlayerInfo.Root.Element("MyTeam").Element("Pos1").SetAttributeValue("id", "1leafy");
		PlayerPrefs.SetInt("StateTut", -1);
		h.Do("click btnPlay");
		Assert.Equal(0, PlayerPrefs.GetInt("StateTut"));
		// h.Basic.Parent is the root of PlayerInfo.xml read from disk, so this proves Play also
		// saved the emptied slot.
		Assert.Equal("", h.Basic.Parent.Element("MyTeam").Element("Pos1").Attribute("id").Value);
		Assert.True(h.Active("PanelStartGame"));
		// Each starter card reads as "name hp atk", in slot order 1 to 3.
		Assert.Equal(new[] { "Leafy 300 30", "Flamy 260 36", "Bubby 340 28" }, new[] { 1, 2, 3 }.Select(i =>
			h.Text("Pos" + i + "/txtNamePoki") + " " + h.Text("Pos" + i + "/txtHp") + " " + h.Text("Pos" + i + "/txtAtk")));
		Assert.Equal("Strikes one enemy with a heavy blow.", h.Text("Pos3/txtDes"));
		Assert.False(h.Active("goTips"));

		h.Do("click Pos3/btnPos3");
		h.Do(Harness.confirm);
		Assert.False(h.Active("PanelStartGame"));
		Assert.True(h.Active("goTips"));
		Assert.Equal("You have chosen bubby", h.Text("TutMessage/goRoot/txtContent"));
		// Single() also asserts that the pick added exactly one monster, at level 0 of 20.
		var poki = h.Save("Poki.xml").Root.Elements().Single();
		Assert.Equal(new[] { "1bubby", "0", "20" }, new[] { "id", "level", "maxlevel" }.Select(a => poki.Attribute(a).Value));
		var seen = h.Save("Pokidex.xml").Root.Elements().Where(x => x.Attribute("state").Value == "1").Select(x => x.Attribute("id").Value);
		Assert.Equal(new[] { "1bubby" }, seen);
		// The -5 default tells an unset key from one saved as 0, so each tutorial key must have
		// been written as 0.
		foreach (var key in new[] { "StateTutItemGamePlay", "StateTut", "StateTutMyTeam", "StateTutPokiGamePlay", "StateTutFossil", "StateSelectStage" })
			Assert.Equal(0, PlayerPrefs.GetInt(key, -5));
		h.NoErrors();
	}

	[Fact]
	public void StarterPickNeedsTheReleaseOnTheButtonAndTheHoldNeedsItsTime()
	{
		var h = new Harness();
		h.Do("click btnPlay", "click Pos2/btnPos2");
		// idSelect is counted from zero: slot 2 gives 1.
		Assert.Equal(1, h.Find("PanelStartGame").GetComponent<PanelStartGame>().idSelect);
		// The finger slides off the confirm button before the release: nothing is chosen.
		h.Do("send ButtonStartGame OnMouseDown", "send ButtonStartGame OnMouseDrag");
		// The pointer moves over another button, so the next drag message reports the finger off
		// the confirm button.
		Input.MouseMove(h.Find("btnMyTeam").transform.position);
		h.Find("ButtonStartGame").SendMessage("OnMouseDrag");
		h.Do("send ButtonStartGame OnMouseUp");
		Assert.True(h.Active("PanelStartGame"));
		Assert.False(h.Save("Poki.xml").Root.HasElements);

		var info = h.Find("TutPokiInfo");
		// A tap shorter than the hold time opens nothing.
		h.Do("drag Pos2/btnPos2 Pos2/btnPos2", "wait 1");
		Assert.Equal(0f, info.transform.localScale.x);
		// A press with no release, held for a second, opens the panel at full scale on slot 2's
		// monster.
		h.Do("send Pos2/btnPos2 OnPointerDown", "wait 1");
		Assert.Equal(1f, info.transform.localScale.x);
		Assert.Equal("Flamy", h.Text("TutPokiInfo/txtName"));
		h.NoErrors();
	}

	[Fact]
	public void MenuLoadsItsScenesAfterTheClickAndAdventureWaitsForATeam()
	{
		var h = NewGame();
		// The new game leaves every team slot empty, so Adventure is disabled and a click leaves
		// the scene unchanged even after two seconds.
		Assert.False(Btn(h, "btnAdventure").interactable);
		h.Do("click btnAdventure", "wait 2");
		Assert.Equal("Main", h.Scene);
		h.NoErrors();

		Btn(h, "btnStorage").Click();
		// One frame after the click the scene is still Main; only after about a second does the
		// load happen.
		Host.Frame();
		Assert.Equal("Main", h.Scene);
		Host.Run(1.1f);
		Assert.Equal("Stograge", h.Scene);

		Load("Main");
		h.Do("click btnMyTeam", "wait 1");
		Assert.Equal("MyTeam", h.Scene);

		// Filling Pos2 alone, in memory, is enough: after the reload Adventure is enabled although
		// Pos1 stays empty.
		DataManager.docPlayerInfo.Root.Element("MyTeam").Element("Pos2").SetAttributeValue("id", "1bubby");
		Load("Main");
		Assert.True(Btn(h, "btnAdventure").interactable);
		h.Do("click btnAdventure", "wait 1");
		Assert.Equal("SelectStage", h.Scene);
	}

	[Fact]
	public void PokidexListsEverySpeciesFiltersAndShowsTheEvolutionLine()
	{
		var h = NewGame();
		h.Do("click btnPokidex");
		Assert.False(Btn(h, "btnPokidex").interactable);
		var cells = h.Find("grid/content").GetComponentsInChildren<ItemPokidex>();
		// One cell per entry in Pokidex.xml; only the starter, No.007, has its picture enabled.
		Assert.Equal(h.Save("Pokidex.xml").Root.Elements().Count(), cells.Length);
		Assert.Equal(new[] { "No.007" }, cells.Where(c => c.imgPoki.enabled).Select(c => c.txtNumber.text));
		// The first cell is unseen, so its type icon is the unknown one; the info side opens on
		// Leafy.
		Assert.Equal("Images/Texture/item_unknow", cells[0].imgType.sprite.name);
		Assert.Equal("Leafy", h.Text("Info2/txtName"));

		h.Do("click btnWater");
		Assert.Equal(new[] { "No.007", "No.008", "No.009", "No.014", "No.015" }, h.Find("grid/content").GetComponentsInChildren<ItemPokidex>().Select(c => c.txtNumber.text));
		// The first matching clone is the water list's first cell, Bubby.
		h.Do("click ItemPokidex(Clone)");
		Assert.Equal(new[] { "Bubby", "340", "28", "Strikes one enemy with a heavy blow." },
			new[] { "txtName", "txtHp", "txtAtk", "txtMota" }.Select(t => h.Text("Info2/" + t)));
		// The evolution line shows three numbers; only the first, already seen, has its picture
		// enabled.
		Assert.Equal(new[] { "No.007", "No.008", "No.009" }, new[] { 1, 2, 3 }.Select(i => h.Text("Info2/btnPos" + i + "/txtNumber")));
		Assert.True(h.Find("Info2/btnPos1").GetComponent<ItemPokidex>().imgPoki.enabled);
		Assert.False(h.Find("Info2/btnPos2").GetComponent<ItemPokidex>().imgPoki.enabled);
		// A line of two leaves the third slot hidden.
		h.Find("grid/content").transform.GetChild(13).GetComponent<Button>().Click();
		Assert.Equal("Drippy", h.Text("Info2/txtName"));
		Assert.False(h.Active("Info2/btnPos3"));
		h.Do("click btnAll");
		Assert.Equal(15, h.Find("grid/content").GetComponentsInChildren<ItemPokidex>().Length);

		h.Do("drag Info2/btnPos2 Info2/btnPos2", "wait 1");
		Assert.Equal(0f, h.Find("TutPokiInfo").transform.localScale.x);
		// The panel opens on the first of the held slot's line.
		h.Do("send Info2/btnPos2 OnPointerDown", "wait 1", "send Info2/btnPos2 OnPointerUp");
		Assert.Equal("Drippy", h.Text("TutPokiInfo/txtName"));
		Assert.Equal("Drippon", h.Text("TutPokiInfo/btnPos2/txtName"));
		// Opened here, the info panel keeps its My Team button hidden.
		Assert.False(h.Active("TutPokiInfo/btnMyTeam"));

		h.Do("click PanelPokidex/btnExit");
		Assert.False(h.Active("PanelPokidex"));
		Assert.True(Btn(h, "btnPokidex").interactable);
		h.Do("click btnPokidex");
		// After closing and reopening, the grid has 15 children again rather than 30, so the cells
		// are not built twice.
		Assert.Equal(15, h.Find("grid/content").transform.childCount);
		h.NoErrors();
	}

	[Fact]
	public void InviteAndMailOpenOnceAndClose()
	{
		var h = NewGame();
		foreach (var name in new[] { "Invite", "Mail" })
		{
			h.Do("click btn" + name);
			Assert.True(h.Active("Panel" + name));
			Assert.False(Btn(h, "btn" + name).interactable);
			h.Do("click Panel" + name + "/btnExit");
			Assert.False(h.Active("Panel" + name));
			Assert.True(Btn(h, "btn" + name).interactable);
		}
		h.NoErrors();
	}

	[Fact]
	public void HeaderShowsTheSaveAndRefusesSpendingBelowZero()
	{
		var h = NewGame();
		// A new game's header: energy shown as MAX, 1000 coins, 50 gems.
		Assert.Equal(new[] { "MAX", "1000", "50" }, new[] { "txtNangLuong", "txtCoin", "txtDiamond" }.Select(h.Text));
		foreach (var spend in new[] { "ChangeGold -1001 coin Not enough gold.", "ChangeGem -51 diamond Not enough gems.", "ChangeNangLuong -21 nangluong Not enough energy." })
		{
			// A limit of 4 keeps the message text with its spaces: "ChangeGold -1001 coin Not
			// enough gold." gives ChangeGold, -1001, coin and "Not enough gold.".
			var p = spend.Split(new[] { ' ' }, 4);
			var before = h.Basic.Attribute(p[2]).Value;
			// Coins and gems are asked for one more than held (1001 against 1000, 51 against 50);
			// the toast must show and the saved value stay the same.
			h.Do("send PlayerManager " + p[0] + " " + p[1]);
			Assert.Contains(p[3], Toasts(h));
			Assert.Equal(before, h.Basic.Attribute(p[2]).Value);
		}
		// Spending exactly all is allowed: 1000 - 1000 = 0 in the save and in the header.
		h.Do("send PlayerManager ChangeGold -1000");
		Assert.Equal("0", h.Basic.Attribute("coin").Value);
		Assert.Equal("0", h.Text("txtCoin"));
		h.NoErrors();
	}

	[Fact]
	public void EnergyRefillsEvery180SecondsAndForTheTimeAway()
	{
		var first = NewGame();
		var save = first.Save("PlayerInfo.xml");
		save.Root.Element("Basic").SetAttributeValue("nangluong", 5);
		save.Root.Element("Basic").SetAttributeValue("last_time", "");
		save.Save(Path.Combine(first.dir, "PlayerInfo.xml"));
		var h = new Harness(first.dir);
		h.Do("click btnPlay");
		var player = h.Find("PlayerManager").GetComponent<PlayerManager>();
		// The first tick gives one and starts the countdown, shown 3 seconds in 10.
		Assert.Equal(6, player.nangluong);
		Assert.Equal("03:00", h.Text("txtNangLuong"));
		h.Do("wait 2");
		// After the countdown the header shows count over cap.
		Assert.Equal("6/20", h.Text("txtNangLuong"));
		h.Do("wait 178");
		// Two plus 178 seconds make the 180 of one tick: 6 becomes 7.
		Assert.Equal(7, player.nangluong);
		// Energy bought below the cap restarts the countdown, at the same pace.
		h.Do("click btnNangLuong", "click ItemShop(Clone)/btnBuy", "click PanelShop/btnExit", "wait 200");
		Assert.Equal(18, player.nangluong);
		h.NoErrors();

		save = h.Save("PlayerInfo.xml");
		save.Root.Element("Basic").SetAttributeValue("nangluong", 5);
		// Thirty minutes at one per three minutes is ten ticks: 5 + 10 = 15.
		save.Root.Element("Basic").SetAttributeValue("last_time", DateTime.UtcNow.AddMinutes(-30).ToString());
		save.Save(Path.Combine(h.dir, "PlayerInfo.xml"));
		// The half hour away gives ten, counted once: loading Main after Start adds nothing more.
		h = new Harness(h.dir);
		// This is read from disk right after start-up, so the offline refill is applied and saved
		// before Play.
		Assert.Equal("15", h.Basic.Attribute("nangluong").Value);
		h.Do("click btnPlay");
		Assert.Equal("15", h.Basic.Attribute("nangluong").Value);
		// Never past the cap.
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("last_time", DateTime.UtcNow.AddMinutes(-90).ToString());
		h.Do("click btnBack");
		Assert.Equal("20", h.Basic.Attribute("nangluong").Value);
		// A saved cap above the header's own refills up to the saved one.
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("max_nangluong", 30);
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("last_time", DateTime.UtcNow.AddMinutes(-90).ToString());
		h.Do("click btnBack");
		// With a saved cap of 30, 20 + 30 = 50 is held at 30.
		Assert.Equal("30", h.Basic.Attribute("nangluong").Value);
		// Six minutes in a scene tick in two, a spend saves them, and the next load adds nothing for that time.
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("nangluong", 5);
		h.Do("click btnBack");
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("last_time", DateTime.UtcNow.AddMinutes(-6).ToString());
		h.Do("wait 300", "send PlayerManager ChangeNangLuong -1", "click btnBack");
		// Traced: 5 + 2 ticks - 1 spent = 6.
		Assert.Equal("6", h.Basic.Attribute("nangluong").Value);
		h.NoErrors();
	}

	[Fact]
	public void BackReloadsMainAndSettingsOpens()
	{
		var h = NewGame();
		h.Do("click goSetting/panel/btnExit");
		// Settings start shown; their exit scales the panel to zero and btnSetting restores it and
		// its inner panel.
		Assert.Equal(Vector3.zero, h.Find("goSetting").transform.localScale);
		h.Do("click btnSetting");
		Assert.Equal(Vector3.one, h.Find("goSetting").transform.localScale);
		Assert.Equal(Vector3.one, h.Find("goSetting/panel").transform.localScale);

		h.Do("click btnPokidex", "click btnBack");
		Assert.Equal("Main", h.Scene);
		// Back reloads Main, so a panel opened before it is closed again.
		Assert.False(h.Active("PanelPokidex"));
		h.NoErrors();
	}

	[Fact]
	public void MainTutorialWelcomesThenPointsToMyTeamAndSkipIsKept()
	{
		var h = NewGame();
		Assert.Equal("Welcome, trainer! Your first monster is waiting for you.", h.Text("txtTut"));
		Assert.True(h.Active("imgShadow"));
		h.Do("click btnNext");
		// btnNext moves the main tutorial from step 0 to step 1.
		Assert.Equal(1, PlayerPrefs.GetInt("StateTut"));
		Assert.Equal("Open My Team and put your monster in a team slot.", h.Text("txtTut"));
		Assert.False(h.Active("btnNext"));
		h.NoErrors();
		// In step 1 a tap on imgLand opens My Team.
		h.Do("click imgLand", "wait 1");
		Assert.Equal("MyTeam", h.Scene);

		h = NewGame();
		h.Do("click btnSkip");
		// Skip saves -1, and the restart on the same folder keeps the tutorial hidden.
		Assert.Equal(-1, PlayerPrefs.GetInt("StateTut"));
		Assert.False(h.Active("TutBegin"));
		h = new Harness(h.dir);
		h.Do("click btnPlay");
		Assert.False(h.Active("TutBegin"));
		h.NoErrors();
	}

	[Fact]
	public void MainTutorialAdventureStepEndsItAndOpensSelectStage()
	{
		var h = NewGame();
		// Setting the step and reloading Main jumps straight to the Adventure step.
		PlayerPrefs.SetInt("StateTut", 2);
		Load("Main");
		Assert.Equal("Your team is ready. Tap Adventure to start your journey!", h.Text("txtTut"));
		Assert.False(h.Active("btnSkip"));
		h.Do("wait 1");
		Assert.True(h.Active("goHand"));
		h.Do("click imgLand", "wait 1");
		Assert.Equal(-1, PlayerPrefs.GetInt("StateTut"));
		// Ending the tutorial writes StateTutPokiGamePlay as 0, not just leaves it unset (the -5
		// default).
		Assert.Equal(0, PlayerPrefs.GetInt("StateTutPokiGamePlay", -5));
		Assert.Equal("SelectStage", h.Scene);
	}
}
