// The Adventure path as the editor held it: SelectStage (the worlds and their tutorial), SelectLevel
// (the difficulties, the level list filled from the ItemLevel prefab, the level tutorial) and
// Loading (ManagerLoading's bar). ItemLevel wires its own Button in Start, so none is wired here.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterStagePrefabs()
	{
		Host.AddPrefab("Prefabs/ItemLevel", () => StageItem("ItemLevel", null, 3).gameObject);
	}

	static void BuildSelectStage()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;
		var manager = Build.Add<StageLevelManager>("StageLevelManager", canvas);
		// The worlds in the save's order.
		manager.ArrButton = new[] { StageItem("Sprout", manager.transform, 0), StageItem("Volcano", manager.transform, 0) };

		// Starts active; it hides itself once done. btnSprout follows the first world and is wired by the code.
		var tut = Build.Add<TutSelectStage>("TutSelectStage", canvas);
		tut.goTut = Build.Go("goTut", tut.transform);
		tut.txtTut = Build.Text("txtTut", tut.goTut.transform);
		tut.btnSprout = Build.Button("btnSprout", tut.transform);
		tut.imgHand = Build.Image("imgHand", tut.btnSprout.transform);

		Header(canvas);
	}

	static void BuildSelectLevel()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;
		var manager = Build.Add<StageLevelManager>("StageLevelManager", canvas);
		// The difficulties in the save's order; the levels of the one shown fill content.
		manager.ArrButton = new[] { StageItem("Normal", manager.transform, 0), StageItem("Hard", manager.transform, 0), StageItem("Hell", manager.transform, 0) };
		manager.content = Build.Go("content", manager.transform).transform;
		manager.goItem = Build.Prefab("Prefabs/ItemLevel");

		// Its Start marks it done and hides it before reading anything but imgArrowNext.
		var tut = Build.Add<TutSelectLevel>("TutSelectLevel", canvas);
		tut.imgArrowNext = Build.Image("imgArrowNext", tut.transform);

		Header(canvas);
	}

	static void BuildLoading()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;
		var loading = Build.Add<ManagerLoading>("ManagerLoading", canvas);
		loading.txtLoading = Build.Text("txtLoading", loading.transform);
		loading.imgLoading = Build.Image("imgLoading", loading.transform);
		// The effect travels from trStart to trEnd as the bar fills.
		loading.trStart = Build.Go("trStart", loading.transform, -2f, 0f).transform;
		loading.trEnd = Build.Go("trEnd", loading.transform, 2f, 0f).transform;
		loading.eff = Build.Add<ParticleSystem>("eff", loading.transform);
	}

	/// <summary>A world, difficulty or level button: its name, lock and the given number of stars.</summary>
	static ItemLevel StageItem(string name, Transform parent, int stars)
	{
		var button = Build.Button(name, parent);
		var item = button.gameObject.AddComponent<ItemLevel>();
		item.txtName = Build.Text("txtName", button.transform);
		item.goLock = Build.Image("goLock", button.transform).gameObject;
		item.imgStar = new Image[stars];
		for (int i = 0; i < stars; i++)
			item.imgStar[i] = Build.Image("imgStar" + (i + 1), button.transform);
		return item;
	}
}
