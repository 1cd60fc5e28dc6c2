using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pause screen's collection of the badges the player owns, one cell each (at least minCells).
/// Tapping a badge selects it, shows its description in the speech bubble and raises BadgeSelected; a
/// character panel's badge slot then equips the selected badge.
/// </summary>
public class BadgeCollectionGUI : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised with the badge the player tapped.
	/// </summary>
	public event System.Action<Badge> BadgeSelected;

	/// <summary>
	/// The panel behind the cells.
	/// </summary>
	public tk2dSlicedSprite backing;

	/// <summary>
	/// Shows the selected badge's name and description.
	/// </summary>
	public PauseSpeechBubble speechBubble;

	/// <summary>
	/// A cell to copy (holding a BadgeContentItem); it stays inactive itself.
	/// </summary>
	public GameObject contentItemTemplate;

	/// <summary>
	/// Where the cells are laid out.
	/// </summary>
	public Transform contentRoot;

	public int columns = 4;
	public Vector2 cellSize = new Vector2(48f, 48f);
	public int minCells = 8;

	private List<GameObject> _cachedContentItems = new List<GameObject>();
	private Badge _selectedBadge;
	private bool _itemsEnabled = true;

#endregion

#region Properties

	/// <summary>
	/// The cells made so far, in order.
	/// </summary>
	public List<GameObject> CachedContentItems { get { return _cachedContentItems; } }

	/// <summary>
	/// The badge last tapped, until it is equipped or the screen closes.
	/// </summary>
	public Badge selectedBadge { get { return _selectedBadge; } }

#endregion

#region Custom Methods

	private void OnEnable()
	{
		_selectedBadge = null;
		Refresh();
	}

	private void OnDisable()
	{
		_selectedBadge = null;
	}

	/// <summary>
	/// Fills the cells from the active inventory's badges.
	/// </summary>
	public void Refresh()
	{
		List<Badge> badges = PlayerGameState.instance.activeInventory.badges;
		int cells = Mathf.Max(minCells, badges.Count);

		while (_cachedContentItems.Count < cells)
		{
			GameObject cell = Instantiate(contentItemTemplate) as GameObject;
			int index = _cachedContentItems.Count;
			cell.transform.parent = contentRoot != null ? contentRoot : transform;
			cell.transform.localPosition = new Vector3((index % columns) * cellSize.x, -(index / columns) * cellSize.y, 0f);
			cell.name = "Badge" + index;
			cell.SetActive(true);
			cell.GetComponentInChildren<BadgeContentItem>().uiItem.OnClickUIItem += HandleItemClick;
			_cachedContentItems.Add(cell);
		}

		for (int i = 0; i < _cachedContentItems.Count; ++i)
		{
			BadgeContentItem item = _cachedContentItems[i].GetComponentInChildren<BadgeContentItem>();
			item.SetBadge(i < badges.Count ? badges[i] : null);
			item.uiItem.enabled = _itemsEnabled && item.badge != null;
		}
	}

	/// <summary>
	/// Turns the badge cells' input on or off; only the parts flagged are changed (the collection has no
	/// scrolling of its own).
	/// </summary>
	public void EnableInput(bool enable, bool items, bool scrolling)
	{
		if (!items)
		{
			return;
		}

		_itemsEnabled = enable;
		for (int i = 0; i < _cachedContentItems.Count; ++i)
		{
			BadgeContentItem item = _cachedContentItems[i].GetComponentInChildren<BadgeContentItem>();
			item.uiItem.enabled = enable && item.badge != null;
		}
	}

	/// <summary>
	/// Forgets the selection (after it was equipped) and redraws the cells.
	/// </summary>
	public void ClearSelection()
	{
		_selectedBadge = null;
		Refresh();
	}

	private void HandleItemClick(tk2dUIItem uiItem)
	{
		BadgeContentItem item = uiItem.GetComponentInParent<BadgeContentItem>();
		if (item == null)
		{
			item = uiItem.GetComponentInChildren<BadgeContentItem>();
		}
		if (item == null || item.badge == null)
		{
			return;
		}

		_selectedBadge = item.badge;
		if (speechBubble != null)
		{
			speechBubble.DisplayBadgeInfo(item.badge);
		}
		if (BadgeSelected != null)
		{
			BadgeSelected(item.badge);
		}
	}

#endregion

}
