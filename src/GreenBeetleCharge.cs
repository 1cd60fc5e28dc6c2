/*
 * Starts a charging turn. It runs the base Play alongside, puts the beetle in its Charging state
 * and plays charge_intro with charge_loop queued behind it. It ends 0.25 s after the intro
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenBeetleCharge : ActionEffect
{	
	public AudioClip chargeSound;
	
	private GreenBeetle _greenBeetle;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		// The caster is expected to be a GreenBeetle; any other caster leaves this null.
		_greenBeetle = _caster as GreenBeetle;
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		_greenBeetle.SetState(GreenBeetleState.Charging);
		_caster.animator.Play("charge_intro", false, true, false);
		_caster.animator.AddToQueue("charge_loop", false, true);
		GFAudioManager.instance.PlayClip(chargeSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);
	}
}
