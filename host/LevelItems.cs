// The items that the levels' rooms use beyond those of the game's data (GameData) and the battle's (BattleItems): a
// badge that the gems can wear.
using System.Collections.Generic;
using UnityEngine;

public static class LevelItems
{
	/// <summary>The heroes who wear badges: the gems, whose stats panels the pause screen shows.</summary>
	public static readonly Character[] gems = { Character.Garnet, Character.Amethyst, Character.Pearl };

	/// <summary>Adds the levels' items to the game's data: "Shield Badge" (uid 70).</summary>
	public static void All()
	{
		Badge badge = GameData.AddItem<Badge>(70, "Shield Badge", 40);
		badge.canBeEquippedBy.AddRange(gems);
		badge.effects.Add(new BadgeEffect { type = BadgeEffectType.StatBonus, condition = BadgeEffectCondition.Permanent, characterStatType = CharacterStatsType.Defense, intValue = 100 });
	}

	/// <summary>The item of that name in the item database.</summary>
	public static T Get<T>(string itemName) where T : Item
	{
		return (T)ItemDatabase.instance.GetItemByName(itemName);
	}
}
