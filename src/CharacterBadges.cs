/*
 * Keeps a character's badge slots in two parallel lists: serializable item uids, with -1 for an
 * empty slot, and the CharacterBadge components that apply them. Equipping adds a CharacterBadge
 * to the same GameObject, and destroying that component undoes its effects. BadgeEquipped and
 * BadgeUnequipped report each change by slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterBadgesData
{
	public List<int> badges = new List<int>();
}

public class CharacterBadges : MonoBehaviour
{
	public BattleCharacter battleCharacter;
	
	public event Action<int, Badge> BadgeEquipped;
	public event Action<int, Badge> BadgeUnequipped;
	
	public int slotCount = 1;

	public int numSlots
	{
		get
		{
			return _data.badges.Count;
		}
	}

	private List<CharacterBadge> _characterBadges;

	[SerializeField]
	private CharacterBadgesData _data = new CharacterBadgesData();

	public CharacterBadgesData data
	{
		get
		{
			return _data;
		}
	}

	protected void Awake()
	{
		// Replaces any serialized list with slotCount empty slots; saved slots come back through
		// SetData.
		_data.badges = new List<int>();
		_characterBadges = new List<CharacterBadge>();
		
		for(int i=0; i<slotCount; i++)
		{
			_data.badges.Add(-1);
			_characterBadges.Add(null);
		}
	}
	
	public void SetData(CharacterBadgesData data)
	{
		if(data == null)
		{
			return;
		}

		// Takes the caller's list itself, not a copy, so later slot edits also write into
		// data.badges. slotCount follows the list's length.
		_data.badges = data.badges;
		slotCount = _data.badges.Count;
		_characterBadges = new List<CharacterBadge>();

		for(int i=0; i<slotCount; i++)
		{
			_characterBadges.Add(null);
		}

		for(int i=0; i<slotCount; i++)
		{
			// A lookup that yields no Badge leaves the slot unequipped, because EquipBadge ignores
			// null.
			EquipBadge(i, GameController.instance.itemDatabase.GetItemById(data.badges[i]) as Badge);
		}
	}
	
	public void EquipBadge(int slot, Badge badge)
	{
		if(slot < 0 || slot >= slotCount || badge == null)
		{
			return;
		}
		
		_data.badges[slot] = badge.uid;
		
		// A badge already in the slot is replaced: destroying its component reverses its effects.
		if(_characterBadges[slot] != null)
		{
			// Unity destroys the old component at the end of the frame, so its OnDestroy reversal
			// runs after the new badge has been applied.
			Destroy(_characterBadges[slot]);
		}
		
		CharacterBadge characterBadge = gameObject.AddComponent<CharacterBadge>();
		// The setter runs Init, because the Awake triggered by AddComponent found no badge yet.
		characterBadge.badge = badge;
		_characterBadges[slot] = characterBadge;
		
		OnBadgeEquipped(slot, badge);
	}
	
	public void UnequipBadge(int slot)
	{
		if(slot < 0 || slot >= slotCount)
		{
			return;
		}
		
		_data.badges[slot] = -1;
		
		CharacterBadge badge = _characterBadges[slot];
		if(badge != null)
		{
			Destroy(badge);
			_characterBadges[slot] = null;
		}
		
		// Raised even when the slot was already empty.
		OnBadgeUnequipped(slot, null);
	}

	public void UnequipAllBadges()
	{
		for(int i = 0; i < slotCount; i++)
		{
			UnequipBadge(i);
		}
	}

	public void AddBadgeSlot()
	{
		_data.badges.Add(-1);
		_characterBadges.Add(null);
		slotCount++;
	}
	
	public Badge GetBadgeBySlot(int slot)
	{
		if(slot < 0 || slot >= slotCount)
		{
			return null;
		}
		
		if(_characterBadges[slot] != null)
		{
			return _characterBadges[slot].badge;
		}
		
		return null;
	}
	
	protected void OnBadgeEquipped(int slot, Badge badge)
	{
		if(BadgeEquipped != null)
		{
			BadgeEquipped(slot, badge);
		}
	}
	
	protected void OnBadgeUnequipped(int slot, Badge badge)
	{
		if(BadgeUnequipped != null)
		{
			BadgeUnequipped(slot, badge);
		}
	}
}
