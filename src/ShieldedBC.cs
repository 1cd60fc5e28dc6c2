/*
 * Battle character whose shield can break and be rebuilt. SetShielded swaps the animation names
 * and hurt sound, and adds or removes defenseBonus from the defense modifier. PlayShieldBreak and
 * PlayShieldRebuild wrap it in animated sequences that run on BattleController. While unshielded,
 * each RoundEnded lowers a counter that is reset on breaking, and hits taken while shielded also
 * show a pooled overlay.
 */
using UnityEngine;
using System.Collections;

public class ShieldedBC : BattleCharacter
{
	public bool isShielded;
	public AudioClip shieldSound;
	public AudioClip breakSound;
	public AudioClip rebuildSound;
	public AudioClip hurtSound;
	public AudioClip hurtShieldedSound;

	/// <summary>
	/// Added to stats.defenseModifier while shielded: with 0.5, the modifier rises by 0.5 on
	/// shielding and drops by 0.5 on breaking.
	/// </summary>
	public float defenseBonus = 0.5f;
	/// <summary>
	/// Starting value of the unshielded counter. With 2, it reaches 0 after two round ends and
	/// keeps falling below zero if the shield stays down.
	/// </summary>
	public int numTurnsUnshielded = 2;

	protected AEAnimationTk2dNew shieldOverlay;
	protected IEnumerator shieldOverlayEnumerator;

	protected int _unshieldedCounter;

	public int unshieldedCounter
	{
		get { return _unshieldedCounter; }
	}
	
	/* Public Methods */
	// Start is called after creation.
	void Start()
	{
		if(isShielded)
		{
			// Start applies the bonus for a shield set in the inspector, since SetShielded is not
			// called for the initial state.
			stats.defenseModifier += defenseBonus;
		}

		UpdateIdleState();
	}
	
	void OnEnable()
	{
		// Guarded because the character can be enabled when no BattleController exists.
		if(BattleController.instance != null)
		{
			BattleController.instance.RoundEnded += HandleRoundEnded;
		}
	}
	
	void OnDisable()
	{
		if(BattleController.instance != null)
		{
			BattleController.instance.RoundEnded -= HandleRoundEnded;
		}
	}

	public void SetShielded(bool newIsShielded, bool force = false)
	{
		// force re-runs the branch even when the state is unchanged, as Reset does.
		if(!force && newIsShielded == isShielded)
		{
			return;
		}

		isShielded = newIsShielded;

		if(isShielded)
		{
			animations.idleBattle = "idle_battle_shield";
			animations.idleBattleParalyzed = "idle_battle_shield";
			animations.idleHurt = "idle_hurt_shield";
			
			animations.hit = "hit_shield";
			animations.hitParalyzed = "hit_shield";
			
			animations.death = "death_shield";

			if(hurtShieldedSound != null)
			{
				sounds.hurtSounds.Clear();
				sounds.hurtSounds.Add(hurtShieldedSound);
			}

			stats.defenseModifier += defenseBonus;
		}
		else
		{
			animations.idleBattle = "idle_battle";
			animations.idleBattleParalyzed = "idle_battle";
			animations.idleHurt = "idle_hurt";

			animations.hit = "hit";
			animations.hitParalyzed = "hit";
			
			animations.death = "death";
			
			if(hurtSound != null)
			{
				sounds.hurtSounds.Clear();
				sounds.hurtSounds.Add(hurtSound);
			}

			stats.defenseModifier -= defenseBonus;

			_unshieldedCounter = numTurnsUnshielded;
		}

		UpdateIdleState();
	}
	
	private void HandleRoundEnded()
	{
		if(!isShielded)
		{
			_unshieldedCounter--;
		}
	}

	public void PlayShieldBreak()
	{
		if(ignoreSequences)
		{
			return;
		}
		
		StopCurrentSequence(true);
		
		curSequence = PlayShieldBreakSequence();
		finishSequence = new FinishSequence(FinishShieldBreak);
		
		BattleController.instance.StartCoroutine(curSequence);
	}

	protected IEnumerator PlayShieldBreakSequence()
	{
		// The shield state, with its animations, sound and defense change, flips before the break
		// animation plays, and the unshielded counter restarts here.
		SetShielded(false);

		// Play the break animation.
		animator.Play("shieldBreak");

		// Play the break sound effect.
		GFAudioManager.instance.PlayClip(breakSound, 1f);

		// Wait until the break animation is done.
		AEAnimationTk2d anim = animator.currentAnim;
		// anim is captured once, so the loop waits on the break clip even if currentAnim changes.
		while(anim.isPlaying)
		{
			yield return null;
		}

		// Stop the sequence.
		StopCurrentSequence(true);
	}

	protected void FinishShieldBreak()
	{

	}

	public void PlayShieldRebuild()
	{
		if(ignoreSequences)
		{
			return;
		}
		
		StopCurrentSequence(true);
		
		curSequence = PlayShieldRebuildSequence();
		finishSequence = new FinishSequence(FinishShieldRebuild);
		
		BattleController.instance.StartCoroutine(curSequence);
	}
	
	protected IEnumerator PlayShieldRebuildSequence()
	{
		SetShielded(true);
		
		// Play the rebuild animation.
		animator.Play("shieldRebuild");
		
		// Play the rebuild sound effect.
		GFAudioManager.instance.PlayClip(rebuildSound, 1f);
		
		// Wait until the rebuild animation is done.
		AEAnimationTk2d anim = animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
		
		// Stop the sequence.
		StopCurrentSequence(true);
	}
	
	protected void FinishShieldRebuild()
	{
		
	}
	
	protected override IEnumerator PlayHitSequence()
	{
		// check if shielded
		if(isShielded)
		{
			// First, stop any existing overlay animations.
			if(shieldOverlayEnumerator != null)
			{
				// Stopping the running overlay coroutine leaves shieldOverlay set, so a second hit
				// reuses the same pooled object and restarts it from frame 0.
				BattleController.instance.StopCoroutine(shieldOverlayEnumerator);
			}
			shieldOverlayEnumerator = ShowShieldOverlay();
			BattleController.instance.StartCoroutine(shieldOverlayEnumerator);
		}

		curSequence = base.PlayHitSequence();
		
		yield return BattleController.instance.StartCoroutine(curSequence);
	}
	
	protected IEnumerator ShowShieldOverlay()
	{
		// First get the shield overlay object.
		if(shieldOverlay == null)
		{
			// Taken from the pool at the centre of the character's collider.
			shieldOverlay = ObjectPool.instance.GetObjectForType("ShieldOverlay", false, animator.collider2D.bounds.center, true).GetComponent<AEAnimationTk2dNew>();
		}
		
		// Play the appropriate animation.
		// Hit
		shieldOverlay.GoToAndPlay(0);
		
		// Play the sound, if there is one.
		GFAudioManager.instance.PlayClip(shieldSound, 1f);
		
		// Wait until the overlay animation is done.
		while(shieldOverlay.isPlaying)
		{
			yield return null;
		}
		
		// Pool the shield overlay object.
		ObjectPool.PoolObject2(shieldOverlay.gameObject, false);
		// Cleared so the next hit fetches a fresh object from the pool.
		shieldOverlay = null;
		
		// Clean up.
		shieldOverlayEnumerator = null;
	}

	
	// Reset character.
	public override void Reset()
	{
		base.Reset ();
		// Forced so the shielded animations and sounds are reapplied even if isShielded is already
		// true.
		this.SetShielded(true, true);
		animator.PlayDefault(true);
	}
}
