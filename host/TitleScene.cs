// The TitleScene scene, built in code.
using UnityEngine;

public static class TitleScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
	}
}
