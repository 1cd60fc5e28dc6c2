// The game's data assets, made in code for the preparation scene: the item database (a heal potion, two badges, a key,
// the levels' items and the battle's items), the level database (two levels of chapter A) and the game settings, with
// the items and levels by name for the other scenes' builders.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class GameData
{
	/// <summary>
	/// The items of the database by display name: "Heal Potion", "Lion Badge", "Power Badge", "Light Key", and those of
	/// LevelItems and BattleItems.
	/// </summary>
	public static readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

	/// <summary>The levels by asset name: "Level1" (unlocked by default) and "Level2", scenes of the same names.</summary>
	public static readonly Dictionary<string, Level> levels = new Dictionary<string, Level>();

	/// <summary>The item database of the last start.</summary>
	public static ItemDatabase itemDatabase;

	/// <summary>The level database of the last start.</summary>
	public static LevelDatabase levelDatabase;

	/// <summary>The pooled effect that the heal potion plays (its name is the pool's type).</summary>
	public static GameObject healPotionEffect;

	/// <summary>Makes the assets afresh; loading them (OnEnable) makes them the databases' and settings' instances.</summary>
	public static void Create()
	{
		items.Clear();
		levels.Clear();
		Build.Asset<GameSettings>("GameSettings");

		healPotionEffect = Engine.Prefab("HealPotionEffect", typeof(HealPotionEffect));
		healPotionEffect.GetComponent<HealPotionEffect>().healAmount = 10;
		Consumable potion = AddItem<Consumable>(1, "Heal Potion", 10);
		Set(potion, typeof(Item), "_effect", healPotionEffect.GetComponent<ActionEffect>());
		Set(potion, typeof(Consumable), "_canUseInExplore", true);
		Set(potion, typeof(Consumable), "_targetType", TargetType.Ally);
		AddItem<Badge>(68, "Lion Badge", 50).canBeEquippedBy.AddRange(LevelItems.gems);
		AddItem<Badge>(2, "Power Badge", 30).canBeEquippedBy.AddRange(LevelItems.gems);
		AddItem<Key>(3, "Light Key", 0);
		LevelItems.All();
		BattleItems.All();
		itemDatabase = Build.Asset<ItemDatabase>("ItemDatabase");
		itemDatabase.items.AddRange(items.Values);

		Level level1 = AddLevel("Level1", "1-1", true);
		level1.chestCount = 1;
		// The puzzle door, the gem door and its two gems.
		level1.otherSecretsCount = 4;
		AddLevel("Level2", "1-2", false).chestCount = 2;
		levelDatabase = Build.Asset<LevelDatabase>("LevelDatabase");
		levelDatabase.levels.AddRange(levels.Values);
	}

	/// <summary>
	/// An item of the database: its uid, name and price, its sprite item_UID, and its keys in the language sheets (Key of
	/// its name, and that with _DESC for its descriptions).
	/// </summary>
	public static T AddItem<T>(int uid, string name, int price) where T : Item
	{
		T item = Build.Asset<T>(name);
		item.uid = uid;
		item.itemName = name;
		item.itemNameKey = Key(name);
		item.descriptionKey = item.shopDescriptionKey = item.itemNameKey + "_DESC";
		item.spriteName = "item_" + uid;
		item.price = price;
		items[name] = item;
		return item;
	}

	/// <summary>The key of a name in the language sheets: the name in capitals, spaces as underscores ("Heal Potion" is HEAL_POTION).</summary>
	public static string Key(string name)
	{
		return name.ToUpper().Replace(" ", "_");
	}

	static Level AddLevel(string sceneName, string levelName, bool unlockedByDefault)
	{
		Level level = Build.Asset<Level>(sceneName);
		level.sceneName = sceneName;
		level.levelName = levelName;
		level.unlockedByDefault = unlockedByDefault;
		levels[sceneName] = level;
		return level;
	}

	/// <summary>Sets a serialized field that the inspector would set and the class keeps protected.</summary>
	static void Set(object target, System.Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
