using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: a battle from an encounter, turn by turn, to its victory or defeat.</summary>
public class EncounterBattleTests
{
	[Fact]
	public void TheEncounterIsFoughtTurnByTurnToAVictoryThatGivesXPCurrencyAndLoot()
	{
		GameHost host = BattleStart.Start();
		host.Go("north");
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(3, battle.starCount);
		Assert.Equal(2, battle.enemies.Count);
		Assert.True(GUICamera.instance.battleGUI.gameObject.activeSelf);

		// Rocket Punch costs 9 stars: it cannot be chosen. Short Punch, with both taps in time, beats a scorpion.
		host.Run("tap GarnetTap");
		host.TapAction("Rocket Punch");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		host.TapAction("Short Punch");
		Assert.Equal(BattleState.SelectingTargets, battle.stateType);
		host.Run("tap IndigoScorpionTap");
		Assert.True(host.TapStar());
		Assert.True(host.TapStar());
		host.Run("wait 3");
		Assert.Single(battle.enemies);
		Assert.Contains("IndigoScorpion is defeated", TestHost.Log());
		Assert.Contains("Dropped Heal Potion", TestHost.Log());
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.False(battle.CanAct(game.party[1].battleChar));

		// The enemies' turn: the scorpion left stings a hero, who blocks with a tap; the next turn adds three stars.
		host.Run("tap EndTurn");
		Assert.True(host.TapStar());
		host.Run("wait 4");
		Assert.Contains(game.party, p => p.battleChar.stats.hitPoints < p.battleChar.stats.calculatedHitPoints);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(6, battle.starCount);

		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap IndigoScorpionTap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 8");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.All(game.party, p => Assert.Equal(80, p.level.xp));
		Assert.True(PlayerInventory.instance.currency > 0);
		Assert.Equal(2, PlayerInventory.instance.GetNumItems(GameData.items["Heal Potion"]));
		Assert.False(GUICamera.instance.battleGUI.gameObject.activeSelf);
		Assert.True(game.curRoom.onEnterRoomEvents[0].isComplete);
	}

	[Fact]
	public void KnockedOutHeroesLeaveTheTurnAndTheFallOfTheLastEndsTheBattleInALossWhoseScreenRetriesOrExits()
	{
		GameHost host = BattleStart.Start();
		host.Go("north");
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		KnockOutAllButSteven(game);

		// The fallen gems can neither act nor be targeted: both stings go for Steven, and the first beats him.
		host.Run("tap GarnetTap");
		Assert.Null(PlayerActionSelector.selectedCharacter);
		host.Run("tap EndTurn", "wait 8");
		Assert.True(game.party[0].battleChar.stats.isDead);
		Assert.All(game.party.Skip(1), p => Assert.Equal(0, p.battleChar.stats.hitPoints));
		Assert.Equal(BattleResult.Loss, battle.battleResult);
		Assert.True(GUICamera.instance.gameOverScreen.gameObject.activeSelf);
		Assert.False(game.curRoom.onEnterRoomEvents[0].isComplete);

		// The game over screen's retry starts the level again, the party whole; lost again, its exit goes to the title.
		host.Run("tap Retry", "wait 6");
		game = GameController.instance;
		Assert.StartsWith("scene: 4 Level2", host.Execute("look"));
		Assert.Equal("StartRoom", game.curRoom.name);
		Assert.All(game.party, p => Assert.Equal(p.battleChar.stats.calculatedHitPoints, p.battleChar.stats.hitPoints));
		host.Go("north");
		KnockOutAllButSteven(game);
		host.Run("tap EndTurn", "wait 8", "tap Exit", "wait 4");
		Assert.StartsWith("scene: 1 TitleScreen", host.Execute("look"));
	}

	[Fact]
	public void EnemiesWithAHealthBarAndNoLevelStillMakeTheEncountersBattle()
	{
		GameHost host = BattleStart.Start();
		WithoutLevel("IndigoScorpion", 2);
		host.Go("north");
		Assert.Equal(BattleState.SelectingAction, BattleController.instance.stateType);
		Assert.Equal(2, BattleController.instance.enemies.Count);
	}

	[Fact]
	public void ARoomThatTheCameraPansToPlaysItsEncounter()
	{
		GameHost host = BattleStart.Start();
		GameController game = GameController.instance;
		// The pan is started directly: no step of play calls it.
		game.StartCoroutine(game.PanToRoom(game.curRoom.roomMap.rooms.First(r => r.name == "EncounterRoom"), Direction.North));
		host.Run("wait 6");
		Assert.Equal("EncounterRoom", game.curRoom.name);
		Assert.Equal(BattleState.SelectingAction, BattleController.instance.stateType);
		Assert.Equal(2, BattleController.instance.enemies.Count);
	}

	/// <summary>
	/// Gives the enemy's pooled copies (the first count that the pool hands out) a health bar and takes their level
	/// away, set directly: no enemy of the host's is built so.
	/// </summary>
	internal static void WithoutLevel(string enemy, int count)
	{
		var copies = Enumerable.Range(0, count).Select(i => ObjectPool.instance.GetObjectByComponent<BattleCharacter>(enemy, false)).ToList();
		foreach (BattleCharacter bc in copies)
		{
			Object.DestroyImmediate(bc.level);
			bc.level = null;
			bc.healthBar = bc.gameObject.AddComponent<EnemyHealthBar>();
			ObjectPool.PoolObject2(bc.gameObject, false);
		}
	}

	/// <summary>Knocks the gems out and leaves Steven at 1 hit point.</summary>
	static void KnockOutAllButSteven(GameController game)
	{
		for (int i = 1; i < 4; i++)
		{
			game.party[i].battleChar.stats.hitPoints = 0;
			game.party[i].battleChar.MarkAsDead();
		}
		game.party[0].battleChar.stats.hitPoints = 1;
	}
}
