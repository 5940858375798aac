// The jobs in the Stograge scene: levelling up by feeding, combining fossils, the skill-upgrade
// list and the fossil tutorial; the upgrades refused for lack of gold and the failed fossil roll.
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the storage scene through the test harness. Play builds a new game with the chosen
/// monsters, fossil counts and tutorial flag, and each test then clicks through the level-feeding
/// grid, the fossil combiner or the skill list. Each test checks both the shown texts and the saved
/// Poki, Fossil and PlayerInfo files. Press stands for holding the upgrade button. The coin checks
/// start from 1000, less each price paid: 948 after 52, 700 after 300, 800 after 200.
/// </summary>
public class StorageTests
{
	/// <summary>Press, hold and release on the shown panel's upgrade button.</summary>
	static readonly string[] press = { "send btnUpgrade OnMouseDown", "send btnUpgrade OnMouseDrag", "send btnUpgrade OnMouseUp" };

	/// <summary>
	/// A new game whose starter is Leafy, the species given added as the game adds them, the fossil
	/// counts battles leave ("Item11=3") and the fossil tutorial flag; the game is then in Main.
	/// </summary>
	static Harness Play(int tutFossil, string[] pokis, params string[] fossils)
	{
		// Creates the harness first, so the DataManager documents exist before monsters and fossil
		// counts are added to them.
		var h = new Harness();
		h.NewGame(1);
		foreach (var id in pokis)
			DataManager.AddPoki(DataManager.listPokidex.First(p => p.Id == id));
		foreach (var f in fossils)
			DataManager.docFossil.Root.Element(f.Split('=')[0]).SetAttributeValue("count", f.Split('=')[1]);
		// Writes the edited fossil document to its save file, which Count later reads back.
		DataManager.docFossil.Save(GlobalGame.pathFossil);
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, tutFossil);
		return h;
	}

	static void Tap(Harness h, Component item)
	{
		item.GetComponent<Button>().Click();
		// The one-second wait lets the panel update before the next tap or check reads it.
		h.Do("wait 1");
	}

	/// <summary>The fossil grid's cell of that kind and level ("Leaf", 1 stands for Item11).</summary>
	static ItemFossil Fossil(Harness h, string kind, int level)
	{
		// Passing true also searches inactive cells. First throws if no cell has that name and
		// level.
		return h.Find("GridFossilElement/content").GetComponentsInChildren<ItemFossil>(true)
			.First(i => i.txtName.text == kind + " Fossil" && i.txtLevel.text == level.ToString());
	}

	static string Count(Harness h, string name) { return h.Save("Fossil.xml").Root.Element(name).Attribute("count").Value; }
	static string Coin(Harness h) { return h.Basic.Attribute("coin").Value; }
	static string Id(XElement e) { return e.Attribute("id").Value; }
	static string[] Texts(Harness h, string panel, params string[] names) { return names.Select(t => h.Text(panel + "/" + t)).ToArray(); }

	/// <summary>The names the level grid shows, in its order.</summary>
	static string[] Levels(Harness h)
	{
		return h.Find("GridUpgradeLevel/content").GetComponentsInChildren<ItemUpgradeLevel>().Select(i => i.txtName.text).ToArray();
	}

	/// <summary>The skill list's shown fossils (name and level) or monsters (name), in their order.</summary>
	static string[] Skills(Harness h, string content)
	{
		return h.Find(content).GetComponentsInChildren<ItemUpgradeSkill>()
			.Select(i => i.txtName.text + (content == "contentFossil" ? " " + i.txtLevel.text : "")).ToArray();
	}

	[Fact]
	public void FeedingRaisesTheTargetForGoldAndRemovesTheFedFromSaveAndTeam()
	{
		var h = Play(0, new[] { "1flamy", "1bubby", "1mossy", "1emby", "1drippy" });
		// -1 marks the MyTeam tutorial as done, so it doesn't block the clicks that put the
		// starter in Pos1.
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, -1);
		h.Do("click btnMyTeam", "wait 1", "click ItemMyTeam(Clone)", "click Pos1", "click btnBack",
			"click btnStorage", "wait 1", "click btnUpgradeLevel", "wait 1");
		Assert.Equal("1leafy", h.Save("PlayerInfo.xml").Root.Element("MyTeam").Element("Pos1").Attribute("id").Value);
		// Captured in the grid's first order, so indices 0 to 5 name Leafy, Flamy, Bubby, Mossy,
		// Emby and Drippy even after the filters below reorder the grid.
		var items = h.Find("GridUpgradeLevel/content").GetComponentsInChildren<ItemUpgradeLevel>();
		Assert.Equal(new[] { "Leafy", "Flamy", "Bubby", "Mossy", "Emby", "Drippy" }, Levels(h));
		// The filters and the level sort change only what Levels reads, not the items array.
		h.Do("click btnFire");
		Assert.Equal(new[] { "Flamy", "Emby" }, Levels(h));
		h.Do("click btnAll");
		Assert.Equal(new[] { "Flamy", "Leafy", "Bubby", "Emby", "Mossy", "Drippy" }, Levels(h));
		h.Do("click btnLevel");
		Assert.Equal(new[] { "Bubby", "Leafy", "Flamy", "Drippy", "Mossy", "Emby" }, Levels(h));

		// Flamy, the first tap, becomes the target; each later tap adds a monster to be fed.
		Tap(h, items[1]);
		Assert.Equal(new[] { "Flamy", "Lv0:", "0", "/100" }, Texts(h, "UpgradeLevel", "txtName", "txtLevel", "txtExp", "txtMaxExp"));
		Tap(h, items[0]);
		Tap(h, items[2]);
		Tap(h, items[3]);
		// Three level-0 monsters are worth 25 each, for +75 at a price of 52.
		Assert.Equal(new[] { "+75", "75", "52" }, Texts(h, "UpgradeLevel", "txtBonusExp", "txtExp", "txtPrice"));
		h.Do("send UpgradeLevel/Pos2 OnMouseDown");
		// Removing the monster in Pos2 (Bubby) drops the bonus to +50 and the price to 35, and
		// frees Bubby's grid cell for another tap.
		Assert.Equal(new[] { "+50", "50", "35" }, Texts(h, "UpgradeLevel", "txtBonusExp", "txtExp", "txtPrice"));
		Assert.False(items[2].isDisable);
		Tap(h, items[2]);
		h.Do(press);
		Assert.Equal("Success!", h.Text("UpgradeLevel/txtMsg"));
		// 1000 - 52 = 948.
		Assert.Equal("948", Coin(h));
		var pokis = h.Save("Poki.xml").Root.Elements().ToList();
		Assert.Equal(new[] { "1flamy", "1emby", "1drippy" }, pokis.Select(Id));
		Assert.Equal(new[] { "75", "0" }, new[] { pokis[0].Attribute("exp").Value, pokis[0].Attribute("level").Value });
		// Leafy was fed, so its team slot is emptied as well as its Poki entry.
		Assert.Equal("", h.Save("PlayerInfo.xml").Root.Element("MyTeam").Element("Pos1").Attribute("id").Value);

		// The target stays: two more feeds carry it past level 0 (100 exp) into level 1 (200 exp).
		Tap(h, items[4]);
		// 75 + 25 + 25 = 125 exp: 100 fills level 0, leaving 25 of level 1's 200.
		Tap(h, items[5]);
		Assert.Equal(new[] { "Lv1:", "25", "/200", "35" }, Texts(h, "UpgradeLevel", "txtLevel", "txtExp", "txtMaxExp", "txtPrice"));
		h.Do(press);
		Assert.Equal("913", Coin(h));
		var flamy = h.Save("Poki.xml").Root.Elements().Single();
		Assert.Equal(new[] { "25", "1" }, new[] { flamy.Attribute("exp").Value, flamy.Attribute("level").Value });
		h.NoErrors();
	}

	[Fact]
	public void UpgradesAreRefusedWhenGoldIsShort()
	{
		var h = Play(-1, new[] { "1flamy" }, "Item11=3");
		DataManager.docPlayerInfo.Root.Element("Basic").SetAttributeValue("coin", 10);
		h.Do("click btnStorage", "wait 1");
		for (int i = 0; i < 3; i++)
			Tap(h, Fossil(h, "Leaf", 1));
		// Three level-1 fossils cost more than the 10 coins set, so the percent text shows the
		// refusal, and the press changes nothing.
		Assert.Equal("Lack of gold", h.Text("txtPercent"));
		h.Do(press);
		Assert.Equal("", h.Text("FossilElement/txtMsg"));

		h.Do("click btnUpgradeLevel", "wait 1");
		var items = h.Find("GridUpgradeLevel/content").GetComponentsInChildren<ItemUpgradeLevel>();
		Tap(h, items[0]);
		Tap(h, items[1]);
		Assert.Equal("Lack of gold", h.Text("UpgradeLevel/txtMsg"));
		Assert.False(h.Active("UpgradeLevel/btnUpgrade"));
		h.Do(press);
		Assert.Equal("10", Coin(h));
		Assert.Equal("3", Count(h, "Item11"));
		// Neither Leafy nor Flamy gained exp, since the feed was refused.
		Assert.Equal(2, h.Save("Poki.xml").Root.Elements().Count(p => p.Attribute("exp").Value == "0"));
		h.NoErrors();
	}

	[Fact]
	public void ThreeFossilsOfOneTypeMakeTheNextLevelAtTheListedChance()
	{
		var h = Play(-1, new string[0], "Item11=4", "Item21=1", "Item12=1");
		h.Do("click btnStorage", "wait 1");
		Tap(h, Fossil(h, "Leaf", 2));
		Tap(h, Fossil(h, "Fire", 1));
		// A Fire fossil after a Leaf one is refused, so Pos2 shows no level.
		Assert.Equal("", h.Text("FossilElement/Pos2/txtLevel"));
		Tap(h, Fossil(h, "Leaf", 1));
		Tap(h, Fossil(h, "Leaf", 1));
		// Levels 2, 1, 1 make level 3 at .8 / 3 * (1 + .65 + .65).
		Assert.Equal(new[] { "Level: 3", "61%", "300" }, Texts(h, "FossilElement", "Target/txtLevel", "txtPercent", "txtPrice"));
		h.Do("send FossilElement/Pos3 OnMouseDown");
		// Removing the third pick clears the percent, and the Leaf level-1 count shown goes back
		// from x2 to x3.
		Assert.Equal(new[] { "", "x3" }, new[] { h.Text("txtPercent"), Fossil(h, "Leaf", 1).txtCount.text });
		Tap(h, Fossil(h, "Leaf", 1));
		// Seeding Unity's random makes the success roll the same on every run; seed 8 below gives
		// a failure at 80%.
		Random.InitState(1);
		h.Do(press);
		h.Do("wait 3");
		Assert.Equal("Success", h.Text("FossilElement/txtMsg"));
		// Two level-1 Leaf fossils and the level-2 one are spent and one level 3 is made; the
		// refused Fire fossil keeps its count.
		Assert.Equal(new[] { "2", "0", "1", "1" }, new[] { "Item11", "Item21", "Item31", "Item12" }.Select(f => Count(h, f)));
		Assert.Equal("700", Coin(h));
		h.NoErrors();
	}

	[Fact]
	public void AFailedRollStillTakesTheGoldAndTheThreeFossils()
	{
		var h = Play(1, new string[0], "Item11=4");
		h.Do("click btnStorage", "wait 1");
		for (int i = 0; i < 3; i++)
			Tap(h, Fossil(h, "Leaf", 1));
		// Three level-1 fossils give .8 / 3 * 3 = 80%.
		Assert.Equal("80%", h.Text("txtPercent"));
		Random.InitState(8);
		h.Do(press);
		h.Do("wait 3");
		Assert.Equal(new[] { "Failure", "" }, new[] { h.Text("FossilElement/txtMsg"), h.Text("FossilElement/Target/txtLevel") });
		Assert.Equal("The fossils broke. Try again!", h.Text("txtTut"));
		// Even on failure, all three fossils are gone (4 - 3 = 1) and the 200 gold is paid.
		Assert.Equal(new[] { "1", "0" }, new[] { Count(h, "Item11"), Count(h, "Item21") });
		Assert.Equal("800", Coin(h));
		h.NoErrors();
	}

	[Fact]
	public void TheSkillListShowsFossilsAndMonstersByTypeLevelHpAndAttack()
	{
		var h = Play(-1, new[] { "1flamy", "1bubby" }, "Item11=2", "Item32=1", "Item03=5");
		h.Do("click btnStorage", "wait 1", "click btnUpgradeSkill");
		// Unsorted, the fossils keep the order of the counts given to Play.
		Assert.Equal(new[] { "Leaf Fossil Lv:1", "Fire Fossil Lv:3", "Water Fossil Lv:0" }, Skills(h, "contentFossil"));
		Assert.Equal(new[] { "Leafy", "Flamy", "Bubby" }, Skills(h, "contentPoki"));
		var counts = h.Find("contentFossil").GetComponentsInChildren<ItemUpgradeSkill>().Select(i => i.txtCount.text);
		Assert.Equal(new[] { "x2", "x1", "x5" }, counts);
		var bubby = h.Find("contentPoki").GetComponentsInChildren<ItemUpgradeSkill>()[2];
		Assert.Equal(new[] { "340", "28" }, new[] { bubby.txtHP.text, bubby.txtAtk.text });
		h.Do("click btnWater");
		Assert.Equal(new[] { "Water Fossil Lv:0" }, Skills(h, "contentFossil"));
		Assert.Equal(new[] { "Bubby" }, Skills(h, "contentPoki"));
		h.Do("click btnAll");
		// All reorders by kind (fire, leaf, water), and Level then reorders the monsters.
		Assert.Equal(new[] { "Fire Fossil Lv:3", "Leaf Fossil Lv:1", "Water Fossil Lv:0" }, Skills(h, "contentFossil"));
		Assert.Equal(new[] { "Flamy", "Leafy", "Bubby" }, Skills(h, "contentPoki"));
		h.Do("click btnLevel");
		Assert.Equal(new[] { "Bubby", "Leafy", "Flamy" }, Skills(h, "contentPoki"));
		h.NoErrors();
	}

	[Fact]
	public void TheFossilTutorialGuidesTheFirstCombineAndSkipEndsIt()
	{
		var h = Play(1, new string[0], "Item11=3");
		// The tutorial flag of 1 opens the fossil tutorial on entry, after a two-second wait.
		h.Do("click btnStorage", "wait 2");
		Assert.True(h.Active("TutStorageFossil"));
		Assert.Equal("Pick three fossils of the same kind.", h.Text("txtTut"));
		h.Do("click goItem", "click goItem", "click goItem");
		Assert.Equal("Tap Upgrade to combine them.", h.Text("txtTut"));
		// The pointer hand is placed on the upgrade button.
		Assert.Equal(h.Find("FossilElement/btnUpgrade").transform.position, h.Find("imgHand").transform.position);
		Random.InitState(1);
		h.Do(press);
		h.Do("wait 3");
		Assert.Equal("Success! You made a stronger fossil.", h.Text("txtTut"));
		Assert.Equal("1", Count(h, "Item21"));
		h.Do("click btnSkip");
		Assert.False(h.Active("TutStorageFossil"));
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL));
		// Coming back with the flag at -1 must not reopen the tutorial.
		h.Do("click btnBack", "click btnStorage", "wait 1");
		Assert.Equal("Stograge", h.Scene);
		Assert.False(h.Active("TutStorageFossil"));
		h.NoErrors();
	}

	[Fact]
	public void AFedMonsterIsWorthAQuarterOfItsLevelsExp()
	{
		var h = Play(0, new[] { "1flamy" });
		// Sets Flamy, the last monster added, to level 2 in memory before the scene reads it.
		DataManager.docPoki.Root.Elements().Last().SetAttributeValue("level", 2);
		h.Do("click btnStorage", "wait 1", "click btnUpgradeLevel", "wait 1");
		var items = h.Find("GridUpgradeLevel/content").GetComponentsInChildren<ItemUpgradeLevel>();
		Tap(h, items[0]);
		Tap(h, items[1]);
		// A quarter of level 2's 300 exp is +75.
		Assert.Equal("+75", h.Text("UpgradeLevel/txtBonusExp"));
		h.NoErrors();
	}

	[Fact]
	public void HoldingAMonsterInTheLevelGridOpensItsInfo()
	{
		var h = Play(-1, new string[0]);
		// A press held for two seconds opens the info panel at full scale, not a tap's selection.
		h.Do("click btnStorage", "wait 1", "click btnUpgradeLevel", "wait 1", "send ItemUpgradeLevel(Clone) OnPointerDown", "wait 2");
		Assert.Equal("Leafy", h.Text("TutPokiInfo/txtName"));
		Assert.Equal(1f, h.Find("TutPokiInfo").transform.localScale.x);
		h.NoErrors();
	}
}
