using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: an ambush, in which the enemies act first.</summary>
public class AmbushTests
{
	[Fact]
	public void TheAmbushWaitsForThePartyToComeBackAndThenTheEnemiesActFirst()
	{
		GameHost host = BattleStart.Start();
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		host.Go("west", 2);
		Assert.Equal("AmbushRoom", game.curRoom.name);
		Assert.Empty(battle.enemies);
		Assert.True(game.isEnabled);

		host.Go("east", 2);
		host.Go("west", 1);
		Assert.Equal("AmbushRoom", game.curRoom.name);

		// The scorpion stings before the party's first turn (no stars yet).
		for (int i = 0; i < 300 && game.party.All(p => p.battleChar.stats.hitPoints == p.battleChar.stats.calculatedHitPoints); i++) Engine.Step();
		Assert.Equal(BattleState.WaitingForEnemyTurn, battle.stateType);
		Assert.Equal(0, battle.starCount);
		Assert.Single(battle.enemies);

		host.Run("wait 3");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(3, battle.starCount);
	}
}
