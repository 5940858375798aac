// Starts the game as the player does, in a save folder of its own, and reads what it shows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness
{
	static bool registered;
	public readonly string dir;

	/// <summary>A new save folder (or the given one, for a second run), then scene 0 and a second of frames.</summary>
	public Harness(string folder = null, string fbUser = null)
	{
		dir = folder ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("FB_USER", fbUser);
		Facebook.Unity.FB.LogOut();
		// GlobalGame took its save paths from the folder of the first test: point them here.
		var old = GlobalGame.pathLocal;
		foreach (var f in typeof(GlobalGame).GetFields(BindingFlags.Public | BindingFlags.Static))
			if (f.GetValue(null) is string s && s.StartsWith(old)) f.SetValue(null, dir + s.Substring(old.Length));
		Time.timeScale = 1f;
		Host.errors.Clear();
		if (!registered) { Scenes.Register(); registered = true; }
		Host.LoadSceneNow(0);
		Host.Run(Commands.settle);
	}

	public void Do(params string[] lines)
	{
		foreach (var line in lines) Commands.Execute(line);
	}

	/// <summary>A touch on the starter confirm: press, held over it, release.</summary>
	public static readonly string[] confirm = { "send ButtonStartGame OnMouseDown", "send ButtonStartGame OnMouseDrag", "send ButtonStartGame OnMouseUp" };

	/// <summary>A new game through Main: Play, then the starter of slot n (1 leaf, 2 fire, 3 water) held and confirmed.</summary>
	public void NewGame(int n)
	{
		Do("click btnPlay", "click Pos" + n + "/btnPos" + n);
		Do(confirm);
	}

	/// <summary>The given monsters owned and placed (as PosMyTeam saves them), with the given TypeSkills if any,
	/// then the level loaded as ItemLevel loads it, the countdown and the first "your turn" (the tile
	/// tutorial done, unless the test set its state).</summary>
	public Harness Battle(string level, string[] team, int[] skills = null)
	{
		for (int i = 0; i < team.Length; i++)
		{
			DataManager.AddPoki(DataManager.listPokidex.First(p => p.Id == team[i]));
			DataManager.docPoki.Root.Elements().Last().SetAttributeValue("state", 1);
			if (skills != null) DataManager.docPoki.Root.Elements().Last().SetAttributeValue("typeskill", skills[i]);
			DataManager.docPlayerInfo.Root.Element("MyTeam").Element("Pos" + (i + 1)).SetAttributeValue("id", team[i]);
		}
		DataManager.docPoki.Save(GlobalGame.pathPoki);
		DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
		if (!PlayerPrefs.HasKey("map")) PlayerPrefs.SetString("map", "Sprout");
		PlayerPrefs.SetString("stage", "Normal");
		PlayerPrefs.SetString("level", level);
		if (!PlayerPrefs.HasKey(GlobalGame.STATE_TUT_ITEMGAMEPLAY))
			PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, -1);
		// The turn order is static and kept across battles: a first run starts from the first slots.
		foreach (var id in new[] { "idActionPlayer", "idActionBoss" })
			typeof(GamePlayAction).GetField(id, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		UnityEngine.Random.InitState(7);
		UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
		Host.Run(4.5f);
		return this;
	}

	public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
	public GameObject Find(string name) { return Commands.Find(name); }
	public string Text(string name) { return Find(name).GetComponent<Text>().text; }
	public bool Active(string name) { return Find(name).activeInHierarchy; }
	public XDocument Save(string file) { return XDocument.Load(Path.Combine(dir, file)); }
	public XElement Basic { get { return Save("PlayerInfo.xml").Root.Element("Basic"); } }

	/// <summary>No script threw while the test ran.</summary>
	public void NoErrors()
	{
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors.Select(e => e.Message + e.StackTrace)));
	}
}
