// The jobs in the MyTeam scene: the grid and the saved team, placing by tap and by drag,
// swapping and emptying slots, the refused double placement, filters and sorts, the held monster's
// info and the team tutorial.
using System.Linq;
using UnityEngine;
using Xunit;

public class MyTeamTests
{
	/// <summary>A new game whose starter is Leafy, the other species added as the game adds them, and the
	/// team tutorial already done (as after a first Back); then Main's My Team.</summary>
	static Harness Team(params string[] more)
	{
		var h = new Harness();
		h.NewGame(1);
		foreach (var id in more)
			DataManager.AddPoki(DataManager.listPokidex.First(p => p.Id == id));
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, -1);
		h.Do("click btnMyTeam", "wait 1");
		return h;
	}

	static string Slot(Harness h, int pos) { return h.Text("Pos" + pos + "/txtName"); }
	static string TeamId(int pos) { return DataManager.docPlayerInfo.Root.Element("MyTeam").Element("Pos" + pos).Attribute("id").Value; }
	static string State(string id) { return DataManager.docPoki.Root.Elements().First(x => x.Attribute("id").Value == id).Attribute("state").Value; }

	/// <summary>The ids of the grid's items in sibling order; only the shown ones unless all.</summary>
	static string[] Grid(Harness h, bool all = false)
	{
		return h.Find("content").GetComponentsInChildren<ItemMyTeam>(all).Select(i => i.element.Attribute("id").Value).ToArray();
	}

	[Fact]
	public void TheTutorialStepsOnTheFirstSlotTapAndEndsOnBackWithTheTeamSaved()
	{
		var h = new Harness();
		h.NewGame(1);
		h.Do("click btnMyTeam", "wait 1");
		Assert.Equal("Tap your monster, then tap a slot to put it in your team.", h.Text("txtTut"));
		Assert.False(h.Active("btnBack"));

		h.Do("click ItemMyTeam(Clone)", "click Pos1");
		Assert.Equal("Leafy", Slot(h, 1));
		Assert.Equal("Well done! Tap Back to return to the main menu.", h.Text("txtTut"));
		Assert.Equal(1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM));
		Assert.Equal(2, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MAIN));
		Assert.Equal(new[] { "1leafy", "1" }, new[] { TeamId(1), State("1leafy") });

		h.Do("click btnBack");
		Assert.Equal("Main", h.Scene);
		Assert.Equal(-1, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_MYTEAM));
		Assert.Equal("1leafy", h.Save("PlayerInfo.xml").Root.Element("MyTeam").Element("Pos1").Attribute("id").Value);
		// The team is there after a restart too.
		h = new Harness(h.dir);
		h.Do("click btnPlay", "click btnMyTeam", "wait 1");
		Assert.Equal("Leafy", Slot(h, 1));
		h.NoErrors();
	}

	[Fact]
	public void SkippingTheTutorialEndsItForLaterVisitsToo()
	{
		var h = new Harness();
		h.NewGame(1);
		h.Do("click btnMyTeam", "wait 1", "click btnSkip");
		h = new Harness(h.dir);
		h.Do("click btnPlay", "click btnMyTeam", "wait 1");
		Assert.False(h.Active("txtTut"));
		Assert.True(h.Active("btnBack"));
		h.NoErrors();
	}

	[Fact]
	public void WithNoMonsterOwnedTheSceneOpensAndASlotTapPlacesNothing()
	{
		var h = new Harness();
		h.Do("click btnPlay", "click btnMyTeam", "wait 1", "click Pos1");
		Assert.Equal(new[] { "", "" }, new[] { Slot(h, 1), TeamId(1) });
		h.NoErrors();
	}

	[Fact]
	public void TheGridListsEveryOwnedMonsterAndTheSavedTeamFillsItsSlots()
	{
		var h = Team("1flamy", "1bubby");
		Assert.Equal(new[] { "1leafy", "1flamy", "1bubby" }, Grid(h));
		// No slot filled: the first monster is shown.
		Assert.Equal("Leafy", h.Text("Info/txtName"));

		h.Do("click btnFire", "click ItemMyTeam(Clone)", "click Pos3", "click btnWater", "click ItemMyTeam(Clone)", "click Pos1");
		h.Do("click btnBack", "click btnMyTeam", "wait 1");
		Assert.Equal(new[] { "Bubby", "", "Flamy" }, new[] { Slot(h, 1), Slot(h, 2), Slot(h, 3) });
		// The highest filled slot's monster is shown.
		Assert.Equal(new[] { "Flamy", "Lv0/20:", "260", "36" }, new[] { "txtName", "txtLevel", "txtHp", "txtAtk" }.Select(t => h.Text("Info/" + t)));
		Assert.Equal(new[] { "1", "1" }, new[] { State("1flamy"), State("1bubby") });
		Assert.Equal("1", h.Save("Poki.xml").Root.Elements().First(x => x.Attribute("id").Value == "1flamy").Attribute("state").Value);
		h.NoErrors();
	}

	[Fact]
	public void DragsPlaceSwapMoveAndEmpty()
	{
		var h = Team("1flamy", "1bubby");
		h.Do("click btnFire", "drag ItemMyTeam(Clone) Pos1", "click btnWater", "drag ItemMyTeam(Clone) Pos2");
		Assert.Equal(new[] { "Flamy", "Bubby" }, new[] { Slot(h, 1), Slot(h, 2) });
		Assert.Equal(new[] { "1flamy", "1bubby", "1", "1" }, new[] { TeamId(1), TeamId(2), State("1flamy"), State("1bubby") });

		h.Do("drag Pos1 Pos2");
		Assert.Equal(new[] { "Bubby", "Flamy" }, new[] { Slot(h, 1), Slot(h, 2) });
		Assert.Equal(new[] { "1bubby", "1flamy" }, new[] { TeamId(1), TeamId(2) });

		// Onto an empty slot the monster moves; dragged down, the slot empties and frees it.
		h.Do("drag Pos2 Pos3");
		Assert.Equal(new[] { "", "Flamy" }, new[] { Slot(h, 2), Slot(h, 3) });
		// An empty slot dragged changes nothing.
		h.Do("drag Pos2 Pos1");
		Assert.Equal(new[] { "Bubby", "", "Flamy" }, new[] { Slot(h, 1), Slot(h, 2), Slot(h, 3) });
		h.Do("drag Pos3 GridMyTeam");
		Assert.Equal(new[] { "", "", "0" }, new[] { Slot(h, 3), TeamId(3), State("1flamy") });
		Assert.Equal("Flamy", h.Text("Info/txtName"));
		h.NoErrors();
	}

	[Fact]
	public void TheSameMonsterCannotFillTwoSlots()
	{
		var h = Team("1leafy");
		// The second Leafy sits in slot 1, as the saves hold a placed monster.
		h.Do("click btnBack");
		DataManager.docPoki.Root.Elements().Last().SetAttributeValue("state", 1);
		DataManager.docPlayerInfo.Root.Element("MyTeam").Element("Pos1").SetAttributeValue("id", "1leafy");

		// The first Leafy: a drop is refused with a message, a tap silently.
		h.Do("click btnMyTeam", "wait 1", "drag ItemMyTeam(Clone) Pos2");
		Assert.Equal(new[] { "Leafy", "" }, new[] { Slot(h, 1), Slot(h, 2) });
		Assert.Equal("This monster is already in your team.", h.Text("TutMessage/goRoot/txtContent"));
		h.Do("click ItemMyTeam(Clone)", "click Pos3");
		Assert.Equal(new[] { "", "" }, new[] { Slot(h, 3), TeamId(3) });
		h.NoErrors();
	}

	[Fact]
	public void FiltersShowOneTypeAndEachSortPressFlipsTheOrder()
	{
		var h = Team("1flamy", "1bubby", "1mossy");
		h.Do("click btnLeaf");
		Assert.Equal(new[] { "1leafy", "1mossy" }, Grid(h));
		// The scroll area holds the shown rows of two, and a spare one.
		Assert.Equal(210f, h.Find("content").GetComponent<RectTransform>().sizeDelta.y);
		h.Do("click btnAll");
		Assert.Equal(315f, h.Find("content").GetComponent<RectTransform>().sizeDelta.y);
		h.Do("click btnHp");
		Assert.Equal(new[] { "1bubby", "1leafy", "1flamy", "1mossy" }, Grid(h));
		h.Do("click btnHp");
		Assert.Equal(new[] { "1mossy", "1flamy", "1leafy", "1bubby" }, Grid(h));
		h.Do("click btnAtk");
		Assert.Equal(new[] { "1flamy", "1leafy", "1bubby", "1mossy" }, Grid(h));
		h.NoErrors();
	}

	[Fact]
	public void HoldingAMonsterOpensItsInfoWithItsSavedLevelAndBonus()
	{
		var h = Team("1drippy");
		h.Do("click btnBack");
		var drippy = DataManager.docPoki.Root.Elements().Last();
		drippy.SetAttributeValue("level", 3);
		drippy.SetAttributeValue("bonusAtk", 5);
		h.Do("click btnMyTeam", "wait 1", "click btnWater");
		Assert.Equal(0f, h.Find("TutPokiInfo").transform.localScale.x);
		h.Do("send ItemMyTeam(Clone) DownButton", "wait 1");
		Assert.Equal(1f, h.Find("TutPokiInfo").transform.localScale.x);
		Assert.Equal(new[] { "Drippy", "3/20", "18+5", "220" }, new[] { "txtName", "txtLevel", "txtAtk", "txtHp" }.Select(t => h.Text("TutPokiInfo/" + t)));
		// Shown outside the Pokidex, the monster counts as seen; its line of two locks the last slot.
		Assert.Equal(Color.white, h.Find("TutPokiInfo").GetComponent<TutPokiInfo>().imgPokiStart.color);
		Assert.False(h.Active("TutPokiInfo/btnPos3"));
		Assert.False(h.Find("TutPokiInfo/btnPos3").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.True(h.Find("TutPokiInfo/btnPos2").GetComponent<UnityEngine.UI.Button>().interactable);
		h.NoErrors();
	}
}
