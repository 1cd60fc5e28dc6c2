/*
 * Applies timed attack and defense changes to the BattleCharacter on the same object. AddModifier
 * adds each value to the matching stat modifier and keeps one pooled icon per stat type above the
 * character. Expiry only happens after Init subscribes to a BattleController. At each round end
 * every entry counts down, and one reaching zero is reversed and removed. Its icon is pooled when
 * its type empties. With no modifiers left the component destroys itself, and OnDestroy pools any
 * icons left and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatModifier : MonoBehaviour
{
	private BattleCharacter _target;
	private Dictionary<CharacterStatsType, List<StatModifierInfo>> modifiers;
	private Dictionary<CharacterStatsType, tk2dSprite> sprites;
	private BattleController _battleController;
	
	
	void Awake()
	{
		_target = GetComponent<BattleCharacter>();
		modifiers = new Dictionary<CharacterStatsType, List<StatModifierInfo>>();
		sprites = new Dictionary<CharacterStatsType, tk2dSprite>();
	}
	
	void OnDestroy()
	{
		foreach(tk2dSprite sprite in sprites.Values)
		{
			sprite.SortingOrder = 0;
			ObjectPool.PoolObject2(sprite.gameObject, false);
		}
		
		modifiers.Clear();
		sprites.Clear();
		
		if(_battleController != null)
		{
			_battleController.RoundEnded -= HandleRoundEnded;
			_battleController = null;
		}
	}
	
	public void Init(BattleController battleController)
	{
		_battleController = battleController;
		_battleController.RoundEnded += HandleRoundEnded;
	}
	
	public void AddModifier(CharacterStatsType type, float value, int rounds)
	{
		StatModifierInfo info = new StatModifierInfo();
		info.type = type;
		info.value = value;
		info.rounds = rounds;
		
		// Several modifiers of one type stack, each tracked and expiring on its own.
		if(modifiers.ContainsKey(type))
		{
			modifiers[type].Add(info);
		}
		else
		{
			modifiers[type] = new List<StatModifierInfo>(new StatModifierInfo[] {info});
		}
		
		UpdateModifier(info);
		RefreshGUI();
	}
	
	private void HandleRoundEnded()
	{
		// Keys are copied because entries leave the dictionary inside the loop, and both loops run
		// backwards so RemoveAt keeps earlier indices valid.
		List<CharacterStatsType> keys = new List<CharacterStatsType>(modifiers.Keys);
		for(int i = keys.Count - 1; i >= 0; i--)
		{
			for(int j = modifiers[keys[i]].Count - 1; j >= 0; j--)
			{
				StatModifierInfo info = modifiers[keys[i]][j];
				info.rounds --;
				
				// Only exactly zero expires: rounds 2 expires at the second round end, while -1
				// keeps decreasing and never matches.
				if(info.rounds == 0)
				{
					UpdateModifier(info, true);
					modifiers[keys[i]].RemoveAt(j);
					if(modifiers[keys[i]].Count == 0)
					{
						sprites[keys[i]].SortingOrder = 0;
						ObjectPool.PoolObject2(sprites[keys[i]].gameObject, false);
						modifiers.Remove(keys[i]);
						sprites.Remove(keys[i]);
					}
				}
			}
		}
		
		if(modifiers.Count == 0)
		{
			Destroy(this);
		}
	}
	
	private void UpdateModifier(StatModifierInfo info, bool reverse = false)
	{
		float oldValue = 0f;
		float newValue = 0f;
		switch(info.type)
		{
		case CharacterStatsType.Attack:
			oldValue = _target.stats.attackModifier;
			_target.stats.attackModifier += (reverse ? -info.value : info.value);
			newValue = _target.stats.attackModifier;
			break;
		case CharacterStatsType.Defense:
			oldValue = _target.stats.defenseModifier;
			_target.stats.defenseModifier += (reverse ? -info.value : info.value);
			newValue = _target.stats.defenseModifier;
			break;
		}
		
		if(!reverse)
		{
			// Stores the change actually applied, so a later reversal subtracts that same amount.
			info.value = newValue - oldValue;
		}
	}
	
	private void RefreshGUI()
	{
		foreach(CharacterStatsType type in modifiers.Keys)
		{
			if(!sprites.ContainsKey(type))
			{
				tk2dSprite sprite = ObjectPool.instance.GetObjectForType("GUISprite", false, default(Vector3), false).GetComponent<tk2dSprite>();
				// Places the icon 6 units above the character's top edge, measured from its
				// center.
				sprite.transform.position = _target.center + new Vector3(0f, _target.bounds.size.y * 0.5f + 6f, 0f);
				sprite.transform.parent = _target.transform;
				sprite.SortingOrder = -1;
				sprite.gameObject.SetActive(true);
				sprites.Add(type, sprite);
			}
			
			SetSprite(type);
		}
	}
	
	private void SetSprite(CharacterStatsType type)
	{
		switch(type)
		{
		case CharacterStatsType.Attack:
			// A modifier below 1 shows the down icon, otherwise the up icon.
			sprites[type].SetSprite(_target.stats.attackModifier < 1f ? "gui_attackdown_icon" : "gui_attackup_icon");
			break;
		case CharacterStatsType.Defense:
			sprites[type].SetSprite(_target.stats.defenseModifier < 1f ? "gui_defensedown_icon" : "gui_defenseup_icon");
			break;
		}
	}
}
