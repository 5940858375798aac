// The shop and egg jobs, and the refused purchase.
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>The type of each item the shop shows.</summary>
	static string[] Shown(Harness h)
	{
		// Only shown items count, since hidden children are skipped.
		return h.Find("PanelShop/content").GetComponentsInChildren<ItemShop>().Select(i => i.typeItem).ToArray();
	}

	static int Gems(Harness h) { return int.Parse(h.Basic.Attribute("diamond").Value); }

	[Fact]
	public void ShopOpensOnTheTabOfItsButton()
	{
		var h = new Harness();
		h.Do("click btnPlay");
		// The expected count for each tab comes from the shop data itself: one item per child of
		// that tab's element.
		var shop = XDocument.Parse(Resources.Load<TextAsset>("Data/Shop").text).Root;
		foreach (var open in new[] { "btnShop btnGem Gem", "btnNangLuong btnEnergy Energy", "btnCoin btnGold Gold", "btnDiamond btnGem Gem" })
		{
			// Each string is the header button, the tab expected to open and the item type; the
			// tab's label is the type in capitals.
			var p = open.Split(' ');
			h.Do("click " + p[0]);
			Assert.Equal(p[2].ToUpper(), h.Text(p[1] + "/Text"));
			Assert.Equal(Enumerable.Repeat(p[2], shop.Element(p[2]).Elements().Count()), Shown(h));
			h.Do("click PanelShop/btnExit");
		}
		h.NoErrors();
	}

	[Fact]
	public void HatchedEggJoinsThePokiSaveAndOpensItsInfo()
	{
		var h = new Harness();
		h.Do("click btnPlay", "click btnShop", "click btnEgg", "click ItemShop(Clone)/btnBuy");
		// The first egg costs 10 gems: 50 - 10 = 40.
		Assert.Equal(40, Gems(h));
		h.Do("wait 3", "click btnInfo");
		var id = h.Save("Poki.xml").Root.Elements().Single().Attribute("id").Value;
		// Single() shows the hatched monster is the only one owned, and Pokidex.xml marks it seen.
		Assert.Equal("1", h.Save("Pokidex.xml").Root.Elements().Single(x => x.Attribute("id").Value == id).Attribute("state").Value);
		var info = h.Find("TutPokiInfo").GetComponent<TutPokiInfo>();
		Assert.Contains(info.txtNamePokis, t => t.text == DataManager.listPokidex.Single(x => x.Id == id).Name);
		Assert.Equal(Vector3.one, info.transform.localScale);
		Assert.False(h.Active("BuyEgg"));
		h.NoErrors();
	}

	[Fact]
	public void BuyingGoldOrEnergyTradesGemsAndGemPacksDoNothing()
	{
		var h = new Harness();
		h.Do("click btnCoin", "click ItemShop(Clone)/btnBuy");
		// The first gold item costs 10 gems and adds 1000 coins: 1000 + 1000 = 2000.
		Assert.Equal(40, Gems(h));
		Assert.Equal("2000", h.Basic.Attribute("coin").Value);
		Assert.Equal("2000", h.Text("txtCoin"));
		h.Do("click btnEnergy", "click ItemShop(Clone)/btnBuy");
		// The first energy item costs 5 gems: 40 - 5 = 35.
		Assert.Equal(35, Gems(h));
		Assert.Equal("30", h.Basic.Attribute("nangluong").Value);
		h.Do("click btnGem", "click ItemShop(Clone)/btnBuy");
		// Buying a gem pack leaves gems and coins as they were.
		Assert.Equal(35, Gems(h));
		Assert.Equal("2000", h.Basic.Attribute("coin").Value);
		h.NoErrors();
	}

	[Fact]
	public void PurchaseIsRefusedWhenGemsAreShort()
	{
		var h = new Harness();
		h.Find("PlayerManager").GetComponent<PlayerManager>().diamond = 5;
		h.Do("click btnCoin", "click ItemShop(Clone)/btnBuy");
		Assert.Equal("1000", h.Basic.Attribute("coin").Value);
		Assert.Equal("Not enough gems.", h.Text("TutMessage/goRoot/txtContent"));
		// The egg is refused too: no egg appears and the saved gems stay at 50.
		h.Do("click btnEgg", "click ItemShop(Clone)/btnBuy");
		Assert.False(h.Active("BuyEgg"));
		Assert.Equal(50, Gems(h));
		h.NoErrors();
	}

	[Fact]
	public void EggTierSetsTheOddsOfTheDraw()
	{
		// With seed 3 the draw is 29: yellow under 70 (tier 0), blue from 15 to 39 (tier 3),
		// legend from 20 (tier 4).
		foreach (var tier in new[] { 0, 3, 4 })
		{
			var h = new Harness();
			h.Find("PlayerManager").GetComponent<PlayerManager>().diamond = 1000;
			h.Do("click btnDiamond", "click btnEgg");
			var eggs = h.Find("PanelShop/content").GetComponentsInChildren<ItemShop>();
			// The seed is set right before the click, so each tier draws from the same state.
			Random.InitState(3);
			eggs[tier].btnBuy.Click();
			h.Do("wait 3");
			Assert.True(h.Active("btnInfo"));
			// The last part of the egg sprite's path is the hatched species id.
			var id = h.Find("imgEgg").GetComponent<UnityEngine.UI.Image>().sprite.name.Split('/').Last();
			var poki = DataManager.listPokidex.Single(x => x.Id == id);
			// No next evolution gives "legend", an id starting with '1' gives "yellow", and any
			// other gives "blue".
			var band = poki.IdNext == string.Empty ? "legend" : poki.Id[0] == '1' ? "yellow" : "blue";
			Assert.Equal(tier == 0 ? "yellow" : tier == 3 ? "blue" : "legend", band);
			h.NoErrors();
		}
	}
}
