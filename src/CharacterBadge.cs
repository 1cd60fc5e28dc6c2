/*
 * Turns one Badge's effect list into live changes on a BattleCharacter. Init applies every
 * Permanent effect through ProcessEffect and, for each other condition, subscribes one handler to
 * the matching character or BattleController event. Each handler calls ProcessEffects, which rolls
 * each effect of that condition and passes the ones that succeed to ProcessEffect. OnDestroy walks
 * the list again: it calls ProcessEffect with reverse set for the permanent effects and removes
 * the handlers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Applies one badge to battleCharacter. Permanent effects apply at once, other conditions
/// subscribe to battle events, and OnDestroy reverses the permanent ones and unsubscribes.
/// </summary>
public class CharacterBadge : MonoBehaviour
{
	public BattleCharacter battleCharacter;
	/// <summary>
	/// Init reads this field from Awake. A component added at runtime starts with it null, so
	/// nothing happens until the badge property is assigned.
	/// </summary>
	[SerializeField] private Badge _badge;
	
	public Badge badge
	{
		get
		{
			return _badge;
		}

		set
		{
			// Reassigning the same badge is ignored, so its permanent effects are not applied a
			// second time and its handlers are not subscribed twice.
			if(value == _badge)
			{
				return;
			}

			_badge = value;
			Init();
		}
	}

	/// <summary>
	/// Set when the application quits, so OnDestroy, which Unity calls afterwards, skips reversing
	/// effects during shutdown.
	/// </summary>
	private bool _applicationQuit = false;
	
	#region MonoBehaviour Methods
	private void Awake()
	{
		// Falls back to a BattleCharacter on the same GameObject when none was assigned in the
		// inspector; Init needs it for the subscriptions.
		if(battleCharacter == null)
		{
			battleCharacter = GetComponent<BattleCharacter>();
		}
		
		Init();
	}
	
	private void OnApplicationQuit()
	{
		_applicationQuit = true;
	}
	
	private void OnDestroy()
	{
		if(_applicationQuit || battleCharacter == null)
		{
			return;
		}
		
		int numEffects = _badge.effects.Count;
		for(int i = 0; i < numEffects; i++)
		{
			// Reverse the permanent effects, the only ones applied at once
			if(_badge.effects[i].condition == BadgeEffectCondition.Permanent)
			{
				// With reverse true, stat, XP, color and resistance amounts are negated; status
				// effects, star points and healing are not undone.
				ProcessEffect(_badge.effects[i], null, true);
			}
			
			// Reset all effect conditions
			switch(_badge.effects[i].condition)
			{
				case BadgeEffectCondition.OnAttack:
					battleCharacter.DealDamageTo -= HandleOnDealDamageTo;
					break;
				case BadgeEffectCondition.OnDefend:
					battleCharacter.DamageDealtFrom -= HandleOnDamageDealtFrom;
					break;
				case BadgeEffectCondition.OnBlock:
					battleCharacter.DamageDealtFrom -= HandleDamageDealtFromBlocked;
					break;
				case BadgeEffectCondition.OnDefeat:
					battleCharacter.Death -= HandleOnDeath;
					break;
				case BadgeEffectCondition.OnBattleStart:
					BattleController.instance.BattleStarted -= HandleBattleStarted;
					// Only a GemBC raises ReviveComplete, which matches the extra subscription
					// made in Init.
					GemBC gemCharacter = battleCharacter as GemBC;
					if(gemCharacter != null)
					{
						gemCharacter.ReviveComplete -= HandleReviveComplete;
					}
					break;
				case BadgeEffectCondition.OnTurnStart:
					BattleController.instance.PlayerTurnStarted -= HandlePlayerTurnStarted;
					break;
			}
		}
	}
	#endregion

	#region Private Methods
	private void Init()
	{
		if(_badge == null)
		{
			return;
		}
		
		// Tracks the conditions already hooked, so several effects sharing a condition get one
		// subscription. ProcessEffects already loops over all of them, so a second handler would
		// fire each effect twice.
		HashSet<BadgeEffectCondition> conditionHandlersInitialized = new HashSet<BadgeEffectCondition>();
		foreach(BadgeEffect effect in _badge.effects)
		{
		if(effect.condition == BadgeEffectCondition.Permanent)
			{
				ProcessEffect(effect);
			}
			else if(!conditionHandlersInitialized.Contains(effect.condition))
			{
				switch(effect.condition)
				{
					case BadgeEffectCondition.OnAttack:
						battleCharacter.DealDamageTo += HandleOnDealDamageTo;
						break;
					case BadgeEffectCondition.OnDefend:
						// OnDefend and OnBlock both listen to DamageDealtFrom with separate
						// handlers; the block handler acts only when the blocked flag is set.
						battleCharacter.DamageDealtFrom += HandleOnDamageDealtFrom;
						break;
					case BadgeEffectCondition.OnBlock:
						battleCharacter.DamageDealtFrom += HandleDamageDealtFromBlocked;
						break;
					case BadgeEffectCondition.OnDefeat:
						battleCharacter.Death += HandleOnDeath;
						break;
					case BadgeEffectCondition.OnBattleStart:
						BattleController.instance.BattleStarted += HandleBattleStarted;
						GemBC gemCharacter = battleCharacter as GemBC;
						if(gemCharacter != null)
						{
							gemCharacter.ReviveComplete += HandleReviveComplete;
						}
						break;
					case BadgeEffectCondition.OnTurnStart:
						BattleController.instance.PlayerTurnStarted += HandlePlayerTurnStarted;
						break;
				}
				
				// Mark this condition as having an active listener.
				conditionHandlersInitialized.Add(effect.condition);
			}
		}
	}
	
	// Handles the condition of being revived in battle.
	private void HandleReviveComplete(GemBC character)
	{
		// A GemBC revived while in battle reruns its OnBattleStart effects, the same set that
		// HandleBattleStarted runs.
		if(character.inBattle)
		{
			ProcessEffects(BadgeEffectCondition.OnBattleStart);
		}
	}
	
	private void HandlePlayerTurnStarted()
	{
		ProcessEffects(BadgeEffectCondition.OnTurnStart);
	}
	
	private void HandleBattleStarted()
	{
		ProcessEffects(BadgeEffectCondition.OnBattleStart);
	}
	
	private void HandleOnDealDamageTo(int amount, bool critical, BattleCharacter to)
	{
		// No OnAttack effect fires on a target already marked dead.
		if(!to.stats.isDead)
		{
			ProcessEffects(BadgeEffectCondition.OnAttack, to, false, critical);
		}
	}
	
	private void HandleOnDamageDealtFrom(int amount, bool blocked, List<BattleCharacter> from, IAction action)
	{
		// Only the first attacker in the list becomes the effect target.
		ProcessEffects(BadgeEffectCondition.OnDefend, from[0]);
	}
	
	private void HandleDamageDealtFromBlocked(int amount, bool blocked, List<BattleCharacter> from, IAction action)
	{
		if(blocked)
		{
			ProcessEffects(BadgeEffectCondition.OnBlock, from[0]);
		}
	}
	
	private void HandleOnDeath(BattleCharacter character)
	{
		ProcessEffects(BadgeEffectCondition.OnDefeat);
	}
	
	private void ProcessEffects(BadgeEffectCondition condition, BattleCharacter target = null, bool reverse = false, bool critical = false)
	{
		int numEffects = _badge.effects.Count;
		for(int i = 0; i < numEffects; i++)
		{
			BadgeEffect effect = _badge.effects[i];
			if(effect.condition == condition)
			{
				// Random.Range with ints excludes the upper bound and returns 0 to 99. A
				// probability of 25 passes on 25 of those 100 values; 100 always passes and 0
				// never does.
				if(Random.Range(0, 100) < effect.probability)
				{
					// An OnAttack effect with boolValue set fires only on critical hits, and the
					// roll above is still made first.
					if(effect.condition == BadgeEffectCondition.OnAttack && !critical && effect.boolValue)
					{
						continue;
					}
					
					ProcessEffect(effect, target);
				}
			}
		}
	}
	
	private void ProcessEffect(BadgeEffect effect, BattleCharacter target = null, bool reverse = false)
	{
		switch(effect.type)
		{
		case BadgeEffectType.StatusEffect:
			if(!reverse)
			{
				// A null target, as with permanent or battle-start effects, falls back to the
				// badge wearer.
				if(effect.target == BadgeEffectTargetType.Self || target == null)
				{
					// colors works here as an exclusion list: characters of a listed color are
					// spared the status effect. The effect type is resolved by name with
					// System.Type.GetType.
					if(!effect.colors.Contains(battleCharacter.color))
					{
						battleCharacter.AddStatusEffect(System.Type.GetType(effect.statusEffectType), effect.intValue, string.Empty);
					}
				}
				else
				{
					if(!effect.colors.Contains(target.color))
					{
						target.AddStatusEffect(System.Type.GetType(effect.statusEffectType), effect.intValue, string.Empty);
					}
				}
			}
			break;
		case BadgeEffectType.StatBonus:
			// Uses the modifier and not the bonus. The reason for this is to prevent
			// the bonuses from other sources from being tampered with.
			battleCharacter.stats.AddToStatModifier(effect.characterStatType, effect.intValue * 0.01f * (reverse ? -1 : 1));
			break;
		case BadgeEffectType.StarPointBonus:
			if(!reverse)
			{
				BattleHelper.DropItem(5, effect.intValue, target);
			}
			break;
		case BadgeEffectType.XPBonus:
			// intValue is a percentage: 20 adds 0.2 to xpBonus, and reversal subtracts the same
			// 0.2.
			battleCharacter.level.xpBonus += effect.intValue * 0.01f * (reverse ? -1 : 1);
			break;
		case BadgeEffectType.ColorAttackBonus:
			int numEffectColors = effect.colors.Count;
			for(int i = 0; i < numEffectColors; i++)
			{
				// colors and colorBonuses are parallel lists: colorBonuses[i] is the percentage
				// for colors[i], so colorBonuses needs at least as many entries as colors.
				battleCharacter.stats.AddToColorAttackBonus(effect.colors[i], effect.colorBonuses[i] * 0.01f * (reverse ? -1 : 1));
			}
			break;
		case BadgeEffectType.ColorDefenseBonus:
			numEffectColors = effect.colors.Count;
			for(int i = 0; i < numEffectColors; i++)
			{
				battleCharacter.stats.AddToColorDefenseBonus(effect.colors[i], effect.colorBonuses[i] * 0.01f * (reverse ? -1 : 1));
			}
			break;
		case BadgeEffectType.ColorLuckBonus:
			numEffectColors = effect.colors.Count;
			for(int i = 0; i < numEffectColors; i++)
			{
				battleCharacter.stats.AddToColorLuckBonus(effect.colors[i], effect.colorBonuses[i] * 0.01f * (reverse ? -1 : 1));
			}
			break;
		case BadgeEffectType.RestoreHitPoints:
			if(!reverse)
			{
				// Idle state is sampled before Heal, so the check reflects the clip that was
				// playing when healing began.
				bool idle = (battleCharacter.animator.currentClip == battleCharacter.animator.defaultClip);
				battleCharacter.Heal (effect.intValue);
				
				// If currently idle, replay the idle animation to resolve HP orbs merging/unmerging.
				if(idle)
				{
					battleCharacter.PlayIdle(true);
				}
			}
			break;
		case BadgeEffectType.StatusEffectTypeResistance:
			// probability doubles as the resistance amount here and is negated on reversal.
			battleCharacter.AddStatusEffectTypeResistance(effect.statusType, reverse ? -effect.probability : effect.probability);
			break;
		case BadgeEffectType.StatusEffectResistance:
			battleCharacter.AddStatusEffectResistance(System.Type.GetType(effect.statusEffectType), reverse ? -effect.probability : effect.probability);
			break;
		}
	}
	#endregion
}
