// The LoadingScreen scene (scene 2), built in code: the loading screen with its cover, which loads the level named by
// LoadingScreenController.levelToLoad.
using UnityEngine;

public static class LoadingScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
		LoadingScreenController loading = global::Build.Component<LoadingScreenController>("LoadingScreen");
		loading.cover = global::Build.Sprite("Cover", loading.transform, "loading_cover");
		global::Build.Text("LoadingText", loading.cover.transform, "Loading");
	}
}
