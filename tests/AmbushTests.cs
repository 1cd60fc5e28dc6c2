using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: an ambush, in which the enemies act first.</summary>
public class AmbushTests
{
	[Fact]
	public void InAnAmbushTheEnemiesActBeforeTheParty()
	{
		GameHost host = BattleStart.Start();
		host.Go("south", 5);
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		Assert.Equal("AmbushRoom", game.curRoom.name);
		Assert.Equal(BattleState.WaitingForEnemyTurn, battle.stateType);
		Assert.Equal(0, battle.starCount);
		Assert.All(game.party, p => Assert.Equal(p.battleChar.stats.calculatedHitPoints, p.battleChar.stats.hitPoints));

		host.Run("wait 5");
		Assert.Contains(game.party, p => p.battleChar.stats.hitPoints < p.battleChar.stats.calculatedHitPoints);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(3, battle.starCount);
	}
}
