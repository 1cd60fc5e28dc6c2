/*
 * The boss fires an electric projectile at the first target. After frame 41 of the caster's attack
 * the projectile flies to the target's center, with a defence tap window before impact, and an
 * unblocked hit adds Paralyze. Reset pools the projectile and the tap star.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BlueBossParalyze : ActionEffect
{
	public float damageModifier = 2f;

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
		projectile = ObjectPool.instance.GetObjectByComponent<AEAnimationTk2dNew>("BlueBossElectricProjectile");
		// Kept hidden until Play places it at the caster.
		projectile.gameObject.SetActive(false);
		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap");
		projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target");
	}
	
	public override IEnumerator Play()
	{
		// Impact time is 41 caster frames plus the projectile's frames from 41 to lastFrame, since
		// both clips start together; for example, 1/30 s frames and lastFrame 60 give about 1.37 +
		// 0.63 = 2.0 s.
		float timeToHit = 41 * _caster.animator.GetClipByName("attackParalyze").anim.frameDuration;
		timeToHit += projectile.frameDuration * (projectile.lastFrame - 41);

		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);

		projectileTarget.transform.position = target.transform.position;
		projectileTarget.Show();
		
		_caster.animator.Play("attackParalyze");
		
		GFAudioManager.instance.PlayClip(attackSound, 1, false, attackSoundDelay, 128, GFAudioManager.SFX_GROUP);
		
		// The spawn point is 43 units forward, mirrored by facing, and 54 units up from the
		// caster.
		projectile.transform.position = _caster.transform.position + new Vector3(43 * _caster.direction.directionVector.x, 54, 0);
		projectile.gameObject.SetActive(true);
		projectile.GoToAndPlay(0);
		
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		
		while (anim.currentFrame < 41) {
			yield return null;
		}

		// The flight covers the projectile clip's remaining frames with EaseInSine, so the
		// projectile speeds up toward the target.
		Tweener tween = HOTween.To(projectile.transform, projectile.frameDuration * (projectile.lastFrame - projectile.currentFrame),
			new TweenParms().Prop("position", target.center).Ease(EaseType.EaseInSine));
		
		float blockStartTime = tween.duration - DEFENSE_TIME;
		
		while (tween.position < blockStartTime) {
			yield return null;
		}
		
		// Subtracting the overflow keeps the window ending on impact even if polling overshot
		// blockStartTime.
		float overflow = tween.position - blockStartTime;
		
		StartBonusCheck(DEFENSE_TIME - overflow);
		
		if (checkForBonusTap) {
			tapStar.Show(target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);
		}
		
		yield return StartCoroutine(tween.WaitForCompletion());

		this.HitTarget(_caster, target, damageModifier, true, true);

		projectileTarget.Hide();

		GFAudioManager.instance.PlayClip(hitSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		// Paralyze is added only when HitTarget did not register a block.
		if (!lastHitBlocked) {
			target.AddStatusEffect(typeof(Paralyze), 2, string.Empty);
		}

		projectile.gameObject.SetActive(false);
	}

	/// <summary>
	/// On an early tap, TOO_EARLY appears only for targets that can block.
	/// </summary>
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap ();

		if (target.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_EARLY", target.center);
		}
	}
	
	/// <summary>
	/// On a late tap, TOO_LATE appears only for targets that can block.
	/// </summary>
	protected override void LateBonusTap()
	{
		base.LateBonusTap ();
		
		if (target.properties.canBlock) {
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Negative, "TOO_LATE", target.center);
		}
	}

	protected override void Reset()
	{
		base.Reset();

		ObjectPool.PoolObject2(projectile.gameObject, false);
		projectile = null;

		ObjectPool.PoolObject2(tapStar.gameObject, false);
		tapStar = null;
	}
}
