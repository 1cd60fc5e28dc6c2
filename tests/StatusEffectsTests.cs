using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: status effects change what they should for their rounds, show their icons, and end.</summary>
public class StatusEffectsTests
{
	static string Icon(BattleCharacter bc)
	{
		StatusIconSprite icon = bc.statusIcons.GetComponentInChildren<StatusIconSprite>();
		return icon != null ? icon.sprite.CurrentSprite.name : null;
	}

	[Fact]
	public void StatusEffectsChangeTheFightersForTheirRoundsAndThenEnd()
	{
		GameHost host = BattleStart.Start();
		host.Go("north");
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		BattleCharacter garnet = game.party[1].battleChar, amethyst = game.party[2].battleChar, pearl = game.party[3].battleChar;
		BattleCharacter s1 = battle.enemies[0], s2 = battle.enemies[1];

		garnet.AddStatusEffect(typeof(AttackUp), 1);
		Assert.Equal(5, garnet.stats.calculatedAttack);
		Assert.Equal("gui_attackup_icon", Icon(garnet));
		amethyst.AddStatusEffect(typeof(LuckUp), 1);
		Assert.Equal(2f, amethyst.stats.luckModifier);
		pearl.AddStatusEffect(typeof(DefenseUp), 2);
		Assert.Equal(1.5f, pearl.stats.defenseModifier);
		pearl.AddStatusEffect(typeof(Paralyze), 1);
		Assert.False(battle.CanAct(pearl));
		s2.AddStatusEffect(typeof(DefenseDown), 1);
		Assert.Equal(0.5f, s2.stats.defenseModifier);
		s2.AddStatusEffect(typeof(AttackDown), 1);
		Assert.Equal(2, s2.stats.calculatedAttack);
		s1.AddStatusEffect(typeof(Paralyze), 1);
		foreach (PlayerCharacter pc in game.party) pc.battleChar.AddStatusEffect(typeof(ReflectDamage), 1);

		// The paralyzed scorpion skips its turn; the other's sting is half sent back to it.
		host.Run("tap EndTurn");
		host.TapStar();
		host.Run("wait 4");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(8, s1.stats.hitPoints);
		Assert.True(s2.stats.hitPoints < 8);

		// After the round the one-round effects have ended, their icons gone; the two-round one goes on.
		Assert.Equal(4, garnet.stats.calculatedAttack);
		Assert.Null(Icon(garnet));
		Assert.Equal(1f, amethyst.stats.luckModifier);
		Assert.False(s1.properties.isParalyzed);
		Assert.True(battle.CanAct(pearl));
		Assert.Equal(1f, s2.stats.defenseModifier);
		Assert.Equal(3, s2.stats.calculatedAttack);
		Assert.Null(garnet.GetComponent<ReflectDamage>());
		Assert.Equal(1.5f, pearl.stats.defenseModifier);

		// A cure ends the debuffs only; removing all ends the rest; a knockout beats the scorpion at once.
		pearl.AddStatusEffect(typeof(DefenseDown), 2);
		pearl.RemoveStatusEffectsByType(StatusEffectType.Debuff);
		Assert.Equal(new[] { typeof(DefenseUp) }, pearl.statusEffects.Select(e => e.GetType()));
		pearl.RemoveAllStatusEffects();
		Assert.Empty(pearl.statusEffects);
		Assert.Equal(1f, pearl.stats.defenseModifier);
		s1.AddStatusEffect(typeof(KnockoutKill), 1);
		Assert.True(s1.properties.isKnockedOut);
		Assert.True(s1.stats.isDead);
	}
}
