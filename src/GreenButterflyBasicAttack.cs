/*
 * Runs a butterfly attack the player can cut short by tapping. The caster flies onto the first
 * target, then hits it on each listed hit frame while every tap or click counts tapCount down.
 * Running out of taps jumps the attack animation to frame 163, which ends the hits; otherwise the
 * loop ends after the last hit frame. Either way the caster then tweens back to its start over the
 * frames left after 163. Update does the counting and flips the TapTap animation on each tap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GreenButterflyBasicAttack : ActionEffect
{		
	public AudioClip attackSound;
	public AudioClip attackLoopSound;
	
	public float damageModifier = 1.0f;
	public int cancelTapMin = 10;
	public int cancelTapMax = 20;
	public Vector2 shakeIntensity = new Vector2(3f, 3f);
	public float shakeDuration = 0.5f;
	public List<int> hitFrames;
	
	private Vector3 startPosition;
	private BattleCharacter _target;
	private bool checkForTaps;
	private int tapCount;
	private int tapCountTarget;
	private Shaker cameraShaker;
	private Animator tapTap;
	private string tapAnim;
	private ProjectileTarget projectileTarget;

	private void Start()
	{
		cameraShaker = GameCamera.instance.screenShaker;
	}
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		_target = _targets[0];
		checkForTaps = false;
		// Unity's integer Range excludes the maximum, so 10 and 20 give 10 to 19 taps.
		tapCount = UnityEngine.Random.Range(cancelTapMin, cancelTapMax);
		tapTap = ObjectPool.instance.GetObjectForType("Butterfly_TapTap", false, Vector3.zero, false).GetComponent<Animator>();
		tapAnim = "Idle1";
		projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target", false);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		
		startPosition = _caster.transform.position;
		
		projectileTarget.transform.position = _target.transform.position;
		projectileTarget.Show();
		_caster.animator.Play("attack", false, true, false);
		AfterEffectAnimation anim = _caster.animator.currentAnim;
		
		while(anim.currentFrame < 14)
		{
			yield return null;
		}
		GFAudioManager.instance.PlayClip(attackSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		while(anim.currentFrame < 24)
		{
			yield return null;
		}
		
		// Flies to 10 units below the target over nine frames of the attack animation.
		Tweener tween = HOTween.To(_caster.transform, anim.frameDuration * 9f, new TweenParms().Prop("position", _target.transform.position + new Vector3(0, -10, 0)).Ease(EaseType.EaseInCubic));
		int curHitFrameIndex = 0;
		// hitFrames needs at least one entry and is walked in order; each one is hit once the
		// animation reaches it.
		int curHitFrame = hitFrames[curHitFrameIndex];
		
		yield return _battleController.StartCoroutine(tween.WaitForCompletion());
		
		// Taps only count from here, after the caster has arrived.
		checkForTaps = true;
		
		GFAudioManager.instance.PlayClip(attackLoopSound, "butterfly_attack", 1.0f, true, anim.frameDuration * 2, 128, GFAudioManager.SFX_GROUP);
		
		tapTap.transform.position = _target.transform.position;
		tapTap.gameObject.SetActive(true);
		tapTap.Play(tapAnim);
		
		projectileTarget.Hide();
		
		while(true)
		{
			if(tapCount <= 0)
			{
				// Skips ahead to frame 163, where the return starts, so no further hit frames are
				// reached.
				anim.GoToAndPlay(163);
				break;
			}
			
			if(anim.currentFrame >= curHitFrame)
			{
				HitTarget(_caster, _target, damageModifier, true, false);
				
				cameraShaker.positionIntensity.x = shakeIntensity.x;
				cameraShaker.positionIntensity.y = shakeIntensity.y;
				cameraShaker.intensityDecay = 1.0f;
				cameraShaker.Shake(shakeDuration);
				
				curHitFrameIndex++;
				if(curHitFrameIndex >= hitFrames.Count)
				{
					break;
				}
				curHitFrame = hitFrames[curHitFrameIndex];
			}
			yield return null;
		}
		
		GFAudioManager.instance.StopById("butterfly_attack");
		
		while(anim.currentFrame < 163)
		{
			yield return null;
		}
		
		tapTap.gameObject.SetActive(false);

		// Times the return to the frames left: with 190 total frames it lasts 27 frame durations.
		tween = HOTween.To(_caster.transform, anim.frameDuration * (anim.totalFrames - 163), new TweenParms().Prop("position", startPosition).Ease(EaseType.EaseInOutSine));
		
		while(!tween.isComplete)
		{
			yield return null;
		}
		_caster.animator.PlayDefault(true);
	}
	
	override protected void Update()
	{
		base.Update();
		
		if(checkForTaps)
		{
			// On iPhone and Android each touch that began this frame counts, so a two-finger tap
			// subtracts 2; elsewhere a left click subtracts 1.
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				int taps = 0;
				Touch[] touches = Input.touches;
				for(int i = 0; i < touches.Length; i++)
				{
					if(touches[i].phase == TouchPhase.Began)
					{
						taps++;
					}
				}
				
				if(taps > 0)
				{
					tapCount -= taps;
					if(tapTap != null)
					{
						// Alternating between Idle1 and Idle2 replays the TapTap animation on
						// every tap.
						tapAnim = (tapAnim.Equals("Idle1") ? "Idle2" : "Idle1");
						tapTap.Play(tapAnim);
					}
				}
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					tapCount--;
					if(tapTap != null)
					{
						tapAnim = (tapAnim.Equals("Idle1") ? "Idle2" : "Idle1");
						tapTap.Play(tapAnim);
					}
				}
			}
		}
	}
	
	protected override void Reset()
	{
		base.Reset();
		
		// Returns the TapTap object taken in Init to the pool.
		ObjectPool.PoolObject2(tapTap.gameObject, false);
	}
}
