/*
 * Base for battle action effects. Init records caster, targets, controller and action and
 * registers the effect in the static activeActions list; subclasses run the effect as a coroutine
 * from Play, and Done runs the subclass Reset and unregisters it. While an effect is live, Update
 * watches for taps and, once a subclass calls StartBonusCheck, sorts each tap into early, on-time
 * or late; the on-time flag isBonusTap later decides in HitTargetPlayer whether the player blocks.
 * Damage helpers get a DamageResult from BattleHelper, apply block, bubble and critical rules,
 * play feedback and pass the result to the target. Static tap counters persist across every effect
 * and drive a tutorial hint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mutable damage record; the hit helpers below lower amount and clear isCritical in place before
/// applying it.
/// </summary>
public class DamageResult
{
	public int amount;
	public bool isCritical;
	
	public DamageResult(int amount, bool isCritical = false)
	{
		this.amount = amount;
		this.isCritical = isCritical;
	}
}

public class ActionEffect : MonoBehaviour
{
	/// <summary>
	/// Shared by every effect: set true when a bonus window opens and cleared by any early, on-time
	/// or late tap, so EndBonusCheck can tell a window that got no tap at all.
	/// </summary>
	protected static bool noTapAttempted = false;
	
	/// <summary>
	/// Effects between Init and Done; WaitForActiveActions waits until this is empty, so every Init
	/// needs a matching Done.
	/// </summary>
	public static List<ActionEffect> activeActions = new List<ActionEffect>();
	
	protected static float DEFENSE_TIME = 0.35f;
	protected static float DEFENSE_CANCEL_WINDOW_TIME = 0.2f;
	/// <summary>
	/// Length in seconds of both the span before a window in which a tap cancels it and the span
	/// after it in which a tap counts as late.
	/// </summary>
	protected static float BONUS_CANCEL_TIME = 0.16f;
	
	/// <summary>
	/// Consecutive windows with no tap, kept per side; a window on that side that gets any tap
	/// resets its counter.
	/// </summary>
	public static int noTapAttemptsOffense = 0;
	public static int noTapAttemptsDefense = 0;
	/// <summary>
	/// Early or late taps since the last on-time tap; reaching the GameSettings threshold shows a
	/// hint and resets it.
	/// </summary>
	public static int failedTapAttempts = 0;
	
	public AudioClip hitSound;
	
	protected BattleCharacter _caster;
	protected List<BattleCharacter> _targets;
	protected BattleController _battleController;
	protected IAction _action;
	
	protected float curTapTime;
	protected float prevTapTime;
	
	protected bool isDefenseBonus;
	
	protected float bonusStartTime;
	protected float bonusTimeCount;
	protected float postBonusTimeCount;
	protected bool checkForBonusTap;
	
	/// <summary>
	/// True only when the latest window got an on-time tap; cleared when a new window opens and
	/// read by HitTargetPlayer to allow a block.
	/// </summary>
	protected bool isBonusTap;
	protected bool bonusCanceled;
	protected bool lastHitBlocked;
	
	/// <summary>
	/// When set, a tap just before the window does not cancel it and a tap just after it is not
	/// counted as late.
	/// </summary>
	protected bool ignoreCancelWindow;
	
	// camera
	protected ActionEffectCamera _actionCamera;
	
	public event System.Action BonusTapped;
	
	protected virtual void Awake()
	{
		_actionCamera = GetComponent<ActionEffectCamera>();
	}
	
	public virtual void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		_caster = caster;
		_targets = targets;
		_battleController = battleController;
		_action = action;
		
		lastHitBlocked = false;
		ignoreCancelWindow = false;
		
		// Starting both tap times at now means a window opened within BONUS_CANCEL_TIME of Init
		// counts as early unless ignoreCancelWindow is set.
		curTapTime = prevTapTime = Time.time;
		
		activeActions.Add(this);
	}
	
	public virtual IEnumerator Play()
	{
		yield break;
	}
	
	protected virtual void Reset()
	{
		// subclass should override this to reset values to their default and to remove any event listeners or other things when completed
	}
	
	/// <summary>
	/// Runs subclass cleanup, unregisters from activeActions and drops the controller reference;
	/// _caster and _targets stay set.
	/// </summary>
	public virtual void Done()
	{
		Reset();
		
		activeActions.Remove(this);
		
		_battleController = null;
	}
	
	// main player calls basic attack or weapon
	protected void DoDamage(BattleCharacter caster, BattleCharacter target, float damageModifier)
	{
		// Applies damage with no animation, sound or block check and always reports the hit as
		// unblocked.
		DamageResult damageResult = BattleHelper.CalculateDamage(caster, target, damageModifier);
		target.DoDamage(damageResult, new List<BattleCharacter>{caster}, _action, false);
	}
	
	// regular melee attack
	protected void HitTarget(BattleCharacter caster, BattleCharacter target, float damageModifier, bool targetIsPlayer = false, bool isBlockable = true)
	{
		DamageResult damageResult = BattleHelper.CalculateDamage(caster, target, damageModifier);
		
		// Only hits on the player side go through the block check; enemy hits go through the
		// bubble and message logic instead.
		if(targetIsPlayer)
		{
			HitTargetPlayer(target, damageResult, isBlockable);
		}
		else
		{
			HitTargetEnemy(target, damageResult);
		}
	}
	
	// team attack
	protected void HitTarget(List<BattleCharacter> casters, BattleCharacter target, float damageModifier, bool targetIsPlayer = false, bool isBlockable = true)
	{
		// Same routing as the single-caster overload, but the damage is computed from the whole
		// list of casters.
		DamageResult damageResult = BattleHelper.CalculateDamage(casters, target, damageModifier);
		
		if(targetIsPlayer)
		{
			HitTargetPlayer(target, damageResult, isBlockable);
		}
		else
		{
			HitTargetEnemy(target, damageResult);
		}
	}
	
	protected void HitTargetPlayer(BattleCharacter target, DamageResult damageResult, bool isBlockable = true)
	{
		// check for can block
		if(isBlockable && target.properties.canBlock && !target.properties.isParalyzed && isBonusTap)
		{
			lastHitBlocked = true;
			
			// a blocked critical hit loses its critical bonus
			if(damageResult.isCritical)
			{
				// Divides the critical multiplier back out, rounding up, so the block reduction
				// below starts from the non-critical amount.
				damageResult.amount = Mathf.CeilToInt(damageResult.amount / BattleHelper.CRITICAL_MULTIPLIER);
				damageResult.isCritical = false;
			}
			
			// The factor is clamped to 0..1 and rounded up: a blockDamageReduction of 0.25 turns
			// 20 into 15, and 0.3 turns 21 into ceil(14.7) = 15.
			damageResult.amount = Mathf.CeilToInt(damageResult.amount * Mathf.Clamp01(1f - _caster.blockDamageReduction));
			
			target.animator.Play("block", true);
			
			// A block sound is picked at random from the target's list and skipped when the list
			// is empty.
			if(target.sounds.blockSounds.Count > 0)
			{
				GFAudioManager.instance.PlayClip(target.sounds.blockSounds[UnityEngine.Random.Range(0, target.sounds.blockSounds.Count)], 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			}
		}
		else
		{
			// didn't block, so play hit animation
			lastHitBlocked = false;
			
			target.PlayHit();
			
			GFAudioManager.instance.PlayClip(hitSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
		
		// lastHitBlocked keeps this outcome for subclasses and is also passed to the target's
		// DoDamage.
		target.DoDamage(damageResult, new List<BattleCharacter>{_caster}, _action, lastHitBlocked);
	}
	
	protected void HitTargetEnemy(BattleCharacter target)
	{
		target.PlayHit();
		
		GFAudioManager.instance.PlayClip(hitSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
	}
	
	protected void HitTargetEnemy(BattleCharacter target, DamageResult damageResult)
	{
		// A target carrying a BlueAnglerFishBubble takes zero damage, loses any critical and
		// starts the bubble's Use coroutine on the battle controller instead of the hit animation;
		// DoDamage still runs with the zeroed result.
		BlueAnglerFishBubble bubble = target.GetComponent<BlueAnglerFishBubble>();
		if(bubble != null)
		{
			damageResult.amount = 0;
			damageResult.isCritical = false;
			_battleController.StartCoroutine(bubble.Use());
		}
		else
		{
			target.PlayHit();
		}
		
		GFAudioManager.instance.PlayClip(hitSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		// Invincible targets show IMMUNE, which takes precedence over the critical message and
		// sound.
		if(target.properties.isInvincible)
		{
			// show immune
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Other, "IMMUNE", target.center);
		}
		else if(damageResult.isCritical)
		{
			// show lucky
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Lucky, target.center);
			GFAudioManager.instance.PlayClip("sfx_battle_lucky", 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
		
		target.DoDamage(damageResult, new List<BattleCharacter>{_caster}, _action, false);
	}
	
	/// <summary>
	/// Opens a tap window of time seconds; a time of zero or less does nothing. defenseBonus picks
	/// which no-tap counter EndBonusCheck updates.
	/// </summary>
	protected void StartBonusCheck(float time, bool defenseBonus=true)
	{
		if(time > 0)
		{
			isDefenseBonus = defenseBonus;
			
			bonusStartTime = Time.time;
			postBonusTimeCount = 0;
			isBonusTap = false;
			
			noTapAttempted = true;
			
			// A tap within BONUS_CANCEL_TIME before the window cancels it: with the window at
			// 10.0, a tap at 9.9 is not before 9.84 so it is early, while a tap at 9.8 lets the
			// window open.
			if(curTapTime < bonusStartTime - BONUS_CANCEL_TIME || ignoreCancelWindow)
			{
				bonusTimeCount = time;
				bonusCanceled = false;
				checkForBonusTap = true;
			}
			else
			{
				bonusTimeCount = 0;
				bonusCanceled = true;
				checkForBonusTap = false;
				// A cancelled window is settled at once: EarlyBonusTap counts the failure and
				// EndBonusCheck runs without Update ever seeing the window.
				EarlyBonusTap();
				EndBonusCheck();
			}
		}
	}
	
	/// <summary>
	/// Tap hooks for subclasses; the base versions clear noTapAttempted and count early and late
	/// taps as failures, so overrides that skip base lose this bookkeeping.
	/// </summary>
	protected virtual void EarlyBonusTap()
	{
		noTapAttempted = false;
		failedTapAttempts++;
	}
	
	protected virtual void BonusTap()
	{
		noTapAttempted = false;
	}
	
	protected virtual void LateBonusTap()
	{
		noTapAttempted = false;
		failedTapAttempts++;
	}
	
	/// <summary>
	/// Records every tap time, then drives the bonus window: counting down while open, then a
	/// late-tap span of BONUS_CANCEL_TIME once it expires with no tap.
	/// </summary>
	protected virtual void Update()
	{
		bool wasTapped = Input.GetMouseButtonDown(0);
		
		if(wasTapped)
		{
			prevTapTime = curTapTime;
			curTapTime = Time.time;
		}
		
		if(checkForBonusTap)
		{
			bonusTimeCount -= Time.deltaTime;
			
			// expired
			if(bonusTimeCount <= 0)
			{
				bonusTimeCount = 0;
				checkForBonusTap = false;
				
				// On the expiring frame only a tap in that same frame counts; otherwise the
				// late-tap span opens.
				isBonusTap = wasTapped;
				
				if(isBonusTap)
				{
					BonusTap();
					
					if(BonusTapped != null)
					{
						BonusTapped();
					}
					
					EndBonusCheck();
				}
				else
				{
					postBonusTimeCount = BONUS_CANCEL_TIME;
				}
			}
			else if(wasTapped)
			{
				// Any tap while the window is still open is on time, however early in the window.
				isBonusTap = true;
				
				bonusTimeCount = 0;
				checkForBonusTap = false;
				
				if(isBonusTap)
				{
					BonusTap();
					
					if(BonusTapped != null)
					{
						BonusTapped();
					}
				}
				
				EndBonusCheck();
			}
		}
		else if(postBonusTimeCount > 0)
		{
			postBonusTimeCount -= Time.deltaTime;
			
			if(wasTapped)
			{
				postBonusTimeCount = 0;
				
				// With ignoreCancelWindow set a late tap is not counted as a failure, but the span
				// still ends on the tap.
				if(!ignoreCancelWindow)
				{
					LateBonusTap();
				}
			}
			
			// Ending here with no tap leaves noTapAttempted true, so EndBonusCheck counts a missed
			// window.
			if(postBonusTimeCount <= 0)
			{
				EndBonusCheck();
			}
		}
	}
	
	protected void EndBonusCheck()
	{
		// A window with no tap bumps the matching no-tap counter; any tap clears it, and an
		// on-time tap also clears failedTapAttempts.
		if(noTapAttempted)
		{
			if(isDefenseBonus)
			{
				noTapAttemptsDefense++;
			}
			else
			{
				noTapAttemptsOffense++;
			}
		}
		else
		{
			if(isDefenseBonus)
			{
				noTapAttemptsDefense = 0;
			}
			else
			{
				noTapAttemptsOffense = 0;
			}
			
			if(isBonusTap)
			{
				failedTapAttempts = 0;
			}
			else
			{
				// Failed taps reaching the GameSettings threshold show a hint only in the editor
				// or during an IndigoCaves level, and the counter resets either way.
				if(failedTapAttempts >= GameSettings.instance.numFailedBonusTaps)
				{
					if(Application.isEditor || (PlayerGameState.instance.activeLevel != null && PlayerGameState.instance.activeLevel.chapter == LevelChapter.IndigoCaves))
					{
						GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_8", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10), 4f, false, "UI");
					}
					
					failedTapAttempts = 0;
				}
			}
		}
	}
	
	public BattleCharacter caster { get { return _caster; } }
	public List<BattleCharacter> targets { get { return _targets; } }
	
	public ActionEffectCamera actionCamera { get { return _actionCamera; } }
	
	/// <summary>
	/// Coroutine that yields one frame at a time until every effect has called Done.
	/// </summary>
	public static IEnumerator WaitForActiveActions()
	{
		while(activeActions.Count > 0) yield return null;
	}
}
