/*
 * A jellyfish fires a pooled projectile at the first target. At frame 9 of the caster's attack the
 * projectile appears at the caster; from launchFrame it travels to just below the target. A
 * defence tap window opens before impact, and an unblocked hit adds Paralyze. Reset undoes the
 * flip and the sort-list entry and pools the projectile and the tap star.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BlueJellyFishAttack : ActionEffect
{
	/// <summary>
	/// Only its name is used, as the pool key in Init.
	/// </summary>
	public GameObject projectilePrefab;
	public float damageModifier = 1f;
	/// <summary>
	/// Projectile frame at which it starts to travel; both the impact estimate and the launch wait
	/// use it.
	/// </summary>
	public int launchFrame = 13;
	public AudioClip attackSound;
	public float attackSoundDelay;

	private BattleCharacter target;
	private AEAnimationTk2dNew projectile;
	private TapStar tapStar;
	private ProjectileTarget projectileTarget;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		target = _targets[0];
		projectile = ObjectPool.instance.GetObjectByComponent<AEAnimationTk2dNew>(projectilePrefab.name);
		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap");
		// The tap star stays hidden until Show is called.
		tapStar.gameObject.SetActive(false);
		projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target");
	}
	
	public override IEnumerator Play()
	{
		// The impact estimate adds 9 caster frames, launchFrame projectile frames and the
		// remaining totalFrames-launchFrame frames, so 9 caster frames plus the whole projectile
		// clip; for example, 1/30 s frames and totalFrames 30 give 0.3 + 1.0 = 1.3 s.
		float timeToHit = 9 * _caster.animator.GetClipByName("attack").anim.frameDuration;
		timeToHit += launchFrame * projectile.frameDuration;
		timeToHit += projectile.frameDuration * (projectile.totalFrames - launchFrame);

		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);

		projectileTarget.transform.position = target.transform.position;
		projectileTarget.Show();
		
		_caster.animator.Play("attack");

		GFAudioManager.instance.PlayClip(attackSound, 1, false, attackSoundDelay, 128, GFAudioManager.SFX_GROUP);

		AEAnimationTk2d anim = _caster.animator.currentAnim;

		while (anim.currentFrame < 9) {
			yield return null;
		}

		projectile.transform.position = _caster.transform.position;
		projectile.gameObject.SetActive(true);
		projectile.GoToAndPlay(0);
		// The projectile is flipped only when the caster faces East; Reset clears flipH so a
		// pooled projectile is not reused flipped.
		if(_caster.direction.direction == Direction.East)
			projectile.flipH=true;

		// Added so the projectile depth-sorts with the characters; Reset removes this entry.
		_battleController.sortManager.sortList.Add(projectile.GetComponent<Sortable>());

		while (projectile.currentFrame < launchFrame) {
			yield return null;
		}

		// The flight lasts the clip's remaining frames and ends 2 units below the target's
		// position.
		Tweener tween = HOTween.To(projectile.transform, projectile.frameDuration * (projectile.totalFrames - projectile.currentFrame),
		                                    new TweenParms().Prop("position", target.transform.position + new Vector3(0, -2, 0)).Ease(EaseType.Linear));

		float blockStartTime = tween.duration - DEFENSE_TIME;

		while (tween.position < blockStartTime) {
			yield return null;
		}

		// Subtracting the overflow keeps the tap window ending on impact even if polling overshot
		// blockStartTime.
		float overflow = tween.position - blockStartTime;

		StartBonusCheck(DEFENSE_TIME - overflow);
		
		if (checkForBonusTap) {
			tapStar.Show(target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);
		}

		yield return StartCoroutine(tween.WaitForCompletion());
		
		// The projectile is hidden before the hit is applied.
		projectile.gameObject.SetActive(false);
		this.HitTarget(_caster, target, damageModifier, true, true);
		
		projectileTarget.Hide();
		
		GFAudioManager.instance.PlayClip(hitSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		// Paralyze is added only when HitTarget did not register a block.
		if (!lastHitBlocked) {
			target.AddStatusEffect(typeof(Paralyze), 2, string.Empty);
		}
	}

	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap ();

		if (target.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_EARLY", target.center);
		}
	}

	protected override void LateBonusTap()
	{
		base.LateBonusTap ();

		if (target.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", target.center);
		}
	}
	
	/// <summary>
	/// Clears the flip and the sort-list entry before pooling, so the next user of this projectile
	/// starts clean.
	/// </summary>
	protected override void Reset()
	{
		base.Reset();

		projectile.flipH = false;
		_battleController.sortManager.sortList.Remove(projectile.GetComponent<Sortable>());
		ObjectPool.PoolObject2(projectile.gameObject, false);
		projectile = null;

		ObjectPool.PoolObject2(tapStar.gameObject, false);
		tapStar = null;
	}
}
