using UnityEngine;

/// <summary>
/// One character's panel on the pause screen: level, hit points and the stats, and two badge slots.
/// Tapping a slot equips the badge selected in the collection (when the character can wear it), or takes
/// off the badge worn there when none is selected.
/// </summary>
public class CharacterStatsPanel : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The character this panel shows.
	/// </summary>
	public Character character;

	public tk2dSlicedSprite backingSprite;
	public tk2dTextMesh levelText;
	public tk2dTextMesh hitPointsText;
	public tk2dTextMesh attackText;
	public tk2dTextMesh defenseText;
	public tk2dTextMesh luckText;
	public CharacterBadgeSlot badgeSlot1;
	public CharacterBadgeSlot badgeSlot2;

	/// <summary>
	/// Where the badge to equip is selected.
	/// </summary>
	public BadgeCollectionGUI badgeCollectionGUI;

	private PlayerCharacter _playerCharacter;

#endregion

#region Properties

	/// <summary>
	/// The party member shown, set by CharacterStatsPanels.
	/// </summary>
	public PlayerCharacter playerCharacter
	{
		get { return _playerCharacter; }
		set
		{
			Listen(false);
			_playerCharacter = value;
			Listen(enabled);
			Refresh();
		}
	}

#endregion

#region Custom Methods

	private void OnEnable()
	{
		Listen(true);
		badgeSlot1.uiItem.OnClickUIItem += HandleSlotClick;
		if (badgeSlot2 != null)
		{
			badgeSlot2.uiItem.OnClickUIItem += HandleSlotClick;
		}
	}

	private void OnDisable()
	{
		Listen(false);
		badgeSlot1.uiItem.OnClickUIItem -= HandleSlotClick;
		if (badgeSlot2 != null)
		{
			badgeSlot2.uiItem.OnClickUIItem -= HandleSlotClick;
		}
	}

	/// <summary>
	/// Turns the badge slots' input on or off (a slot the character lacks stays off).
	/// </summary>
	public void EnableInput(bool enable)
	{
		badgeSlot1.uiItem.enabled = enable && HasSlot(badgeSlot1);
		if (badgeSlot2 != null)
		{
			badgeSlot2.uiItem.enabled = enable && HasSlot(badgeSlot2);
		}
	}

	/// <summary>
	/// Shows the character's current level, stats and badges.
	/// </summary>
	public void Refresh()
	{
		if (_playerCharacter == null)
		{
			return;
		}

		CharacterStats stats = _playerCharacter.battleChar.stats;
		SetText(levelText, _playerCharacter.level.level.ToString());
		SetText(hitPointsText, stats.hitPoints + "/" + stats.calculatedHitPoints);
		SetText(attackText, stats.calculatedAttack.ToString());
		SetText(defenseText, stats.calculatedDefense.ToString());
		SetText(luckText, stats.calculatedLuck.ToString());

		CharacterBadges badges = _playerCharacter.battleChar.badges;
		badgeSlot1.Show(badges.GetBadgeBySlot(badgeSlot1.slot));
		if (badgeSlot2 != null)
		{
			badgeSlot2.gameObject.SetActive(HasSlot(badgeSlot2));
			badgeSlot2.Show(badges.GetBadgeBySlot(badgeSlot2.slot));
		}
	}

	/// <summary>
	/// Follows the shown character's stats, so the panel shows each change: a badge's effects are taken back
	/// when its component is destroyed, after the slot was tapped, and a badge moved to another character
	/// changes this one's stats too.
	/// </summary>
	private void Listen(bool listen)
	{
		if (_playerCharacter == null)
		{
			return;
		}
		_playerCharacter.battleChar.stats.Changed -= Refresh;
		if (listen)
		{
			_playerCharacter.battleChar.stats.Changed += Refresh;
		}
	}

	private bool HasSlot(CharacterBadgeSlot badgeSlot)
	{
		return _playerCharacter != null && badgeSlot.slot < _playerCharacter.battleChar.badges.slotCount;
	}

	private static void SetText(tk2dTextMesh textMesh, string text)
	{
		if (textMesh != null)
		{
			textMesh.text = text;
		}
	}

	private void HandleSlotClick(tk2dUIItem uiItem)
	{
		if (_playerCharacter == null)
		{
			return;
		}

		CharacterBadgeSlot badgeSlot = uiItem.GetComponentInParent<CharacterBadgeSlot>();
		if (badgeSlot == null)
		{
			return;
		}

		CharacterBadges badges = _playerCharacter.battleChar.badges;
		Badge selected = badgeCollectionGUI != null ? badgeCollectionGUI.selectedBadge : null;
		Badge worn = badges.GetBadgeBySlot(badgeSlot.slot);

		if (selected != null && selected.canBeEquippedBy.Contains(character))
		{
			if (worn == selected)
			{
				return;
			}
			// A badge is worn by one character at a time: take it off wherever it is.
			if (selected.isEquipped && GameController.instance != null)
			{
				UnequipEverywhere(selected);
			}
			if (worn != null)
			{
				worn.isEquipped = false;
				badges.UnequipBadge(badgeSlot.slot);
			}
			badges.EquipBadge(badgeSlot.slot, selected);
			selected.isEquipped = true;
			badgeCollectionGUI.ClearSelection();
		}
		else if (selected == null && worn != null)
		{
			worn.isEquipped = false;
			badges.UnequipBadge(badgeSlot.slot);
			if (badgeCollectionGUI != null)
			{
				badgeCollectionGUI.Refresh();
			}
		}
		else
		{
			return;
		}

		SaveUtility.SaveCharacterBadges(_playerCharacter, true);
		Refresh();
	}

	private static void UnequipEverywhere(Badge badge)
	{
		foreach (PlayerCharacter member in GameController.instance.party)
		{
			CharacterBadges badges = member.battleChar.badges;
			for (int slot = 0; slot < badges.slotCount; ++slot)
			{
				if (badges.GetBadgeBySlot(slot) == badge)
				{
					badges.UnequipBadge(slot);
					SaveUtility.SaveCharacterBadges(member, false);
				}
			}
		}
		badge.isEquipped = false;
	}

#endregion

}
