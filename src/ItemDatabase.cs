using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The asset that lists every item of the game. Like GameSettings, the asset sets the static
/// instance when it loads (OnEnable), so the last one loaded is the instance.
/// </summary>
[System.Serializable]
public class ItemDatabase : ScriptableObject
{

#region Fields

	/// <summary>
	/// Every item, in display order.
	/// </summary>
	public List<Item> items = new List<Item>();

	private static ItemDatabase _instance;

#endregion

#region Properties

	public static ItemDatabase instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// The number of active badges, which is what the player can collect.
	/// </summary>
	public int totalBadgesActive
	{
		get
		{
			int total = 0;
			for (int i = 0, count = items.Count; i < count; i++)
			{
				if (items[i] is Badge && items[i].isActive)
				{
					total++;
				}
			}
			return total;
		}
	}

#endregion

#region Custom Methods

	void OnEnable()
	{
		_instance = this;
	}

	/// <summary>
	/// The item with that uid, or null.
	/// </summary>
	public Item GetItemById(int uid)
	{
		for (int i = 0, count = items.Count; i < count; i++)
		{
			if (items[i] != null && items[i].uid == uid)
			{
				return items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The item with that display name (itemName), or null.
	/// </summary>
	public Item GetItemByName(string itemName)
	{
		for (int i = 0, count = items.Count; i < count; i++)
		{
			if (items[i] != null && items[i].itemName == itemName)
			{
				return items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Every item of type T (or a subclass of it), in database order.
	/// </summary>
	public List<Item> GetAllItemsByType<T>() where T : Item
	{
		List<Item> result = new List<Item>();
		for (int i = 0, count = items.Count; i < count; i++)
		{
			if (items[i] is T)
			{
				result.Add(items[i]);
			}
		}
		return result;
	}

#endregion

}
