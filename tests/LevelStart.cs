// Starts a level's scene for the tests as the player does: scene 0 prepares the game, the title's level map picks the
// level (chapter A) and the loading screen loads it. The items that the levels' rooms add (LevelItems) join the item
// database as scene 0 builds it, before the save is restored.
using UnityEngine;

public static class LevelStart
{
	/// <summary>The commands that play Level 1 from its start room to its end pad: the chest's key opens the light door.</summary>
	public static readonly string[] throughLevel1 =
	{
		"drag 800 400 200 400", "wait 7", "drag 800 400 200 400", "wait 2", "tap Chest", "wait 10",
		"drag 800 400 200 400", "wait 2", "tap LightDoor", "wait 2", "drag 800 400 200 400", "wait 4"
	};

	/// <summary>Starts the host, goes through the title and the level map into the level, and runs it for a while.</summary>
	public static GameHost Start(string level = "Level1", string dataPath = null, float seconds = 6)
	{
		GameHost host = TestHost.Start(dataPath, 0);
		host.Run("wait 2", "tap TapToStart", "wait 2", "tap ChapterA", "wait 1", "tap " + level, "wait 1");
		host.Wait(seconds);
		return host;
	}

	/// <summary>
	/// Starts Level 1 as a new player does, plays it to its end pad, continues into Level 2 (which that unlocks) and
	/// runs it for a while: Level 2 reached as a player reaches it, in the same run.
	/// </summary>
	public static GameHost ThroughLevel1(string dataPath = null, float seconds = 6)
	{
		GameHost host = Start("Level1", dataPath);
		host.Run(throughLevel1);
		host.Run("tap Continue", "wait 10");
		host.Wait(seconds);
		return host;
	}
}
