using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the player carries: items with their counts, keys by type, and light bits (currency) up
/// to the wallet's size (max currency). The main inventory is the static instance; a gauntlet
/// makes its own throwaway one with saving turned off. Each change is written to the save data
/// when its save flag is on, and to disk at once when the call's save argument is true.
/// </summary>
public class PlayerInventory
{

#region Fields

	/// <summary>
	/// Raised with the item and the number added.
	/// </summary>
	public event System.Action<Item, int> ItemAdded;

	/// <summary>
	/// Raised with the item and the number removed.
	/// </summary>
	public event System.Action<Item, int> ItemRemoved;

	/// <summary>
	/// Raised with the item and its new count whenever the count changes.
	/// </summary>
	public event System.Action<Item, int> ItemCountUpdated;

	/// <summary>
	/// Raised with the change in currency (negative when spent), after the change.
	/// </summary>
	public event System.Action<int> CurrencyUpdated;

	/// <summary>
	/// Raised with the new max currency.
	/// </summary>
	public event System.Action<int> MaxCurrencyUpdated;

	/// <summary>
	/// Raised with the key type and its new count.
	/// </summary>
	public event System.Action<KeyType, int> KeysUpdated;

	/// <summary>
	/// The default size of the wallet, when nothing is saved.
	/// </summary>
	public const int DEFAULT_MAX_CURRENCY = 100;

	/// <summary>
	/// Item counts are saved under "item_" + uid.
	/// </summary>
	public bool saveItems = true;

	/// <summary>
	/// Keys are saved in the active level's game state.
	/// </summary>
	public bool saveKeys = true;

	/// <summary>
	/// Currency and max currency are saved under "currency" and "maxCurrency".
	/// </summary>
	public bool saveCurrency = true;

	private Dictionary<Item, int> _items = new Dictionary<Item, int>();
	private List<Item> _itemOrder = new List<Item>();
	private Dictionary<KeyType, int> _keys = new Dictionary<KeyType, int>();
	private int _currency = 0;
	private int _maxCurrency = DEFAULT_MAX_CURRENCY;

	private static PlayerInventory _instance;

#endregion

#region Properties

	/// <summary>
	/// The player's main inventory, made on first use.
	/// </summary>
	public static PlayerInventory instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerInventory();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The items held (count above 0), in the order they were first added.
	/// </summary>
	public List<Item> ItemList
	{
		get
		{
			return new List<Item>(_itemOrder);
		}
	}

