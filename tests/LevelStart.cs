// Starts a level's scene for the tests as the player does: scene 0 prepares the game, the title's level map picks the
// level (chapter A) and the loading screen loads it. The items that the levels' rooms add (LevelItems) join the item
// database as scene 0 builds it, before the save is restored.
using UnityEngine;

public static class LevelStart
{
	/// <summary>Starts the host, goes through the title and the level map into the level, and runs it for a while.</summary>
	public static GameHost Start(string level = "Level1", string dataPath = null, float seconds = 6)
	{
		GameHost host = TestHost.Start(dataPath, 0);
		host.Run("wait 2", "tap TapToStart", "wait 2", "tap ChapterA", "wait 1", "tap " + level, "wait 1");
		host.Wait(seconds);
		return host;
	}
}
