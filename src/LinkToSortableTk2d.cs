using UnityEngine;

/// <summary>
/// Keeps this object's sprites drawn just above (or below, by offset) another sortable, following its order.
/// </summary>
public class LinkToSortableTk2d : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The sortable whose order is followed.
	/// </summary>
	public Sortable sortable;

	public int offset = 1;

	private tk2dBaseSprite[] _sprites;

#endregion

#region Custom Methods

	private void Awake()
	{
		_sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
	}

	private void LateUpdate()
	{
		if (sortable == null)
		{
			return;
		}

		int order = sortable.sortingOrder + offset;
		for (int i = 0; i < _sprites.Length; ++i)
		{
			_sprites[i].SortingOrder = order;
		}
	}

#endregion

}
