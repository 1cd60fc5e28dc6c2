using UnityEngine;
using Xunit;

/// <summary>Job: the healing pool heals the party; bushes darken low on the screen; room objects answer a tap.</summary>
public class HealingPoolTests
{
	[Fact]
	public void TappingThePoolHealsTheGems()
	{
		GameHost host = PuzzleDoorTests.ToPuzzleRoom();
		host.Run("tap Platform1", "tap Platform2", "tap Platform3", "wait 6", PuzzleDoorTests.north, "wait 2");
		Assert.Equal("PoolRoom", GameController.instance.curRoom.name);
		GameController game = GameController.instance;
		// Entering the pool's room shows the gems' health panels until the party leaves.
		Assert.All(game.party.GetRange(1, 3), p => Assert.NotNull(p.gemHealthTap.gui));
		for (int i = 1; i < 4; i++) game.party[i].battleChar.stats.hitPoints = 1;

		host.Run("tap HealingPool", "wait 5");
		Assert.Contains("Sound: sfx_healingpool", TestHost.Log());
		for (int i = 1; i < 4; i++)
			Assert.Equal(game.party[i].battleChar.stats.calculatedHitPoints, game.party[i].battleChar.stats.hitPoints);
		Assert.True(game.isEnabled);
		Assert.StartsWith("no such item", host.Execute("tap HealingPool"));
	}

	[Fact]
	public void BushesDarkenBelowTheCameraAndHeroesAnswerATapOnlyWhileInputIsOn()
	{
		GameHost host = LevelStart.Start();
		BushDarkener bush = GameController.instance.roomMap.GetComponentsInChildren<BushDarkener>(true)[0];
		Assert.Equal(1 - 0.4f * 120 / 130, bush.sprite.color.r, 3);

		host.Run("tap GarnetTap");
		Assert.Equal("tapped", GameController.instance.party[1].animator.currentClip.name);
		host.Run("wait 1", "drag 800 400 200 400", "wait 2");
		Assert.False(GameController.instance.isEnabled);
		Assert.StartsWith("no such item", host.Execute("tap GarnetTap"));
	}
}