	/// <summary>
	/// The badges held.
	/// </summary>
	public List<Badge> badges
	{
		get
		{
			List<Badge> result = new List<Badge>();
			for (int i = 0, count = _itemOrder.Count; i < count; i++)
			{
				if (_itemOrder[i] is Badge)
				{
					result.Add(_itemOrder[i] as Badge);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The consumables held, sorted by uid, as the backpack lists them.
	/// </summary>
	public List<Item> consumablesSorted
	{
		get
		{
			List<Item> result = new List<Item>();
			for (int i = 0, count = _itemOrder.Count; i < count; i++)
			{
				if (_itemOrder[i] is Consumable)
				{
					result.Add(_itemOrder[i]);
				}
			}
			result.Sort((a, b) => a.uid.CompareTo(b.uid));
			return result;
		}
	}

	public int currency
	{
		get
		{
			return _currency;
		}
	}

	public int maxCurrency
	{
		get
		{
			return _maxCurrency;
		}
	}

#endregion

#region Custom Methods

	public void AddItem(Item item, bool save)
	{
		AddItem(item, 1, save);
	}

	/// <summary>
	/// Adds count of the item. Nothing happens for a null item or a count below 1.
	/// </summary>
	public void AddItem(Item item, int count = 1, bool save = false)
	{
		if (item == null || count < 1)
		{
			return;
		}

		int newCount = GetNumItems(item) + count;
		SetItemCount(item, newCount, save);

		if (ItemAdded != null)
		{
			ItemAdded(item, count);
		}
	}

	public void RemoveItem(Item item, bool save)
	{
		RemoveItem(item, 1, save);
	}

	/// <summary>
	/// Removes up to count of the item; the count never goes below 0.
	/// </summary>
	public void RemoveItem(Item item, int count = 1, bool save = false)
	{
		int held = GetNumItems(item);
		if (item == null || count < 1 || held == 0)
		{
			return;
		}

		int removed = Mathf.Min(count, held);
		SetItemCount(item, held - removed, save);

		if (ItemRemoved != null)
		{
			ItemRemoved(item, removed);
		}
	}

	public int GetNumItems(Item item)
	{
		int count;
		if (item != null && _items.TryGetValue(item, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// True if an item with that display name is held.
	/// </summary>
	public bool HasItem(string itemName)
	{
		for (int i = 0, count = _itemOrder.Count; i < count; i++)
		{
			if (_itemOrder[i].itemName == itemName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds light bits, up to max currency. CurrencyUpdated gets the amount actually added.
	/// </summary>
	public void AddCurrency(int amount, bool save)
	{
		SetCurrency(_currency + amount, save);
	}

	public void RemoveCurrency(int amount, bool save)
	{
		SetCurrency(_currency - amount, save);
	}

	/// <summary>
	/// Sets the currency, kept between 0 and max currency.
	/// </summary>
	public void SetCurrency(int amount, bool save)
	{
		int newCurrency = Mathf.Clamp(amount, 0, _maxCurrency);
		int change = newCurrency - _currency;
		_currency = newCurrency;

		if (saveCurrency)
		{
			SaveUtility.SetInt("currency", _currency, save);
		}

		if (change != 0 && CurrencyUpdated != null)
		{
			CurrencyUpdated(change);
		}
	}

	/// <summary>
	/// Sets the wallet's size. Currency above the new size is cut down to it.
	/// </summary>
	public void SetMaxCurrency(int amount, bool save)
	{
		_maxCurrency = Mathf.Max(0, amount);

		if (saveCurrency)
		{
			SaveUtility.SetInt("maxCurrency", _maxCurrency, false);
		}

		if (MaxCurrencyUpdated != null)
		{
			MaxCurrencyUpdated(_maxCurrency);
		}

		// The currency itself is only written when the smaller wallet cuts it, so that setting
		// the max before the saved currency is read back does not overwrite it.
		if (_currency > _maxCurrency)
		{
			SetCurrency(_maxCurrency, save);
		}
		else if (save)
		{
			SaveUtility.Save();
		}
	}

	/// <summary>
	/// Adds (or, with a negative count, takes) keys of a type; the count never goes below 0.
	/// </summary>
	public void AddKey(KeyType type, int count, bool save)
	{
		int newCount = Mathf.Max(0, GetNumKeys(type) + count);
		_keys[type] = newCount;

		if (saveKeys)
		{
			PlayerGameState.instance.SetKeys(_keys, save);
		}

		if (KeysUpdated != null)
		{
			KeysUpdated(type, newCount);
		}
	}

	public void RemoveKey(KeyType type, int count, bool save)
	{
		AddKey(type, -count, save);
	}

	public int GetNumKeys(KeyType type)
	{
		int count;
		if (_keys.TryGetValue(type, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// Replaces the held keys with the given counts (as PlayerGameState.GetKeys returns them).
	/// It does not save.
	/// </summary>
	public void SetKeys(Dictionary<KeyType, int> keys)
	{
		_keys.Clear();
		if (keys == null)
		{
			return;
		}

		foreach (KeyValuePair<KeyType, int> pair in keys)
		{
			_keys[pair.Key] = Mathf.Max(0, pair.Value);
		}
	}

	/// <summary>
	/// Drops every key, without saving.
	/// </summary>
	public void ResetKeys()
	{
		_keys.Clear();
	}

	/// <summary>
	/// Back to a new game's inventory: no items or keys, no currency, the default wallet. The
	/// save data is not touched; the caller clears it.
	/// </summary>
	public void ResetData()
	{
		_items.Clear();
		_itemOrder.Clear();
		_keys.Clear();
		_currency = 0;
		_maxCurrency = DEFAULT_MAX_CURRENCY;
	}

	private void SetItemCount(Item item, int count, bool save)
	{
		if (count > 0)
		{
			if (!_items.ContainsKey(item))
			{
				_itemOrder.Add(item);
			}
			_items[item] = count;
		}
		else
		{
			_items.Remove(item);
			_itemOrder.Remove(item);
		}

		if (saveItems)
		{
			SaveUtility.SetInt("item_" + item.uid, count, save);
		}

		if (ItemCountUpdated != null)
		{
			ItemCountUpdated(item, count);
		}
	}

#endregion

}
