// The build settings: the scenes in build order, and the prefabs under Resources. Each scene's
// builder (Scenes.*.cs beside this file) makes its objects as the editor held them.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Host.AddScene("Start", BuildStart);
		Host.AddScene("Main", BuildMain);
		Host.AddScene("MyTeam", BuildMyTeam);
		Host.AddScene("SelectStage", BuildSelectStage);
		Host.AddScene("SelectLevel", BuildSelectLevel);
		Host.AddScene("Stograge", BuildStograge);
		Host.AddScene("Loading", BuildLoading);
		Host.AddScene("GamePlay", BuildGamePlay);
		RegisterSharedPrefabs();
		RegisterMainPrefabs();
		RegisterMyTeamPrefabs();
		RegisterStogragePrefabs();
		RegisterStagePrefabs();
		RegisterGamePlayPrefabs();
		RegisterParticlePrefabs();
	}
}
