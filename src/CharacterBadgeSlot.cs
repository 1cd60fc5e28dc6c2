using UnityEngine;

/// <summary>
/// A badge slot on a character's stats panel: shows the badge worn in that slot.
/// </summary>
public class CharacterBadgeSlot : MonoBehaviour
{

#region Fields

	public tk2dUIItem uiItem;
	public tk2dSprite icon;

	/// <summary>
	/// The character's badge slot shown (0 is the first).
	/// </summary>
	public int slot;

#endregion

#region Custom Methods

	/// <summary>
	/// Shows the badge worn, or an empty slot.
	/// </summary>
	public void Show(Badge badge)
	{
		if (icon != null)
		{
			icon.gameObject.SetActive(badge != null);
			if (badge != null && !string.IsNullOrEmpty(badge.spriteName))
			{
				icon.SetSprite(badge.spriteName);
			}
		}
	}

#endregion

}
