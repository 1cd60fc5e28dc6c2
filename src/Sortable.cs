/*
 * Keeps an integer sorting order and pushes each change to subclasses through UpdateSortingOrder.
 * It also passes the order down to linked sortables with their offsets, which pass it on to their
 * own links in turn.
 */
using UnityEngine;

using System.Collections.Generic;

[ExecuteInEditMode]
public class Sortable : MonoBehaviour
{
	public Transform sortTarget;
	public bool includeInSortManager;
	public List<SortableLink> linkedSortables = new List<SortableLink>();
	public bool updateInEditor = true;

	/// <summary>
	/// Starts at -1, so setting -1 before any other value is skipped as unchanged.
	/// </summary>
	protected int _sortingOrder = -1;

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// When the component is reset in the editor, an empty sortTarget defaults to this object's own
	/// transform.
	/// </summary>
	private void Reset()
	{
		if (sortTarget == null)
		{
			sortTarget = transform;
		}
	}

	/// <summary>
	/// Example: this order set to 5 with a link offset of 2 gives the linked sortable 7, and its
	/// own links are offset from 7.
	/// </summary>
	public void SetSortingOrder(int order)
	{
		if (order == _sortingOrder)
		{
			return;
		}

		_sortingOrder = order;
		UpdateSortingOrder();

		int length = linkedSortables.Count;
		for(int i = 0; i < length; i++)
		{
			linkedSortables[i].sortable.SetSortingOrder(_sortingOrder + linkedSortables[i].offset);
		}
	}

	public void AddLinkedSortable(Sortable sortable, int offset = 0)
	{
		linkedSortables.Add(new SortableLink(sortable, offset));
		
		// The new link is synced at once from the current order, even if that is still -1.
		sortable.SetSortingOrder(_sortingOrder + offset);
	}

	/// <summary>
	/// Removes only the first link to that sortable and leaves its current order unchanged.
	/// </summary>
	public void RemoveLinkedSortable(Sortable sortable)
	{
		int length = linkedSortables.Count;
		for(int i = 0; i < length; i++)
		{
			if(linkedSortables[i].sortable == sortable)
			{
				linkedSortables.RemoveAt(i);
				break;
			}
		}
	}

	protected virtual void UpdateSortingOrder()
	{
	}

	public int sortingOrder
	{
		get
		{
			return _sortingOrder;
		}
		set
		{
			SetSortingOrder(value);
		}
	}
}
