/*
 * Plays a puffer fish's ranged attack on its first target. The caster leaves its puffed state with
 * the "puff_outro" animation, launches a pooled projectile at frame 26 of that clip, and tweens
 * the projectile onto the target once the projectile's own animation reaches frame 6. Init takes
 * the projectile, tap star and target marker from the object pool, and Play drives the whole
 * sequence as one coroutine. A defensive tap window of DEFENSE_TIME opens just before impact, and
 * the early and late tap overrides show a message only when the target can block. Reset returns
 * the projectile and tap star to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BluePufferFishAttack : ActionEffect
{
	public AudioClip attackSound;
	public float attackSoundDelay;
	public float damageModifier = 1.0f;

	/// <summary>
	/// Set from _caster with "as", so this is null for any caster that is not a BluePufferFishBC,
	/// and the SetState call in Play depends on it.
	/// </summary>
	BluePufferFishBC bluePufferFish;
	BattleCharacter target;
	AEAnimationTk2dNew projectile;
	TapStar tapStar;
	ProjectileTarget projectileTarget;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		bluePufferFish = _caster as BluePufferFishBC;
		// Only the first target is attacked, so Init needs at least one entry in the target list.
		target = _targets[0];
		projectile = ObjectPool.instance.GetObjectByComponent<AEAnimationTk2dNew>("BluePufferFishProjectile");
		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap");
		projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target");
	}

	///////////////////////////////////////////////////////////////////////////
	// Play 
	///////////////////////////////////////////////////////////////////////////
	public override IEnumerator Play()
	{	
		// Timing calculations for star
		float timeToHit = 26 * _caster.animator.GetClipByName("puff_outro").anim.frameDuration;
		// timeToHit only schedules the star-appear sound. It adds 26 outro frames before launch, 6
		// projectile frames before the tween, and the remaining totalFrames - 6 frames that the
		// tween is expected to last. For example, with 0.05 s frames and totalFrames 16, the
		// result is 1.3 + 0.3 + 0.5 = 2.1 s.
		timeToHit += (6 * projectile.frameDuration); 
		timeToHit += (projectile.frameDuration * (projectile.totalFrames - 6));

		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset);

		projectileTarget.transform.position = target.transform.position;
		projectileTarget.Show();

		// The state changes back to Default as the outro starts, not after the projectile lands.
		bluePufferFish.SetState(BluePufferFishState.Default);
		_caster.animator.Play("puff_outro", false, true, false);
		var anim = _caster.animator.currentAnim;

		GFAudioManager.instance.PlayClip(attackSound, 1f, false, attackSoundDelay);

		// Launch is tied to frame 26 of the outro clip rather than to a fixed delay, so it follows
		// the clip's frame rate.
		while (anim.currentFrame < 26)
		{
			yield return null;
		}

		////////////
		// Launch projectile
		////////////
		projectile.transform.position = _caster.frontPosition;
		// The projectile starts at the caster's frontPosition. It is also added to the sort
		// manager's list so it is depth-sorted while it flies, and Reset removes it again.
		projectile.gameObject.SetActive(true);
		projectile.GoToAndPlay(0);

		// Add sortable
		_battleController.sortManager.sortList.Add(projectile.GetComponent<Sortable>());

		// Wait until projectile is finished moving
		while (projectile.currentFrame < 6)
		{
			yield return null;
		}

		// The target's centre is captured here as the spawn point for the impact effect.
		var targetCenter = target.center;
		// The flight lasts exactly as long as the frames left in the projectile clip, so the tween
		// and the animation end together. The aim point is 2 units below the target's transform
		// position.
		Tweener tween = HOTween.To(projectile.transform, projectile.frameDuration * (projectile.totalFrames - projectile.currentFrame), new TweenParms().Prop("position", target.transform.position + new Vector3(0, -2, 0)).Ease(EaseType.Linear));
		// The block window opens DEFENSE_TIME before the tween ends. If the tween is shorter than
		// DEFENSE_TIME, this value is negative and the wait loop below exits at once.
		var blockStartTime = tween.duration - ActionEffect.DEFENSE_TIME;

		// Wait until blockStartTime
		while (tween.position < blockStartTime)
		{
			yield return null;
		}
		// overflow is how far the tween ran past blockStartTime in the frame the loop ended.
		// Subtracting it keeps the window closing at impact; for example, with DEFENSE_TIME 0.3
		// and overflow 0.02, the window lasts 0.28 s.
		var overflow = tween.position - blockStartTime;

		///////////////
		// Defensive tap
		///////////////
		StartBonusCheck(ActionEffect.DEFENSE_TIME - overflow, true);
		// The star appears only if the base class reports the bonus check as open after
		// StartBonusCheck.
		if (checkForBonusTap)
		{
			tapStar.Show(target, ActionEffect.DEFENSE_TIME - overflow, this, TapStarType.Defensive);
		}

		yield return StartCoroutine(tween.WaitForCompletion());

		//////////
		// Deactivate projectile
		//////////
		projectile.gameObject.SetActive(false);

		Transform projectileFX = ObjectPool.instance.GetObjectForType("BluePufferFish_ProjectileFX", false, targetCenter).transform;
		projectileFX.position = target.center;
		// The impact effect's rotation depends on facing: 120 degrees about Y for East, 210
		// otherwise, always -90 about Z.
		projectileFX.rotation = Quaternion.Euler(0, _caster.direction.direction == Direction.East ? 120 : 210, -90);
		projectileFX.gameObject.SetActive(true);

		// Deal damage
		HitTarget(_caster, target, damageModifier, true, true);

		// The target marker stays visible until damage has been dealt.
		projectileTarget.Hide();

		// A short hold lets the impact effect play before the action finishes.
		yield return new WaitForSeconds(0.5f);
	}
	///////////////////////////////////////////////////////////////////////////
	// EarlyBonusTap() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();

		// Show message
		if (target.properties.canBlock)
		{
			// The TOO_EARLY message only appears for targets whose properties allow blocking; the
			// same check applies to TOO_LATE below.
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_EARLY", target.center);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// LateBonusTap() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void LateBonusTap()
	{
		base.LateBonusTap();
		
		// Show message
		if (target.properties.canBlock)
		{
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", target.center);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Reset() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void Reset()
	{
		base.Reset();
		// Reset undoes the sort-list registration added in Play, pools the projectile and tap
		// star, and clears both references.
		_battleController.sortManager.sortList.Remove(projectile.GetComponent<Sortable>());
		ObjectPool.PoolObject2(projectile.gameObject);
		projectile = null;

		ObjectPool.PoolObject2(tapStar.gameObject);
		tapStar = null;
	}
}
