/*
 * Shows the icon and owned count of one item next to the leader. The count stays current through
 * the inventory's ItemCountUpdated event, which is subscribed on Start and removed on destroy.
 */
using UnityEngine;


public class ShopCurrentInventory : MonoBehaviour
{
	public tk2dSlicedSprite backing;
	public tk2dTextMesh count;
	public tk2dSprite icon;

	private PlayerInventory _activeInventory;
	private Item _curItem;

	private int _sortingOrder;

	private void Start()
	{
		_activeInventory = PlayerGameState.instance.activeInventory;
		_activeInventory.ItemCountUpdated += HandleOnItemCountUpdated;

		Refresh();
	}

	private void OnDestroy()
	{
		_activeInventory.ItemCountUpdated -= HandleOnItemCountUpdated;
		_activeInventory = null;
	}

	/// <summary>
	/// Uses the count the event passes in, and only for the item currently shown.
	/// </summary>
	private void HandleOnItemCountUpdated(Item item, int count)
	{
		if (item == _curItem)
		{
			this.count.text = count.ToString();
		}
	}

	private void Refresh()
	{
		// With no item, the previous icon and count stay as they were.
		if (_curItem == null)
		{
			return;
		}

		icon.SetSprite(_curItem.spriteName);
		count.text = PlayerGameState.instance.activeInventory.GetNumItems(_curItem).ToString();
	}

	public Item curItem
	{
		get
		{
			return _curItem;
		}
		set
		{
			// Assigning the same item again does not refresh.
			if (value == _curItem)
			{
				return;
			}

			_curItem = value;
			Refresh();
		}
	}

	public int sortingOrder
	{
		get
		{
			return _sortingOrder;
		}
		set
		{
			// An unchanged order is skipped; otherwise it is copied to the backing, text and icon
			// together.
			if (value == _sortingOrder)
			{
				return;
			}

			_sortingOrder = value;

			backing.SortingOrder = value;
			count.SortingOrder = value;
			icon.SortingOrder = value;
		}
	}
}
