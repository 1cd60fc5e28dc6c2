/*
 * Puts a blue puffer fish into its puffed-up state. Play sets the state, plays "puff_intro" with
 * its delayed sound, and finishes when that clip stops playing. Init only caches the caster as
 * BluePufferFishBC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BluePufferFishPuffUp : ActionEffect
{
	public AudioClip puffSound;
	public float puffSoundDelay;

	BluePufferFishBC bluePufferFish;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		bluePufferFish = _caster as BluePufferFishBC;
	}

	///////////////////////////////////////////////////////////////////////////
	// Play 
	///////////////////////////////////////////////////////////////////////////
	public override IEnumerator Play()
	{	
		// The base Play is started as a separate coroutine and not awaited, so it runs alongside
		// the intro.
		StartCoroutine(base.Play());

		bluePufferFish.SetState(BluePufferFishState.PuffedUp);
		_caster.animator.Play("puff_intro", false, true, false);
		GFAudioManager.instance.PlayClip(puffSound, 1f, false, puffSoundDelay);
		// The clip is captured right after Play starts it, so the loop below waits on the intro
		// clip itself.
		var anim = _caster.animator.currentAnim;

		while (anim.isPlaying)
		{
			yield return null;
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Reset() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void Reset()
	{
		base.Reset();
	}
}
