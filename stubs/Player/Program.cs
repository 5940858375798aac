// Stand-in for the Unity player: builds scene 0, runs the simulated frames and takes the typed
// input that stands in for touch (see README.md).
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.LoadSceneNow(0);
		var before = Commands.Snapshot();
		Host.Run(Commands.settle);
		Commands.PrintChanges(before);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == string.Empty || line.StartsWith("#")) continue;
			if (line == "quit") break;
			before = Commands.Snapshot();
			try { Console.Write(Commands.Execute(line)); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); continue; }
			Commands.PrintChanges(before);
		}
	}
}
