// Scene 0, "Start": the first run copies the bundled data to the saves, then Play opens Main.
// LoadData and DataManager come before the header: their Awake writes the BGM/SoundFX defaults
// and loads the player save that SetttingManager and PlayerManager read.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildStart()
	{
		Build.Add<Camera>("Main Camera", null);
		Build.Add<DataManager>("DataManager", null).gameObject.AddComponent<AudioSource>();
		var canvas = Build.Canvas().transform;

		var load = Build.Add<LoadData>("LoadData", canvas);
		load.bg = Build.Image("bg", canvas).gameObject;
		load.goGa = Build.Image("goGa", canvas, false).gameObject;
		load.imgLoading = Build.Image("imgLoading", canvas);
		load.txtInfo = Build.Text("txtInfo", canvas, "Loading...");
		var play = Build.Button("btnPlay", canvas, "Play");
		var start = play.gameObject.AddComponent<StartManager>();
		play.gameObject.AddComponent<AudioSource>();
		play.onClick.AddPersistentListener(start, "OnClick");
		load.btnPlay = play.gameObject;

		Header(canvas);
	}
}
