/*
 * Runs the caster up to the first target, plays stompAttack and lands one hit on hitFrame, with a
 * defensive tap window and star before it; it then runs back and restores the starting facing.
 * Play schedules the star sound and the window. OnEnterFrame, subscribed only while the attack
 * animation plays, does the shake and the hit. The tap star is taken from the pool in Init and
 * returned in Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenBeetleStompAttack : ActionEffect
{	
	public AudioClip attackSound;

	public float damageModifier = 1f;
	public int hitFrame = 35;
	public Vector3 shakeIntensity = new Vector3(2f, 2f, 0f);
	public Vector3 positionOffset = Vector3.zero;
	
	private Shaker shaker;
	private BattleCharacter _target;
	private Vector3 _startPosition;
	private Direction _startDirection;
	protected TapStar tapStar;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		shaker = GameCamera.instance.screenShaker;
		_target = targets[0];
		_startPosition = _caster.transform.position;
		_startDirection = _caster.direction.direction;
		
		tapStar = ObjectPool.instance.GetObjectForType("Gui_Star_Tap", false, Vector3.zero, false).GetComponent<TapStar>();
	}

	public override IEnumerator Play()
	{
		_caster.animator.returnToDefault = false;
		// The stand point is the target's front, with positionOffset.x mirrored by the target's
		// facing and positionOffset.y added; the run below uses the same point.
		float timeToHit = _caster.movement.GetRunTimeToPosition(_target.frontPosition + new Vector3(-_target.direction.directionVector.x * positionOffset.x, positionOffset.y, 0f));
		// The star sound time is the run time plus hitFrame frames of stompAttack.
		timeToHit += hitFrame * _caster.animator.GetClipByName("stompAttack").anim.frameDuration;
		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);
		yield return StartCoroutine(_caster.movement.RunTo(_target.frontPosition + new Vector3(-_target.direction.directionVector.x * positionOffset.x, positionOffset.y, 0f)));
		GFAudioManager.instance.PlayClip(attackSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		_caster.animator.Play("stompAttack", false, true, false);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		anim.OnEnterFrame += OnEnterFrame;
		float hitTime = hitFrame * anim.frameDuration;
		float blockStartTime = hitTime - DEFENSE_TIME;
		while(anim.currentTime < blockStartTime)
		{
			yield return null;
		}
		// Shortens the window by however late this check ran, so it still closes on the hit frame.
		float overflow = anim.currentTime - blockStartTime;
		StartBonusCheck(DEFENSE_TIME - overflow, true);
		if(checkForBonusTap)
		{
			tapStar.Show(_target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);
		}
		while(anim.isPlaying)
		{
			yield return null;
		}
		anim.OnEnterFrame -= OnEnterFrame;
		yield return StartCoroutine(_caster.movement.RunTo(_startPosition));
		_caster.direction.direction = _startDirection;
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault(true);
	}
	
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();
		
		// Timing messages only show for targets that can block.
		if(_target.properties.canBlock)
		{
			BattleMessage battleMessage = ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false);
			battleMessage.Show(BattleMessageType.Negative, "TOO_EARLY", _target.center);
		}
	}
	
	protected override void LateBonusTap()
	{
		base.LateBonusTap();
		
		if(_target.properties.canBlock)
		{
			BattleMessage battleMessage = ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false);
			battleMessage.Show(BattleMessageType.Negative, "TOO_LATE", _target.center);
		}
	}
	
	private void OnEnterFrame(int frame)
	{
		// The hit comes from the frame event rather than polling, landing when the animation
		// enters hitFrame (35 by default).
		if(frame == hitFrame)
		{
			shaker.Shake(0.5f, shakeIntensity);
			HitTarget(_caster, _target, damageModifier, true, true);
		}
	}
	
	protected override void Reset()
	{
		// Outside play mode the method returns before touching the pool or the star.
		if(!Application.isPlaying)
		{
			return;
		}
		base.Reset();
		ObjectPool.PoolObject2(tapStar.gameObject, false);
		tapStar = null;
	}
}
