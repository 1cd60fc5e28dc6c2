// The PreparationScene scene, built in code.
using UnityEngine;

public static class PreparationScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
	}
}
