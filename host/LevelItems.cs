// The items that the levels' rooms use beyond those of the game's data (GameData): a badge that the gems can wear and
// a fruit sold in the shop. Their name and description keys are the English text itself, which Language.Get gives
// back for a key that no sheet has.
using System.Collections.Generic;
using UnityEngine;

public static class LevelItems
{
	/// <summary>The items to list in the item database besides GameData's: "Shield Badge" (uid 70) and "Star Fruit" (71).</summary>
	public static List<Item> All()
	{
		Badge badge = Item<Badge>(70, "Shield Badge", 40, "Doubles the wearer's defense");
		badge.canBeEquippedBy.AddRange(new[] { Character.Garnet, Character.Amethyst, Character.Pearl });
		badge.effects.Add(new BadgeEffect { type = BadgeEffectType.StatBonus, condition = BadgeEffectCondition.Permanent, characterStatType = CharacterStatsType.Defense, intValue = 100 });
		return new List<Item> { badge, Item<Consumable>(71, "Star Fruit", 25, "A sweet fruit of light") };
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
