using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: an ambush, in which the enemies act first.</summary>
public class AmbushTests
{
	[Fact]
	public void TheAmbushWaitsForThePartyToComeBackThenTheEnemiesActFirstAndAfterARunItRollsAgain()
	{
		GameHost host = BattleStart.Start();
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		EncounterBattleTests.WithoutLevel("IndigoScorpion", 1);
		host.Go("west", 2);
		Assert.Equal("AmbushRoom", game.curRoom.name);
		AmbushEncounterEvent ambush = (AmbushEncounterEvent)game.curRoom.onEnterRoomEvents[0];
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

		// The party runs (set directly, as Steven's escape does); back again, the roll fails (its chance set to none): no battle.
		battle.Escape();
		host.Run("tap EndTurn", "wait 6");
		Assert.Equal(BattleResult.Escape, battle.battleResult);
		ambush.ambushChance = 0;
		host.Go("east", 2);
		host.Go("west", 2);
		Assert.Equal("AmbushRoom", game.curRoom.name);
		Assert.True(game.isEnabled);
		Assert.False(GUICamera.instance.battleGUI.gameObject.activeSelf);
		Assert.False(ambush.isComplete);
	}
}
