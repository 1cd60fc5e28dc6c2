// The items that the levels' rooms use beyond those of the game's data (GameData) and the battle's (BattleItems): a
// badge that the gems can wear and the puzzle doors' gems.
using System.Collections.Generic;
using UnityEngine;

public static class LevelItems
{
	/// <summary>The heroes who wear badges: the gems, whose stats panels the pause screen shows.</summary>
	public static readonly Character[] gems = { Character.Garnet, Character.Amethyst, Character.Pearl };

	/// <summary>
	/// Adds the levels' items to the game's data: "Shield Badge" (uid 70) and the gems that fill the puzzle doors' arms,
	/// "Blue Gem" (10), "Green Gem", "Orange Gem", "Indigo Gem" and "Red Gem" (14), used while exploring.
	/// </summary>
	public static void All()
	{
		Badge badge = GameData.AddItem<Badge>(70, "Shield Badge", 40);
		badge.canBeEquippedBy.AddRange(gems);
		badge.effects.Add(new BadgeEffect { type = BadgeEffectType.StatBonus, condition = BadgeEffectCondition.Permanent, characterStatType = CharacterStatsType.Defense, intValue = 100 });
		GameObject gemEffect = Engine.Prefab("PuzzleGemEffect", typeof(PuzzleGemEffect));
		string[] colours = { "Blue", "Green", "Orange", "Indigo", "Red" };
		for (int i = 0; i < colours.Length; i++)
		{
			Consumable gem = GameData.AddItem<Consumable>(10 + i, colours[i] + " Gem", 0);
			Battle.Set(gem, "_effect", gemEffect.GetComponent<ActionEffect>());
			Battle.Set(gem, "_canUseInBattle", false);
			Battle.Set(gem, "_canUseInExplore", true);
			Battle.Set(gem, "_targetType", TargetType.Self);
		}
	}

	/// <summary>The item of that name in the item database.</summary>
	public static T Get<T>(string itemName) where T : Item
	{
		return (T)ItemDatabase.instance.GetItemByName(itemName);
	}
}
