// The items that the levels' rooms use beyond those of the game's data (GameData): a badge that the gems can wear, a
// fruit sold in the shop and the puzzle doors' gems. Their name and description keys are the English text itself, which
// Language.Get gives back for a key that no sheet has.
using System.Collections.Generic;
using UnityEngine;

public static class LevelItems
{
	/// <summary>The pooled effect that the puzzle doors' gems play (its name is the pool's type).</summary>
	public static GameObject gemEffect;

	/// <summary>
	/// The items to list in the item database besides GameData's: "Shield Badge" (uid 70), "Star Fruit" (71) and the
	/// gems that fill the puzzle doors' arms, "Blue Gem" (10), "Green Gem", "Orange Gem", "Indigo Gem" and "Red Gem" (14),
	/// used while exploring.
	/// </summary>
	public static List<Item> All()
	{
		Badge badge = Item<Badge>(70, "Shield Badge", 40, "Doubles the wearer's defense");
		badge.canBeEquippedBy.AddRange(new[] { Character.Garnet, Character.Amethyst, Character.Pearl });
		badge.effects.Add(new BadgeEffect { type = BadgeEffectType.StatBonus, condition = BadgeEffectCondition.Permanent, characterStatType = CharacterStatsType.Defense, intValue = 100 });
		var list = new List<Item> { badge, Item<Consumable>(71, "Star Fruit", 25, "A sweet fruit of light") };
		gemEffect = Engine.Prefab("PuzzleGemEffect", typeof(PuzzleGemEffect));
		string[] colours = { "Blue", "Green", "Orange", "Indigo", "Red" };
		for (int i = 0; i < colours.Length; i++)
		{
			Consumable gem = Item<Consumable>(10 + i, colours[i] + " Gem", 0, "It fits a puzzle door");
			Battle.Set(gem, "_effect", gemEffect.GetComponent<ActionEffect>());
			Battle.Set(gem, "_canUseInBattle", false);
			Battle.Set(gem, "_canUseInExplore", true);
			Battle.Set(gem, "_targetType", TargetType.Self);
			list.Add(gem);
		}
		return list;
	}

	static T Item<T>(int uid, string name, int price, string description) where T : Item
	{
		T item = Build.Asset<T>(name);
		item.uid = uid;
		item.itemName = name;
		item.itemNameKey = name;
		item.description = description;
		item.shopDescriptionKey = description;
		item.spriteName = "item_" + uid;
		item.price = price;
		return item;
	}

	/// <summary>The item of that name in the item database.</summary>
	public static T Get<T>(string itemName) where T : Item
	{
		return (T)ItemDatabase.instance.GetItemByName(itemName);
	}
}
