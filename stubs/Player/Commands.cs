// The player's typed commands, shared by the start and the tests: click, send, drag, key, wait,
// show. After each but wait and show the frames run on for `settle` simulated seconds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
	public static float settle = 1f;

	/// <summary>Runs one command line and returns what it prints itself (show's listing).</summary>
	public static string Execute(string line)
	{
		var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
			case "click":
				var button = Find(parts[1]).GetComponent<Button>();
				if (button == null) throw new ArgumentException(parts[1] + " is not a button");
				button.Click();
				break;
			case "send":
				// An OnMouse* handler answers a touch on its object: the pointer is put there (OnMouseDrag reads it).
				if (parts[2].StartsWith("OnMouse")) Input.MouseMove(Find(parts[1]).transform.position);
				Find(parts[1]).SendMessage(parts[2], parts.Length > 3 ? string.Join(" ", parts.Skip(3)) : null, SendMessageOptions.DontRequireReceiver);
				break;
			case "drag":
				// The pressed object also gets the pointer and drag events (what an EventTrigger answers).
				var pressed = Find(parts[1]);
				var from = pressed.transform.position;
				var to = Find(parts[2]).transform.position;
				Input.MouseDown(from);
				Pointer(pressed, "OnPointerDown", from);
				Host.Frame();
				Input.MouseMove(to);
				Pointer(pressed, "OnBeginDrag", to);
				Pointer(pressed, "OnDrag", to);
				Host.Frame();
				Input.MouseUp(to);
				Pointer(pressed, "OnEndDrag", to);
				Pointer(pressed, "OnPointerUp", to);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
				Host.Frame();
				break;
			case "wait":
				Host.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
				return string.Empty;
			case "show":
				var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
				foreach (var t in Snapshot().Where(p => p.Key != "scene")) sb.Append(t.Key + ": " + t.Value + "\n");
				// In GamePlay, the board as the screen shows it: a line a row, top row first, each cell's tile type.
				var board = UnityEngine.Object.FindObjectOfType<GamePlayManager>();
				if (board != null)
					for (int y = board.ListItem.Length / 7 - 1; y >= 0; y--)
						sb.Append(string.Join(" ", board.ListItem.Skip(y * 7).Take(7).Select(i => i.type)) + "\n");
				return sb.ToString();
			default:
				throw new ArgumentException("unknown command " + parts[0]);
		}
		Host.Run(settle);
		return string.Empty;
	}

	static void Pointer(GameObject target, string message, Vector3 at)
	{
		target.SendMessage(message, new UnityEngine.EventSystems.PointerEventData { position = at }, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A GameObject by name or by a path of names ending in it; an active one first. NAME#N is the
	/// N-th active match in hierarchy order (depth first, children in sibling order).
	/// </summary>
	public static GameObject Find(string name)
	{
		var parts = name.Split('#');
		var found = parts.Length > 1
			? Host.LiveObjects().Where(g => g.transform.parent == null).SelectMany(g => Hierarchy(g.transform))
				.Where(g => g.activeInHierarchy && Matches(g, parts[0])).ElementAtOrDefault(int.Parse(parts[1]) - 1)
			: Host.LiveObjects().Where(g => Matches(g, name)).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
		if (found == null) throw new ArgumentException("no object " + name);
		return found;
	}

	static bool Matches(GameObject g, string name)
	{
		var path = Path(g);
		return path == name || path.EndsWith("/" + name);
	}

	static IEnumerable<GameObject> Hierarchy(Transform t)
	{
		return new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Hierarchy));
	}

	public static string Path(GameObject g)
	{
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	/// <summary>The scene's name and every active Text, by path.</summary>
	public static List<KeyValuePair<string, string>> Snapshot()
	{
		var list = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("scene", SceneManager.GetActiveScene().name) };
		foreach (var g in Host.LiveObjects().Where(g => g.activeInHierarchy))
		{
			var text = g.GetComponent<Text>();
			if (text != null && text.enabled && text.text != string.Empty)
				list.Add(new KeyValuePair<string, string>(Path(g), text.text.Replace("\n", " | ")));
		}
		return list;
	}

	public static void PrintChanges(List<KeyValuePair<string, string>> before)
	{
		var after = Snapshot();
		var old = new HashSet<string>(before.Select(p => p.Key + "\u0001" + p.Value));
		var now = new HashSet<string>(after.Select(p => p.Key + "\u0001" + p.Value));
		foreach (var p in after)
			if (!old.Contains(p.Key + "\u0001" + p.Value)) Console.WriteLine("+ " + p.Key + ": " + p.Value);
		foreach (var p in before)
			if (!now.Contains(p.Key + "\u0001" + p.Value) && !after.Any(a => a.Key == p.Key)) Console.WriteLine("- " + p.Key);
	}
}
