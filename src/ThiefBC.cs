using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Character that fades to stealthAlpha when stealthed, is revealed on hit, and scatters its stolen
/// items on death.
/// </summary>
public class ThiefBC : BattleCharacter
{
	public AudioClip stealthActivateSound;
	public AudioClip stealthDeactivateSound;
	public float stealthAlpha = 0.2f;

	private List<Item> stolenItems = new List<Item>();
	protected Tweener stealthTween;
	
	/* Public Methods */
	// Plays a stealth activate sequence. Right now, this only has a lot to do with visuals.
	public void PlayStealthActivate()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);
		
		curSequence = PlayStealthActivateSequence();
		finishSequence = new FinishSequence(FinishStealthActivate);
		
		BattleController.instance.StartCoroutine(curSequence);
	}
	
	protected IEnumerator PlayStealthActivateSequence()
	{
		// Set before the fade, so the character counts as stealthed while still fading.
		properties.isStealthed = true;
		
		// Play the cool animation.
		animator.Play("invisibleDance");
		AEAnimationTk2d anim = animator.currentAnim;
		
		// Play the sound
		GFAudioManager.instance.PlayClip(stealthActivateSound, 1f);

		// Fade out the character. (Could also do this by just modifying the tk2dSprite color field directly)
		Color newColor = (animator as AEAnimationControllerTk2dNew).color;
		// Only alpha changes. The default 0.2 leaves the sprite at 20% opacity.
		newColor.a = stealthAlpha;
		
		// The fade lasts exactly as long as the dance animation.
		stealthTween = HOTween.To(animator, anim.duration, new TweenParms()
																.Prop("color", newColor)
																.Ease(EaseType.Linear));

		yield return BattleController.instance.StartCoroutine(stealthTween.WaitForCompletion());
		
		// Complete the sequence.
		stealthTween = null;
		
		// Stop the current sequence.
		StopCurrentSequence(true);
	}

	protected void FinishStealthActivate()
	{
		if(stealthTween != null)
		{
			// If the sequence is stopped early, Complete jumps the color to its final alpha so the
			// character is not left half-faded.
			stealthTween.Complete();
			stealthTween = null;
		}
	}

	// Plays a stealth deactivate sequence. Right now, this only has a lot to do with visuals.
	public void PlayStealthDeactivate()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);
		
		curSequence = PlayStealthDeactivateSequence();
		finishSequence = new FinishSequence(FinishStealthDeactivate);
		
		BattleController.instance.StartCoroutine(curSequence);
	}
	
	protected IEnumerator PlayStealthDeactivateSequence()
	{
		properties.isStealthed = false;
		
		// Play the cool animation.
		animator.Play("invisibleDance");
		AEAnimationTk2d anim = animator.currentAnim;
		
		// Play the sound
		GFAudioManager.instance.PlayClip(stealthDeactivateSound, 1f);
		
		// Fade in the character. (Could also do this by just modifying the tk2dSprite color field directly)
		Color newColor = (animator as AEAnimationControllerTk2dNew).color;
		newColor.a = 1f;

		stealthTween = HOTween.To(animator, anim.duration, new TweenParms()
		                          						  .Prop("color", newColor)
		                          						  .Ease(EaseType.Linear));

		yield return BattleController.instance.StartCoroutine(stealthTween.WaitForCompletion());
		
		// Complete the sequence.
		stealthTween = null;
		
		// Stop the current sequence.
		StopCurrentSequence(true);
	}
	
	protected void FinishStealthDeactivate()
	{
		if(stealthTween != null)
		{
			stealthTween.Complete();
			stealthTween = null;
		}
	}

	protected override IEnumerator PlayHitSequence()
	{
		// If for some reason the character was still stealthed when taking a hit, then unstealth.
		if(properties.isStealthed)
		{
			// Alpha is set instantly, without a tween, so the hit plays fully visible.
			properties.isStealthed = false;

			Color newColor = (animator as AEAnimationControllerTk2dNew).color;
			newColor.a = 1f;
			(animator as AEAnimationControllerTk2dNew).color = newColor;
		}

		curSequence = base.PlayHitSequence();
		
		yield return BattleController.instance.StartCoroutine(curSequence);
	}

	protected override void FinishDeath()
	{
		if(stolenItems.Count > 0)
		{
			// The flip alternates 1, -1, 1… so items scatter to both sides.
			int curFlip = 1;
			int numItems = stolenItems.Count;

			for(int i=0; i<numItems; i++)
			{
				DropItem(stolenItems[i], curFlip);
				curFlip = -curFlip;
			}
		}

		// Dump the rest of the death stuff.
		base.FinishDeath();
	}

	private void DropItem(Item item, int flip)
	{
		LootDrop drop = ObjectPool.instance.GetObjectByComponent<LootDrop>("ItemDrop");
		
		//Set parameters of loot drop.
		//Grab the character's center and drop from it.
		Vector3 dropCenter = new Vector3(center.x, transform.position.y, 0f);

		//Angle is between 72 and 180 degrees, shifted by 108 degrees when flipped.
		float angle = Random.Range(Mathf.PI * 0.4f, Mathf.PI);
		if(flip == -1)
		{
			// Flipped drops land in 180° to 288°.
			angle += 108f * Mathf.Deg2Rad;
		}
		
		//Startup speed fast.
		float startupSpeed = Random.Range(10f, 60f);
		
		//Set z-position to character.
		drop.sortable.SetSortingOrder(animator.sortingOrder);
		
		//Get ready to drop.
		drop.item = item;
		drop.Drop(dropCenter, angle, startupSpeed);
	}

	public void AddItem(Item item)
	{
		stolenItems.Add(item);
	}
	
	// Reset character.
	public override void Reset()
	{
		base.Reset ();
		
		// Cleared so a later battle does not drop items stolen earlier.
		stolenItems.Clear();
		
		// Reset stealth
		properties.isStealthed = false;

		Color newColor = (animator as AEAnimationControllerTk2dNew).color;
		newColor.a = 1f;
		(animator as AEAnimationControllerTk2dNew).color = newColor;
	}
}
