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

	/// <summary>A new game through Main: Play, then the starter of slot n (1 leaf, 2 fire, 3 water) held and confirmed.</summary>
	public void NewGame(int n)
	{
		Do("click btnPlay", "click Pos" + n + "/btnPos" + n, "send ButtonStartGame OnMouseDown", "send ButtonStartGame OnMouseDrag",
			"send ButtonStartGame OnMouseUp");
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
