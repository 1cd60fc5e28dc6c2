using UnityEngine;
using Xunit;

/// <summary>Job: a badge worn in a character's slot changes what the character does, and is kept in the save.</summary>
public class BadgeTests
{
	[Fact]
	public void EquippingABadgeRaisesTheWearersDefenseIsSavedAndUnequippingTakesItBack()
	{
		string data = TestHost.NewDataPath();
		GameHost host = LevelStart.Start("Level1", data);
		Badge badge = LevelItems.Get<Badge>("Shield Badge");
		PlayerInventory.instance.AddItem(badge, 1, true);
		BattleCharacter garnet = GameController.instance.party[1].battleChar;
		Assert.Equal(2, garnet.stats.calculatedDefense);

		host.Run("tap PauseButton", "tap Badge0");
		Assert.Contains("BadgeTitle: \"Shield Badge\"", host.Execute("look"));
		host.Run("tap GarnetSlot1");
		Assert.Equal(badge, garnet.badges.GetBadgeBySlot(0));
		Assert.Equal(4, garnet.stats.calculatedDefense);
		Assert.Contains("GarnetDefense: \"4\"", host.Execute("look"));
		Assert.Equal(70, SaveUtility.LoadCharacterBadgesData(Character.Garnet).badges[0]);

		// Played again, Garnet still wears it.
		host = LevelStart.Start("Level1", data);
		garnet = GameController.instance.party[1].battleChar;
		Assert.Equal(70, garnet.badges.GetBadgeBySlot(0).uid);
		Assert.Equal(4, garnet.stats.calculatedDefense);

		// Moved to Amethyst, it leaves Garnet; both panels show the change. (An attack bonus on attacks is added to the
		// badge here, as no badge of the game has one: taken off before it ever fires, it leaves the attack as it was.)
		badge = garnet.badges.GetBadgeBySlot(0);
		badge.effects.Add(new BadgeEffect { type = BadgeEffectType.StatBonus, condition = BadgeEffectCondition.OnAttack,
			characterStatType = CharacterStatsType.Attack, intValue = 50 });
		BattleCharacter amethyst = GameController.instance.party[2].battleChar;
		host.Run("tap PauseButton", "tap Badge0", "tap AmethystSlot1", "wait 0.1");
		Assert.Null(garnet.badges.GetBadgeBySlot(0));
		Assert.Equal(2, amethyst.stats.calculatedDefense);
		string look = host.Execute("look");
		Assert.Contains("GarnetDefense: \"2\"", look);
		Assert.Contains("AmethystDefense: \"2\"", look);

		// With no badge selected, tapping the slot takes the badge off; the panel shows it once its effect is undone.
		host.Run("tap AmethystSlot1", "wait 0.1");
		Assert.Null(amethyst.badges.GetBadgeBySlot(0));
		Assert.Equal(1, amethyst.stats.calculatedDefense);
		Assert.Equal(3, amethyst.stats.calculatedAttack);
		Assert.Contains("AmethystDefense: \"1\"", host.Execute("look"));
		Assert.Equal(-1, SaveUtility.LoadCharacterBadgesData(Character.Amethyst).badges[0]);

		// Equipped over the badge in its slot (called directly: the pause screen takes the worn one off first), the
		// badge replaces it, and taking it off undoes it all.
		amethyst.badges.EquipBadge(0, badge);
		amethyst.badges.EquipBadge(0, badge);
		amethyst.badges.UnequipBadge(0);
		host.Run("wait 0.1");
		Assert.Equal(1, amethyst.stats.calculatedDefense);
	}
}
