/*
 * Releases the beetle's charge as a dash at the first target. It returns the beetle to its Idle
 * state and plays dash_intro until frame 16. It then tweens the caster onto the target, shakes the
 * camera, hits and applies BeetleKnockout. Finally it runs back to the position and facing stored
 * in Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GreenBeetleChargeAttack : ActionEffect
{	
	public AudioClip chargeAttackSound;
	public AudioClip chargeAttackOutroSound;
	public float damageModifier = 1.5f;
	public float dashSpeed = 200f;
	public Vector3 targetOffset = new Vector3(0, -5, 0);
	public int numTurnsOut = 2;
	
	private GreenBeetle _greenBeetle;
	private BattleCharacter _target;
	private Vector3 _originalPosition;
	private Direction _originalDirection;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		_greenBeetle = _caster as GreenBeetle;
		_target = targets[0];
		
		_originalPosition = _caster.transform.position;
		_originalDirection = _caster.direction.direction;
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		_greenBeetle.SetState(GreenBeetleState.Idle);
		_caster.animator.returnToDefault = false;
		_caster.animator.Play("dash_intro", false, true, false);
		GFAudioManager.instance.PlayClip(chargeAttackSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		while(anim.currentFrame < 16)
		{
			yield return null;
		}
		_caster.animator.Play("dash_loop", false, true, false);
		// SpeedBased makes dashSpeed a speed in units per second rather than a duration, so a
		// 300-unit dash at 200 takes 1.5 s; targetOffset lowers the end point by 5.
		Tweener tween = HOTween.To(_caster.transform, dashSpeed, new TweenParms().Prop("position", _target.transform.position + targetOffset).Ease(EaseType.Linear).SpeedBased());
		
		yield return StartCoroutine(tween.WaitForCompletion());
		GameCamera.instance.screenShaker.Shake(1f, new Vector3(5f, 3f, 0f), false);
		HitTarget(_caster, _target, damageModifier, true);
		// Set before the outro so the animator goes back to its default once the outro ends.
		_caster.animator.returnToDefault = true;
		_caster.animator.Play("dash_outro", false, true, false);
		
		GFAudioManager.instance.PlayClip(chargeAttackOutroSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		// The knockout lasts numTurnsOut turns.
		_target.AddStatusEffect(typeof(BeetleKnockout), numTurnsOut);
		anim = _caster.animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(_caster.movement.RunTo(_originalPosition, _originalDirection));
	}
}
