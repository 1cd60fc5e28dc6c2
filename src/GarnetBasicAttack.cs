/*
 * Runs a melee combo that each well-timed tap extends. Play jumps the caster to the first target,
 * then loops over TimedAttack entries: initialAttack first, fillerAttacks in rotation, and
 * finalAttack once the count reaches maxAttacks - 1. Each attack's animation calls OnEnterFrame,
 * which plays the attack sound, deals damage on hitFrame and opens an offensive bonus window that
 * Play shows as a tap star. A successful tap moves to the next attack; a missed tap or no window
 * ends the chain. Play and OnEnterFrame share the fields copied from the current TimedAttack, and
 * Reset pools the tap star and clears the combo state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarnetBasicAttack : ActionEffect
{
	/// <summary>
	/// Frame values are animation frame indices checked in OnEnterFrame. bonusTime is the length of
	/// the tap window, and damageModifier is added to the caster's ability damage bonus.
	/// </summary>
	[System.Serializable]
	public class TimedAttack
	{
		public string animationName;
		public AudioClip animationSound;
		public int animationSoundFrame;
		public AudioClip hitSound;
		public int hitFrame;
		public float bonusTime;
		public float damageModifier;
		public float shakeTime;
		public Vector3 shakeIntensity;
	}

	// Public variables
	public TimedAttack initialAttack;
	public List<TimedAttack> fillerAttacks;
	public TimedAttack finalAttack;
	/// <summary>
	/// maxAttacks counts the final attack. With 4, the chain is initial, filler, filler, final;
	/// with 2 or less, the final attack follows the initial one directly.
	/// </summary>
	public int maxAttacks;
	public List<AudioClip> bonusStarSounds;
	public List<AudioClip> voSounds;

	// Components
	Shaker _cameraShaker;
	ScreenFlasher _screenFlasher;

	// Stored variables
	BattleCharacter _target;
	Vector3 _startPosition;
	Direction _startDirection;	
	TapStar tapStar;

	// Dynamic variables
	int curNumAttacks;
	int curFillerAttackIndex;
	TimedAttack curAttack;
	/// <summary>
	/// Set once finalAttack has been chosen, and cleared only by Reset.
	/// </summary>
	protected bool isFinalAttack;
	AfterEffectAnimation anim;

	/// <summary>
	/// Set when a non-final hit lands on a target that has a ReflectDamage component. That hit also
	/// skips StartBonusCheck, so Play takes the no-window branch and the caster plays its hit
	/// reaction.
	/// </summary>
	bool isInterrupted;
	
	// Configuration variables
	protected AudioClip animationSound;
	protected int animationSoundFrame;		
	protected int hitFrame;
	protected float bonusTime;


	/// <summary>
	/// OnEnterFrame uses the shaker and flasher cached here.
	/// </summary>
	void Start()
	{
		_cameraShaker = GameCamera.instance.screenShaker;
		_screenFlasher = GameCamera.instance.screenFlasher;
	}

	///////////////////////////////////////////////////////////////////////////
	// Init() - override
	///////////////////////////////////////////////////////////////////////////
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		_target = _targets[0];
		tapStar = ObjectPool.instance.GetObjectForType("Gui_Star_Tap", false).GetComponent<TapStar>();
		isInterrupted = false;
		// This keeps the animator from dropping to the default animation between combo attacks;
		// Play turns it back on at the end.
		caster.animator.returnToDefault = false;
	}

	///////////////////////////////////////////////////////////////////////////
	// Play 
	///////////////////////////////////////////////////////////////////////////
	public override IEnumerator Play()
	{			
		_startPosition = _caster.transform.position;
		_startDirection = _caster.direction.direction;

		// The camera zoom runs on the battle controller and is not awaited.
		_battleController.StartCoroutine(_actionCamera.In());

		// Play VO
		if (voSounds.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, so any entry can be chosen.
			GFAudioManager.instance.PlayClip(voSounds[Random.Range(0, voSounds.Count)]);
		}

		// Jump to target
		yield return _battleController.StartCoroutine(_caster.movement.JumpToTimed(_target.frontPosition, true, true, 1f));

		///////////////
		// Play through attacks
		///////////////
		curAttack = initialAttack;
		curFillerAttackIndex = 0;
		curNumAttacks = 0;
		while (curAttack != null)
		{
			curNumAttacks++;

			// Setup attack
			animationSound = curAttack.animationSound;
			animationSoundFrame = curAttack.animationSoundFrame;
			hitSound = curAttack.hitSound;
			hitFrame = curAttack.hitFrame;
			bonusTime = curAttack.bonusTime;


			// Animate
			_caster.animator.Play(curAttack.animationName, false, true, false);
			anim = _caster.animator.currentClip.anim;
			// The handler is added per attack and removed at the end of each loop pass, so
			// handlers do not pile up on the clip.
			anim.OnEnterFrame += OnEnterFrame;
			if (animationSound != null && animationSoundFrame == 0)
			{
				GFAudioManager.instance.PlayClip(animationSound);
			}

			// Start sound
			if (!isFinalAttack)
			{
				// The star sound plays at the hit time plus an offset. For example, 0.04 s frames,
				// hitFrame 10 and a 0.1 offset give 0.5 s. The final attack skips this sound.
				var soundTime = anim.frameDuration * hitFrame;
				soundTime += GameSettings.instance.starAppearStartOffsetOffense;
				while (anim.currentTime < soundTime)
				{
					yield return null;
				}
				GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1.0f);
			}

			// Wait for star time
			while (!checkForBonusTap && anim.isPlaying)
			{
				yield return null;
			}

			// Show star
			if (checkForBonusTap)
			{
				// The star stays up for bonusTime, and the loop waits until a tap registers or the
				// window closes.
				tapStar.Show(_target, bonusTime, this, TapStarType.Offensive);
				while (checkForBonusTap && !isBonusTap)
				{
					yield return null;
				}

				// Check the tap but don't play the animation if they whiffed
				if (isBonusTap)
				{
					if (bonusStarSounds.Count > 0)
					{
						// The index is clamped to the last sound; with 3 sounds, the 5th attack
						// uses index 2.
						GFAudioManager.instance.PlayClip(bonusStarSounds[Mathf.Min(curNumAttacks - 1, bonusStarSounds.Count - 1)]);
					}

					// Check for initial filler, final filler, final attack
					if (curNumAttacks < maxAttacks - 1)
					{
						// Fillers rotate and wrap back to the first after the last one.
						curAttack = fillerAttacks[curFillerAttackIndex];
						curFillerAttackIndex += 1;
						if (curFillerAttackIndex >= fillerAttacks.Count)
						{
							curFillerAttackIndex = 0;
						}
					}
					else
					{
						// The final attack, once tapped, ends the chain.
						curAttack = isFinalAttack ? null : finalAttack;
						// The flag is set after the choice, so the first pass here picks
						// finalAttack and a tap on the final attack ends the chain.
						isFinalAttack = true;
					}
					// Wait for attack to finish
					while (anim.isPlaying)
					{
						yield return null;
					}	
				}
				else
				{
					// Bail
					curAttack = null;

					// Death is marked only when the chain ends early, because the final hit marks
					// it in OnEnterFrame.
					if (_target.stats.isDead)
					{
						_target.MarkAsDead();
					}
					while (anim.isPlaying)
					{
						yield return null;
					}
				}
			}
			else
			{
				// Bail
				curAttack = null;

				if (_target.stats.isDead)
				{
					_target.MarkAsDead();
				}

				if (isInterrupted)
				{
					// On interruption, the caster plays its hit reaction and waits for it before
					// leaving.
					_caster.PlayHit();
					yield return _battleController.StartCoroutine(_caster.WaitForCurrentSequence());
				}
			}

			anim.OnEnterFrame -= OnEnterFrame;
		}


		_battleController.StartCoroutine(_actionCamera.Out());

		// Return to start position
		yield return _battleController.StartCoroutine(_caster.movement.JumpToTimed(_startPosition, false, false, 1f));
		// The caster's facing from before the jump is restored, and the animator may return to its
		// default again.
		_caster.direction.direction = _startDirection;
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault(true);
	}

	///////////////////////////////////////////////////////////////////////////
	// EarlyBonusTap() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();

		// Show message
		ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_EARLY", _target.center);
	}

	///////////////////////////////////////////////////////////////////////////
	// BonusTap() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void BonusTap()
	{
		base.BonusTap();
		
		// Show message
		ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Positive, _target.center);
	}

	///////////////////////////////////////////////////////////////////////////
	// LateBonusTap() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void LateBonusTap()
	{
		base.LateBonusTap();
		
		// Show message
		ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", _target.center);
	}

	///////////////////////////////////////////////////////////////////////////
	// OnEnterFrame()
	///////////////////////////////////////////////////////////////////////////
	protected virtual void OnEnterFrame(int frame)
	{
		// Called for each frame the current attack animation enters; it compares frames against
		// the fields copied in Play.
		if (frame == animationSoundFrame)
		{
			GFAudioManager.instance.PlayClip(animationSound);
		}

		if (frame == hitFrame)
		{
			_cameraShaker.Shake(curAttack.shakeTime, curAttack.shakeIntensity);
			// Damage is the attack's modifier plus the caster's bonus for this ability.
			HitTarget(_caster, _target, curAttack.damageModifier + _caster.GetAbilityDamageBonus(_action));

			if (isFinalAttack)
			{
				_screenFlasher.FlashScreen(0.05f, new Color(1, 1, 1, 0.75f));

				if (_target.stats.isDead)
				{
					_target.MarkAsDead();
				}
			}
			else
			{
				if (_target.GetComponent<ReflectDamage>() != null)
				{
					isInterrupted = true;
					// Returning here skips StartBonusCheck, so no tap window opens after a
					// reflected hit.
					return;
				}
			}

			// The window opens on the hit frame, which is what the wait loop in Play is watching
			// for.
			StartBonusCheck(curAttack.bonusTime, false);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Reset() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void Reset()
	{
		base.Reset();

		ObjectPool.PoolObject2(tapStar.gameObject);
		tapStar = null;

		// isInterrupted is cleared in Init rather than here.
		curNumAttacks = 0;
		curFillerAttackIndex = 0;
		curAttack = null;
		isFinalAttack = false;
		anim = null;
	}
}
