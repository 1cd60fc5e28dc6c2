using UnityEngine;

/// <summary>
/// Something the player can hold: consumables, keys and badges are kinds of item. Items are
/// assets listed in the ItemDatabase, and uid is what the save data and the database look them up
/// by.
/// </summary>
[System.Serializable]
public class Item : ScriptableObject
{

#region Fields

	/// <summary>
	/// The id the inventory is saved under ("item_" + uid) and that GetItemById finds.
	/// </summary>
	public int uid;

	/// <summary>
	/// The raw display name, used when itemNameKey is empty.
	/// </summary>
	public string itemName = string.Empty;
	public string itemNameKey = string.Empty;

	public string description = string.Empty;
	public string descriptionKey = string.Empty;

	/// <summary>
	/// The line the shop's description bubble shows.
	/// </summary>
	public string shopDescriptionKey = string.Empty;

	/// <summary>
	/// The item's sprite in the GUI collections.
	/// </summary>
	public string spriteName = string.Empty;

	/// <summary>
	/// The price of one in the shop, before bundle discounts.
	/// </summary>
	public int price;

	/// <summary>
	/// Inactive items are left out of the totals, such as the badge count of the collection
	/// achievement.
	/// </summary>
	public bool isActive = true;

	[SerializeField]
	protected ActionEffect _effect;

#endregion

#region Properties

	/// <summary>
	/// The effect played when the item is used, taken from the pool by its name.
	/// </summary>
	public ActionEffect effect
	{
		get
		{
			return _effect;
		}
	}

#endregion

}
