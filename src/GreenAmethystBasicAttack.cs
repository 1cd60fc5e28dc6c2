/*
 * Plays a two-part jumping attack on every target, with a defensive tap window and a tap star over
 * each target before each hit. Init records the caster's position and facing, and takes one hidden
 * pooled tap star per target. Play jumps in, plays attack1_p1 and hits. Only if the last hit was
 * not blocked does it play attack1_p2 for a second hit; it then jumps back and restores the
 * facing. HandleOnEnterFrame plays the current part's sound on its chosen frame, and Reset returns
 * the stars to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GreenAmethystBasicAttack : ActionEffect
{
	public AudioClip attack1Sound;
	public AudioClip attack2Sound;
	public float damageModifier = 1.0f;
	public int hit1Frame = 20;
	public int hit2Frame = 14;
	
	private Vector3 originalPosition;
	private Direction originalDirection;
	private Shaker _cameraShaker;
	private ScreenFlasher _screenFlasher;
	private AudioClip animationSound;
	private int animationSoundFrame;
	private List<TapStar> tapStars;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		originalPosition = _caster.transform.position;
		originalDirection = _caster.direction.direction;
		
		_cameraShaker = GameCamera.instance.screenShaker;
		_screenFlasher = GameCamera.instance.screenFlasher;
		
		tapStars = new List<TapStar>();
		for(int i = 0, len = _targets.Count; i < len; ++i)
		{
			tapStars.Add(ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap", false));
			tapStars[i].gameObject.SetActive(false);
		}
	}

	public override IEnumerator Play()
	{
		_caster.animator.returnToDefault = false;
		// Schedules the star sound for the first hit: jump length plus hit1Frame frames of
		// attack1_p1, shifted by the game's star offset.
		float timeToHit = _caster.animator.GetClipByName("jump").anim.duration;
		timeToHit += (hit1Frame * _caster.animator.GetClipByName("attack1_p1").anim.frameDuration);
		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);
		// The second star sound lands at the jump plus all of attack1_p1 plus hit2Frame frames of
		// attack1_p2; its id starAppear lets it be cancelled if the first hit is blocked.
		timeToHit = _caster.animator.GetClipByName("jump").anim.duration;
		timeToHit += _caster.animator.GetClipByName("attack1_p1").anim.duration;
		timeToHit += (hit2Frame * _caster.animator.GetClipByName("attack1_p2").anim.frameDuration);
		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, "starAppear", 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);
		yield return StartCoroutine(_caster.movement.JumpToTimed(_caster.direction.direction, 50f, true));
		// HandleOnEnterFrame reads these two fields, so they are set before each part begins:
		// frame 18 here and frame 12 for the second part.
		animationSound = attack1Sound;
		animationSoundFrame = 18;
		_caster.animator.Play("attack1_p1", false, true, false);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		anim.OnEnterFrame += HandleOnEnterFrame;
		float hitTime = hit1Frame * anim.frameDuration;
		// The tap window opens DEFENSE_TIME before the hit frame.
		float blockStartTime = hitTime - DEFENSE_TIME;
		while(anim.currentTime < blockStartTime)
		{
			yield return null;
		}
		// The coroutine notices the window a little late, and subtracting the overshoot keeps the
		// window ending on the hit; for example, noticed 0.02 s late, the window is 0.02 s
		// shorter.
		float overflow = anim.currentTime - blockStartTime;
		StartBonusCheck(DEFENSE_TIME - overflow, true);
		
		// Stars appear only if StartBonusCheck turned the tap check on.
		if(checkForBonusTap)
		{
			for(int i = 0, len = _targets.Count; i < len; ++i)
			{
				tapStars[i].Show(_targets[i], DEFENSE_TIME - overflow, this, TapStarType.Defensive);
			}
		}
		while(anim.currentFrame < hit1Frame)
		{
			yield return null;
		}
		_cameraShaker.Shake(0.2f, new Vector3(2f, 2f, 0f), true, 1f);
		
		for(int i = 0, len = _targets.Count; i < len; ++i)
		{
			HitTarget(_caster, _targets[i], damageModifier, true, true);
		}
		while(anim.isPlaying)
		{
			yield return null;
		}
		// Unsubscribed after each part so the handler never fires on another animation.
		anim.OnEnterFrame -= HandleOnEnterFrame;
		
		// A blocked first hit skips the whole second part.
		if(!lastHitBlocked)
		{
			// Hides the first part's stars before they are shown again for the second window.
			for(int i = 0, len = tapStars.Count; i < len; ++i)
			{
				tapStars[i].gameObject.SetActive(false);
			}
			animationSound = attack2Sound;
			animationSoundFrame = 12;
			_caster.animator.Play("attack1_p2", false, true, false);
			anim = _caster.animator.currentAnim;
			anim.OnEnterFrame += HandleOnEnterFrame;
			hitTime = hit2Frame * anim.frameDuration;
			blockStartTime = hitTime - DEFENSE_TIME;
			while(anim.currentTime < blockStartTime)
			{
				yield return null;
			}
			overflow = anim.currentTime - blockStartTime;
			StartBonusCheck(DEFENSE_TIME - overflow, true);
			
			if(checkForBonusTap)
			{
				for(int i = 0, len = _targets.Count; i < len; ++i)
				{
					tapStars[i].Show(_targets[i], DEFENSE_TIME - overflow, this, TapStarType.Defensive);
				}
			}
			while(anim.currentFrame < hit2Frame)
			{
				yield return null;
			}
			_cameraShaker.Shake(0.7f, new Vector3(4f, 4f, 0f), true, 1f);
			for(int i = 0, len = _targets.Count; i < len; ++i)
			{
				HitTarget(_caster, _targets[i], damageModifier, true, true);
			}
			_screenFlasher.FlashScreen(0.05f, new Color(1f, 1f, 1f, 0.75f), false);
			while(anim.isPlaying)
			{
				yield return null;
			}
			anim.OnEnterFrame -= HandleOnEnterFrame;
		}
		else
		{
			// Cancels the second star sound scheduled at the start, since no second hit follows.
			GFAudioManager.instance.StopById("starAppear");
		}
		yield return StartCoroutine(_caster.movement.JumpToTimed(originalPosition, false, true, 1f));
		_caster.direction.direction = originalDirection;
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault(true);
	}
	
	/// <summary>
	/// After the base class handles the early tap, shows TOO_EARLY at the targets' average
	/// position.
	/// </summary>
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();
		BattleMessage battleMessage = ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false);
		battleMessage.Show(BattleMessageType.Negative, "TOO_EARLY", BattleHelper.GetAveragePosition(_targets));
	}
	
	protected override void LateBonusTap()
	{
		base.LateBonusTap();
		BattleMessage battleMessage = ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false);
		battleMessage.Show(BattleMessageType.Negative, "TOO_LATE", BattleHelper.GetAveragePosition(_targets));
	}
	
	private void HandleOnEnterFrame(int frame)
	{
		if(frame.Equals(animationSoundFrame))
		{
			GFAudioManager.instance.PlayClip(animationSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
	}
	
	protected override void Reset()
	{
		base.Reset();
		for(int i = 0, len = tapStars.Count; i < len; ++i)
		{
			// Returns each star taken in Init to the pool; the list is then dropped, so Init must
			// build a new one before another Play.
			ObjectPool.PoolObject2(tapStars[i].gameObject, false);
		}
		tapStars.Clear();
		tapStars = null;
	}
}
