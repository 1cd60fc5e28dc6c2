// The levels' scenes, built in code: the party, the rooms and what they hold.
using UnityEngine;

public static class LevelScene
{
	/// <summary>Registers each level's scene from the given index on.</summary>
	public static void Register(int firstIndex)
	{
	}
}
