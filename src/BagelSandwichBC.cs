/*
 * A battle character for a bagel sandwich, drawn by a tk2d sprite and a Unity Animator rather than
 * the base class's clip animator. Its hit, heal, activate and deactivate sequences end at their
 * first step, its idle does nothing, and its death plays the Animator's "Death" state and waits
 * 1.5 s before the base finish step runs. A hit flash swaps in the death sprite and stops the
 * Animator for its duration. Status effects are ignored, and a change of direction mirrors where
 * attackers stand.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BagelSandwichBC : BattleCharacter
{
	public tk2dAnimationAdapter animationAdapter;
	public Animator bagelAnimator;
	
	public override Vector3 center { get { return transform.position; } }
	/// <summary>
	/// Reads _sprite, which Start sets, so bounds can't be asked for before Start has run.
	/// </summary>
	public override Bounds bounds { get { return _sprite.GetBounds(); } }
	
	tk2dBaseSprite _sprite;
	
	// monobehaviour -----------------------------------------------------------
	protected override void Awake()
	{
		if (stats == null)
			stats = GetComponent<CharacterStats>();
		if (sortable == null)
			sortable = animationAdapter.GetComponent<Sortable>();
		
		_top = transform.position;
		
		direction.DirectionChanged += HandleDirectionChanged;
	}
	
	void Start()
	{
		_sprite = animationAdapter.sprite;
	}
	
	void OnDisable()
	{
		// Undoes a flash cut short by disabling: normal sprite and white color, and the rest of the
		// flash run at once (its tint back, the animator on again).
		animationAdapter.color = Color.white;
		if (flashHitEnumerator != null)
		{
			flashHitEnumerator.MoveNext();
		}
		
		if (_sprite != null)
		{
			_sprite.SetSprite("item_bagelsandwich");
		}
	}
	
	// overrides ---------------------------------------------------------------

	public override void AddStatusEffect(System.Type type, int numRounds = -1, string iconSprite = "") 
	{
	}
	
	/// <summary>
	/// The death sprite stays after the flash until the re-enabled Animator or OnDisable sets
	/// another.
	/// </summary>
	protected override IEnumerator FlashHitSequence(float duration)
	{
		_sprite.SetSprite("item_bagelsandwich_death");
		bagelAnimator.enabled = false;
		
		Color prevTint = animationAdapter.tintColor;
		animationAdapter.tintColor = Color.white;
		
		yield return new WaitForSeconds(duration);

		animationAdapter.tintColor = prevTint;
		
		bagelAnimator.enabled = true;
		
		// Clearing it tells FlashHit and OnDisable that no flash is pending.
		flashHitEnumerator = null;
	}
	
	protected override IEnumerator PlayHitSequence()
	{
		// Once started, this stops itself at once, running the base finish step and leaving
		// curSequence null, so WaitForCurrentSequence does not wait on it.
		StopCurrentSequence(true);
		yield break;
	}
	
	protected override IEnumerator PlayHealSequence()
	{
		StopCurrentSequence(true);
		yield break;
	}
	
	protected override IEnumerator PlayDeathSequence()
	{
		bagelAnimator.Play("Death");
		yield return new WaitForSeconds(1.5f);
		
		// Stopping with finish runs the base FinishDeath, which raises DeathComplete.
		StopCurrentSequence(true);
	}
	
	protected override IEnumerator PlayIdleSequence(bool forcePlay = true)
	{
		yield break;
	}
	
	protected override IEnumerator PlayActivateSequence()
	{
		StopCurrentSequence(true);
		yield break;
	}
	
	protected override void FinishActivate()
	{
		UpdateIdleState();
	}
	
	protected override IEnumerator PlayDeactivateSequence()
	{
		StopCurrentSequence(true);
		yield break;
	}
	
	protected override void FinishDeactivate()
	{
	}
	
	protected override void UpdateIdleState()
	{
	}
	
	/// <summary>
	/// Keeps the front position on the facing side by mirroring its local x: at x 20, turning West
	/// gives -20 and turning East gives 20 again; any other direction leaves it.
	/// </summary>
	void HandleDirectionChanged()
	{
		Vector3 pos = frontPositionTransform.localPosition;
		if (direction.direction == Direction.West && pos.x > 0)
		{
			pos.x = -pos.x;
		}
		else if (direction.direction == Direction.East && pos.x < 0)
		{
			pos.x = -pos.x;
		}
		frontPositionTransform.localPosition = pos;
	}
	
	public override void Reset()
	{
		// Needs _sprite from Start.
		if (!Application.isPlaying)
			return;
		
		stats.Reset();
		
		_sprite.color = Color.white;
		
		RemoveAllStatusEffects();
		
		inBattle = false;
		
		UpdateIdleState();
	} //end Reset
} //end BagelSandwichBC
