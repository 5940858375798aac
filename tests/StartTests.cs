// The jobs from scene 0: the first run, a second run, the settings, the sign-in.
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunWritesTheSavesThenPlayLoadsMain()
	{
		var h = new Harness();
		foreach (var file in new[] { "PlayerInfo", "Poki", "Pokidex", "Skill", "Fossil", "SelectLevel", "Shop" })
			Assert.True(File.Exists(Path.Combine(h.dir, file + ".xml")), file);
		Assert.False(h.Active("txtInfo"));
		Assert.True(h.Active("btnPlay"));
		h.Do("click btnPlay");
		Assert.Equal("Main", h.Scene);
		h.NoErrors();
	}

	[Fact]
	public void SecondRunKeepsTheSavesAndTheMusicChoice()
	{
		var first = new Harness();
		first.Do("click btnBGM");
		var doc = first.Save("PlayerInfo.xml");
		doc.Root.Element("Basic").SetAttributeValue("coin", 7);
		doc.Save(Path.Combine(first.dir, "PlayerInfo.xml"));

		var h = new Harness(first.dir);
		Assert.Equal("7", h.Basic.Attribute("coin").Value);
		Assert.Equal("7", h.Text("txtCoin"));
		Assert.Equal("Off", h.Text("txtStateBGM"));
		Assert.False(h.Find("DataManager").GetComponent<AudioSource>().isPlaying);
		h.NoErrors();
	}

	[Fact]
	public void MusicAndSoundButtonsFlipTheirSettings()
	{
		var h = new Harness();
		var music = h.Find("DataManager").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		h.Do("click btnBGM");
		Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
		Assert.Equal("Off", h.Text("txtStateBGM"));
		Assert.False(music.isPlaying);
		h.Do("click btnBGM");
		Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
		Assert.Equal("On", h.Text("txtStateBGM"));
		Assert.True(music.isPlaying);
		h.Do("click btnSound");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundFX"));
		Assert.Equal("Off", h.Text("txtStateSound"));
		h.NoErrors();
	}

	[Fact]
	public void SignInShowsTheNameAndSignOutResetsThePlayerSave()
	{
		var h = new Harness(fbUser: "42:Ann");
		var logout = h.Find("btnLogout").GetComponent<Button>();
		h.Do("click btnLoginFB", "click btnCoin", "click ItemShop(Clone)/btnBuy", "click PanelShop/btnExit");
		Assert.Equal("Ann", h.Text("goSetting/panel/txtName"));
		Assert.True(logout.interactable);
		Assert.False(h.Active("btnLoginFB"));
		// Signed in, the share of the game's link goes out (no error) though no link is set.
		h.Do("send goSetting ShareLink");
		// The first run stamped last_time, so the save differs from the bundled one until logout.
		var bundled = XDocument.Parse(Resources.Load<TextAsset>("Data/PlayerInfo").text);
		Assert.False(XNode.DeepEquals(bundled, h.Save("PlayerInfo.xml")));
		h.Do("click btnLogout");
		Assert.True(XNode.DeepEquals(bundled, h.Save("PlayerInfo.xml")));
		Assert.False(logout.interactable);
		Assert.True(h.Active("btnLoginFB"));
		// The header shows the default player at once, and a purchase in the same scene adds to it.
		Assert.Equal(new[] { "1000", "50" }, new[] { h.Text("PlayerManager/txtCoin"), h.Text("PlayerManager/txtDiamond") });
		h.Do("click btnCoin", "click ItemShop(Clone)/btnBuy", "click PanelShop/btnExit");
		Assert.Equal(new[] { "2000", "40" }, new[] { h.Basic.Attribute("coin").Value, h.Basic.Attribute("diamond").Value });
		// The next scene keeps that player.
		h.Do("click btnPlay");
		Assert.Equal("2000", h.Text("PlayerManager/txtCoin"));
		h.NoErrors();
	}

	[Fact]
	public void SignInWithNoUserIsCancelled()
	{
		var h = new Harness();
		var save = File.ReadAllText(Path.Combine(h.dir, "PlayerInfo.xml"));
		h.Do("click btnLoginFB");
		Assert.Equal(string.Empty, h.Text("goSetting/panel/txtName"));
		Assert.False(h.Find("btnLogout").GetComponent<Button>().interactable);
		Assert.True(h.Active("btnLoginFB"));
		Assert.Equal(save, File.ReadAllText(Path.Combine(h.dir, "PlayerInfo.xml")));
		h.NoErrors();
	}
}
