using UnityEngine;

/// <summary>
/// One cell of the badge collection: a badge's icon (or nothing) that can be tapped to select the badge.
/// </summary>
public class BadgeContentItem : MonoBehaviour
{

#region Fields

	public tk2dUIItem uiItem;
	public tk2dSprite icon;

	/// <summary>
	/// Shown while the badge is worn by someone.
	/// </summary>
	public GameObject equippedMark;

	private Badge _badge;

#endregion

#region Properties

	/// <summary>
	/// The badge shown, or null for an empty cell.
	/// </summary>
	public Badge badge { get { return _badge; } }

#endregion

#region Custom Methods

	/// <summary>
	/// Shows a badge, or an empty cell for null.
	/// </summary>
	public void SetBadge(Badge newBadge)
	{
		_badge = newBadge;
		if (icon != null)
		{
			icon.gameObject.SetActive(_badge != null);
			if (_badge != null && !string.IsNullOrEmpty(_badge.spriteName))
			{
				icon.SetSprite(_badge.spriteName);
			}
		}
		if (equippedMark != null)
		{
			equippedMark.SetActive(_badge != null && _badge.isEquipped);
		}
	}

#endregion

}
