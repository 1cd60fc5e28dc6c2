using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: the party enters through the start pad; the end pad ends the level, saves it and unlocks what follows.</summary>
public class WarpPadTests
{
	[Fact]
	public void PartyWarpsInAndTheEndPadFinishesTheLevelUnlocksTheNextAndContinuesToIt()
	{
		GameHost host = LevelStart.Start("Level1", null, 0.5f);
		GameController game = GameController.instance;
		Assert.True(game.party.All(p => !p.gameObject.activeSelf));
		host.Wait(6);
		Assert.True(game.party.All(p => p.gameObject.activeSelf));
		Assert.Contains("Sound: sfx_warp", TestHost.Log());
		// Once a swipe (north, where no room lies) has ended the swipe tutorial, the start pad takes taps.
		Assert.DoesNotContain("StartPad", host.Execute("look"));
		host.Run("drag 500 600 500 200", "wait 1");
		Assert.Contains("StartPad", host.Execute("look"));

		host.Run(LevelStart.throughLevel1);
		Assert.Equal("EndRoom", game.curRoom.name);
		string look = host.Execute("look");
		Assert.Contains("Continue", look);
		Assert.Contains("StageNumber: \"1-1\"", look);
		PlayerGameStateLevel progress = PlayerGameState.instance.GetPlayerLevelData(GameData.levels["Level1"]);
		Assert.True(progress.isComplete);
		Assert.True(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level2"]));
		Assert.True(PlayerGameState.instance.IsChapterUnlocked(LevelChapter.BlueSeaSpire));
		Assert.True(SaveUtility.LoadPlayerGameStateData().levels.Exists(l => l.levelId == "Level1" && l.isComplete));

		host.Run("tap Continue", "wait 10");
		Assert.StartsWith("scene: 4 Level2", host.Execute("look"));
		Assert.Equal("Level2", PlayerGameState.instance.activeLevel.name);
		Assert.Equal("StartRoom", GameController.instance.curRoom.name);

		// Level 2 has no next level: its end pad shows the level map.
		host.Run("wait 6", "drag 800 400 200 400", "wait 4", "tap Continue", "wait 3");
		Assert.True(Object.FindObjectOfType<LevelMap>().gameObject.activeInHierarchy);
		Assert.NotNull(GameHost.FindItem("Level1"));
	}
}
