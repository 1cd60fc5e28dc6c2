using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job: a shielded enemy blocks until Garnet's shield breaker, tapped in the meter's sweet spot, breaks its shield; once
/// its count of rounds has run out, its turn rebuilds the shield.
/// </summary>
public class ShieldTests
{
	/// <summary>Runs frames until the shield breaker's meter swings to the frame, then taps.</summary>
	static void TapMeterAt(GameHost host, int frame)
	{
		for (int i = 0; i < 150; i++)
		{
			ShieldBreakerMeter meter = Object.FindObjectsOfType<ShieldBreakerMeter>().FirstOrDefault(m => m.gameObject.activeInHierarchy);
			if (meter != null && meter.animator.currentClip.name == "idle" && meter.animator.currentAnim.currentFrame >= frame)
			{
				host.Run("touch 512 384");
				return;
			}
			Engine.Step();
		}
		Assert.Fail("no meter");
	}

	/// <summary>Ends the heroes' turn and blocks the enemy's sting.</summary>
	static void EndTurn(GameHost host)
	{
		host.Run("tap EndTurn");
		host.TapStar();
		host.Run("wait 4");
	}

	[Fact]
	public void TheShieldBlocksUntilTheShieldBreakerBreaksItAndComesBackWhenItsCountRunsOut()
	{
		GameHost host = LevelStart.ThroughLevel1();
		GameController game = GameController.instance;
		game.party[1].battleChar.AddAbility(Battle.abilities["Shield Breaker"]);
		host.Go("west", 2);
		host.Go("north", 6);
		BattleController battle = BattleController.instance;
		ShieldedBC enemy = (ShieldedBC)battle.enemies[0];
		Assert.True(enemy.isShielded);
		Assert.Equal(6, enemy.stats.calculatedDefense);

		// A punch on the shield does next to nothing.
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap ShieldedScorpionTap", "wait 3");
		Assert.Equal(9, enemy.stats.hitPoints);
		EndTurn(host);

		// The shield breaker's meter, tapped in its sweet spot, smashes the shield, lowers its defense and hurts it.
		host.Run("tap GarnetTap");
		host.TapAction("Shield Breaker");
		host.Run("tap ShieldedScorpionTap");
		TapMeterAt(host, 14);
		host.Run("wait 4");
		Assert.False(enemy.isShielded);
		Assert.Contains(enemy.statusEffects, e => e is DefenseDown);
		Assert.Equal(1, enemy.stats.calculatedDefense);
		Assert.True(enemy.stats.hitPoints < 9);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);

		// It stings for two rounds; on its third turn it rebuilds its shield instead.
		EndTurn(host);
		EndTurn(host);
		Assert.False(enemy.isShielded);
		int stings = TestHost.Log().Split('\n').Count(l => l.Contains("sfx_scorpion_sting"));
		host.Run("tap EndTurn", "wait 4");
		Assert.True(enemy.isShielded);
		Assert.Contains("Sound: sfx_shield_rebuild", TestHost.Log());
		Assert.Equal(stings, TestHost.Log().Split('\n').Count(l => l.Contains("sfx_scorpion_sting")));
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
	}
}
