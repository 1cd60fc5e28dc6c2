// The LoadingScene scene, built in code.
using UnityEngine;

public static class LoadingScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
	}
}
