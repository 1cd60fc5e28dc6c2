using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An item that a character equips into a badge slot. Its effects are applied by the
/// CharacterBadge component that equipping adds.
/// </summary>
[System.Serializable]
public class Badge : Item
{

#region Fields

	/// <summary>
	/// The characters that may wear this badge.
	/// </summary>
	public List<Character> canBeEquippedBy = new List<Character>();

	public List<BadgeEffect> effects = new List<BadgeEffect>();

	/// <summary>
	/// Set while some character wears the badge, so it cannot be worn twice. It is not saved: the
	/// characters' badge slots are, and loading them sets it again.
	/// </summary>
	[System.NonSerialized]
	public bool isEquipped;

#endregion

}
