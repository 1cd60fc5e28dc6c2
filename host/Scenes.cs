// The game's scenes, built in code with the objects, components and field values that each scene would hold.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>Registers every scene of the game by index and name.</summary>
	public static void Register()
	{
		Engine.RegisterScene(0, "GamePreparation", () => new GameObject("Main Camera").tag = "MainCamera");
	}

	/// <summary>The state that the jobs change, for the look command.</summary>
	public static IEnumerable<string> State()
	{
		yield break;
	}
}
