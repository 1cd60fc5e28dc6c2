/*
 * The boss fires a volley of launchCount pooled projectiles, each randomly a fish or a water ball,
 * and gives the targets a timed tap window to block each one. Play pans and zooms the camera, then
 * fires from the last list index down to 0. Each launch coroutine goes into a CoroutineJoin, so
 * projectiles fly while the caster animates the next launch, and Play waits for all of them at the
 * end. A blocked fish is moved out of projectiles into the whale's fishList, and if any fish are
 * parked there the boss opens its mouth. blockTarget is shared between the launch coroutines and
 * the early/late tap handlers. Reset pools whatever is still in projectiles, along with the tap
 * star.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BlueBossFishAttack : ActionEffect
{
	public float damageModifier = 1f;
	/// <summary>
	/// Number of projectiles taken from the pool in Init, and so the number fired by Play.
	/// </summary>
	public int launchCount = 3;
	/// <summary>
	/// Seconds waited after each caster launch animation before firing the next projectile.
	/// </summary>
	public float launchDelay;

	public AudioClip fireSound;
	public AudioClip hitFishSound;
	public AudioClip hitBubbleSound;
	public AudioClip deflectFishSound;
	public AudioClip openMouthSound;

	private BlueBossBC whale;
	private List<BlueBossProjectile> projectiles;
	private TapStar tapStar;
	/// <summary>
	/// Target of the most recent projectile whose defence window opened; a later window overwrites
	/// it, and the tap handlers read it and then clear it.
	/// </summary>
	private BattleCharacter blockTarget;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		whale = _caster as BlueBossBC;
		projectiles = new List<BlueBossProjectile>();
		for (int i = 0; i < launchCount; ++i) {
			// Each slot is a coin flip between two pool keys, so the mix of fish and water balls
			// changes from use to use; Play switches on projectile.type to pick the launch
			// routine.
			projectiles.Add(ObjectPool.instance.GetObjectByComponent<BlueBossProjectile>(Random.value < 0.5f ? "BlueBossFish" : "BlueBossWaterBall"));
		}

		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap");

		blockTarget = null;
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		// Runs from launchCount-1 down to 0; the target is _targets[count % _targets.Count], so
		// with 3 projectiles and 2 targets, count 2, 1 and 0 hit targets 0, 1 and 0, and an empty
		// target list throws DivideByZeroException.
		int count = launchCount - 1;
		CoroutineJoin join = new CoroutineJoin();

		Vector3 cameraOrigin = GameCamera.instance.position;
		float zoomOrigin = GameCamera.instance.zoom;
		
		// The camera rises 50 units and zooms to 0.8 over 1.6 s; the 0.8 s wait starts the first
		// launch halfway through that move.
		HOTween.To(GameCamera.instance, 1.6f, new TweenParms().Prop("position", cameraOrigin + new Vector3(0, 50, 0)).Ease(EaseType.EaseInOutSine));
		HOTween.To(GameCamera.instance, 1.6f, new TweenParms().Prop("zoom", 0.8f).Ease(EaseType.EaseInOutSine));

		yield return new WaitForSeconds(0.8f);
		while (count >= 0) {
			
			_caster.animator.Play("attackFish");

			BlueBossProjectile projectile = projectiles[count];
			projectile.transform.position = _caster.transform.position;
			projectile.gameObject.SetActive(true);
			projectile.direction.direction = _caster.direction.direction;

			// Adds the projectile to the sort list so it depth-sorts with the characters; Reset
			// and BlueBossSuckUp remove it again.
			_battleController.sortManager.sortList.Add(projectile.sortable);

			// Estimated time to impact is 15 launch frames until release plus the remaining
			// lastFrame-15 frames, matching the tween in the launch routines; for example, 1/30 s
			// frames and lastFrame 45 give 0.5 + 1.0 = 1.5 s, which delays the star sound.
			float timeToHit = 15 * projectile.animator.GetClipByName("launch").anim.frameDuration;
			timeToHit += projectile.animator.GetClipByName("launch").anim.frameDuration * (projectile.animator.GetClipByName("launch").anim.lastFrame - 15);
			
			GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);
			
			switch (projectile.type) {
				case BlueBossProjectileType.Fish:
					// The launch coroutine runs on its own inside the join while this loop goes
					// on.
					join.Add(LaunchFish(projectile, _targets[count % _targets.Count]), true, this);
					break;
				case BlueBossProjectileType.WaterBall:
					join.Add(LaunchWaterBall(projectile, _targets[count % _targets.Count]), true, this);
					break;
			}

			// Waits only for the caster's launch animation, not for the projectile, so several
			// projectiles can be in flight at once.
			AEAnimationTk2d anim = _caster.animator.currentAnim;
			while (anim.isPlaying) {
				yield return null;
			}

			yield return new WaitForSeconds(launchDelay);
			count--;
		}

		// Holds Play until every launch coroutine has finished, including a blocked fish's flight
		// to its slot.
		yield return StartCoroutine(join.Wait());

		// The mouth opens only when blocked fish are parked in whale.fishList.
		if (whale.fishList.Count > 0) {
			whale.SetState(BlueBossState.MouthOpen, false);
			_caster.animator.Play("mouthOpen");
			GFAudioManager.instance.PlayClip(openMouthSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		}

		// The camera returns after a 0.25 s delay over 0.5 s, so it is still moving when the final
		// 0.5 s wait ends.
		HOTween.To(GameCamera.instance, 0.5f, new TweenParms().Prop("position", cameraOrigin).Ease(EaseType.EaseOutSine).Delay(0.25f));
		HOTween.To(GameCamera.instance, 0.5f, new TweenParms().Prop("zoom", zoomOrigin).Ease(EaseType.EaseOutSine).Delay(0.25f));

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// The fish is released at launch frame 15 and travels linearly to the target over the rest of
	/// the clip. A defence window opens DEFENSE_TIME before arrival, the hit is applied on arrival,
	/// and a blocked fish is then deflected to a slot by the whale.
	/// </summary>
	private IEnumerator LaunchFish(BlueBossProjectile projectile, BattleCharacter target)
	{
		projectile.animator.PlayFromFrame("launch", 0, true);
		
		AEAnimationTk2d anim = projectile.animator.currentAnim;

		while (anim.currentFrame < 15) {
			yield return null;
		}

		GFAudioManager.instance.PlayClip(fireSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		Tweener tween = HOTween.To(projectile.transform, anim.frameDuration * (anim.lastFrame - anim.currentFrame),
		                new TweenParms().Prop("position", target.transform.position).Ease(EaseType.Linear));

		// If the tween lasts 1.0 s and DEFENSE_TIME is 0.3, the window opens 0.7 s into the
		// flight.
		float blockStartTime = tween.duration - DEFENSE_TIME;

		while (tween.position < blockStartTime) {
			yield return null;
		}

		// Polling happens once per frame, so the tween can pass blockStartTime; at 0.72 s the
		// overflow is 0.02 and the window shrinks to 0.28 so that it still ends on arrival.
		float overflow = tween.position - blockStartTime;
		// A paralysed target gets no window and no star, and blockTarget keeps its previous value.
		if (!target.properties.isParalyzed) {
			blockTarget = target;
			StartBonusCheck(DEFENSE_TIME - overflow);
			
			if (checkForBonusTap) {
				tapStar.Show(target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);
			}
		}

		yield return StartCoroutine(tween.WaitForCompletion());
		
		this.HitTarget(_caster, target, damageModifier, true, true);

		// lastHitBlocked is read straight after HitTarget for this projectile.
		if (lastHitBlocked) {
			GFAudioManager.instance.PlayClip(deflectFishSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
			
			// Ownership of the fish passes from this effect to the whale, so Reset will not pool
			// it; AddFish must come before the IndexOf below, which picks the slot from the fish's
			// position in fishList.
			projectiles.Remove(projectile);
			whale.AddFish(projectile);
			
			projectile.animator.Play("blocked");
			
			anim = projectile.animator.currentAnim;
			tween = HOTween.To(projectile.transform, anim.frameDuration * 25, new TweenParms().Prop("position", whale.fishPositions[whale.fishList.IndexOf(projectile)].position).Ease(EaseType.Linear));
			
			yield return StartCoroutine(tween.WaitForCompletion());
			
			while (anim.isPlaying) {
				yield return null;
			}
		}
		else {
			GFAudioManager.instance.PlayClip(hitFishSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
			
			ObjectPool.instance.GetObjectForType("BlueBoss_FishHit_ParticleSystem", false, target.center);
			
			projectile.gameObject.SetActive(false);

			// After an unblocked hit, for DEFENSE_CANCEL_WINDOW_TIME seconds (counted down by
			// Time.deltaTime) each left click shows TOO_LATE if the target can block.
			float postBlockCount = DEFENSE_CANCEL_WINDOW_TIME;
			while (postBlockCount > 0) {
				if (Input.GetMouseButtonDown(0)) {
					if (target.properties.canBlock) {
						ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", target.center);
					}	
				}

				postBlockCount -= Time.deltaTime;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Same timing and defence window as LaunchFish, but the water ball always splashes and is
	/// despawned; a block only skips the TOO_LATE window.
	/// </summary>
	private IEnumerator LaunchWaterBall(BlueBossProjectile projectile, BattleCharacter target)
	{
		projectile.animator.PlayFromFrame("launch", 0, true);
		
		AEAnimationTk2d anim = projectile.animator.currentAnim;
		
		while (anim.currentFrame < 15) {
			yield return null;
		}
		
		GFAudioManager.instance.PlayClip(fireSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		Tweener tween = HOTween.To(projectile.transform, anim.frameDuration * (anim.lastFrame - anim.currentFrame),
		                                    new TweenParms().Prop("position", target.transform.position).Ease(EaseType.Linear));

		float blockStartTime = tween.duration - DEFENSE_TIME;
		
		while (tween.position < blockStartTime) {
			yield return null;
		}
		
		float overflow = tween.position - blockStartTime;
		if (!target.properties.isParalyzed) {
			blockTarget = target;
			StartBonusCheck(DEFENSE_TIME - overflow);
			
			if (checkForBonusTap) {
				tapStar.Show(target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);
			}
		}

		yield return StartCoroutine(tween.WaitForCompletion());
		
		this.HitTarget(_caster, target, damageModifier, true, true);

		ObjectPool.instance.GetObjectForType("BlueBossSplash", false, target.center).GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
		GFAudioManager.instance.PlayClip(hitBubbleSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		projectile.gameObject.SetActive(false);
		
		if (!lastHitBlocked) {
			float postBlockCount = DEFENSE_CANCEL_WINDOW_TIME;
			while (postBlockCount > 0) {
				if (Input.GetMouseButtonDown(0)) {
					if (target.properties.canBlock) {
						ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", target.center);
					}	
				}

				postBlockCount -= Time.deltaTime;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows TOO_EARLY at the pending target, then clears it so further taps have no one to show a
	/// message for until the next window opens.
	/// </summary>
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();
		
		if (blockTarget != null && blockTarget.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_EARLY", blockTarget.center);
		}

		blockTarget = null;
	}

	/// <summary>
	/// Same as EarlyBonusTap but with the TOO_LATE message.
	/// </summary>
	protected override void LateBonusTap()
	{
		base.LateBonusTap ();

		if (blockTarget != null && blockTarget.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", blockTarget.center);
		}
		
		blockTarget = null;
	}

	protected override void Reset()
	{
		base.Reset();

		// Pops from the end so RemoveAt never shifts items; blocked fish already left this list
		// and stay with the whale.
		while (projectiles.Count > 0) {
			_battleController.sortManager.sortList.Remove(projectiles[projectiles.Count - 1].sortable);
			ObjectPool.PoolObject2(projectiles[projectiles.Count - 1].gameObject, false);
			projectiles.RemoveAt(projectiles.Count - 1);
		}

		ObjectPool.PoolObject2(tapStar.gameObject, false);
		tapStar = null;
	}
}
