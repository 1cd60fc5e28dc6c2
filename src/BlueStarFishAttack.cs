/*
 * Fires three pooled projectiles from a blue starfish at its first target, one per entry in
 * projectileNames, each run by its own coroutine. Play starts the "attack" animation, schedules a
 * star-appear sound per projectile, and starts AddProjectile for each with a move frame 15 later
 * than the one before (39, 54, 69). Each AddProjectile waits for its move frame, tweens onto the
 * target, opens its own defensive tap window, and deals damage on arrival. Play ends when
 * ProjectilesActive finds no projectile still active. Reset unflips the projectiles and pools them
 * along with the tap star.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BlueStarFishAttack : ActionEffect
{
	public AudioClip attackSound;
	public float attackSoundDelay;
	public float damageModifier = 1.0f;
	
	BattleCharacter target;
	List<AEAnimationTk2dNew> projectiles;
	TapStar tapStar;
	ProjectileTarget projectileTarget;
	/// <summary>
	/// Shared by every instance; the number of entries sets how many projectiles an attack fires.
	/// </summary>
	static List<string> projectileNames = new List<string>()
	{
		"BlueStarFishProjectile1",
		"BlueStarFishProjectile2",
		"BlueStarFishProjectile3",
	};
	

	///////////////////////////////////////////////////////////////////////////
	// Init() - override
	///////////////////////////////////////////////////////////////////////////
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		// Only the first target is attacked.
		target = _targets[0];
		projectiles = new List<AEAnimationTk2dNew> ();
		for (int i = 0, iLen = projectileNames.Count; i < iLen; i++)
		{
			projectiles.Add(ObjectPool.instance.GetObjectByComponent<AEAnimationTk2dNew>(projectileNames[i]));
		}
		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap");
		projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target");
	}

	///////////////////////////////////////////////////////////////////////////
	// Play 
	///////////////////////////////////////////////////////////////////////////
	public override IEnumerator Play()
	{			
		StartCoroutine(base.Play());
		projectileTarget.transform.position = target.transform.position;
		projectileTarget.Show();

		_caster.animator.Play("attack", false, true, false);
		GFAudioManager.instance.PlayClip(attackSound, 1f, false, attackSoundDelay);

		// The first projectile starts its flight at frame 39, and each later one 15 frames after
		// the previous one.
		var moveFrame = 39;
		for (int i = 0, iLen = projectiles.Count; i < iLen; i++)
		{
			var projectile = projectiles[i];
			// moveFrame * frameDuration + (totalFrames - moveFrame) * frameDuration always equals
			// totalFrames * frameDuration. The sound delay is therefore the full clip length,
			// whatever moveFrame is.
			float timeToHit = moveFrame * projectile.frameDuration;
			timeToHit += (projectile.frameDuration * (projectile.totalFrames - moveFrame));
			GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset);
			// AddProjectile is not awaited, so all projectiles start their animations together and
			// are staggered only by their move frames. Each coroutine runs up to its first yield
			// at once, so every projectile is active before the wait loop below runs.
			StartCoroutine(AddProjectile(projectiles[i], moveFrame));
			
			moveFrame += 15;
		}

		// Each AddProjectile deactivates its projectile on arrival, so this loop ends after the
		// last hit.
		while (ProjectilesActive())
		{
			yield return null;
		}

		projectileTarget.Hide();
		yield return new WaitForSeconds(0.5f);
	}

	IEnumerator AddProjectile(AEAnimationTk2dNew projectile, int moveFrame)
	{
		// Projectiles start at the caster's transform position.
		projectile.transform.position = _caster.transform.position;

		projectile.gameObject.SetActive(true);
		// Sprites face west only when flipped. Reset clears flipH because pooled objects are
		// reused.
		if (_caster.direction.direction == Direction.West)
		{
			projectile.flipH = true;
		}
		projectile.GoToAndPlay(0);

		// Wait until projectile is finished moving
		while (projectile.currentFrame < moveFrame)
		{
			yield return null;
		}
		// The tween lasts as long as the frames left in the projectile clip and aims 2 units below
		// the target's transform position.
		Tweener tween = HOTween.To(projectile.transform, projectile.frameDuration * (projectile.totalFrames - projectile.currentFrame), new TweenParms().Prop("position", target.transform.position + new Vector3(0, -2, 0)).Ease(EaseType.Linear));
		// This opens the block window DEFENSE_TIME before impact, and the overflow below trims the
		// window so it still closes on arrival.
		var blockStartTime = tween.duration - ActionEffect.DEFENSE_TIME;

		// Wait until blockStartTime
		while (tween.position < blockStartTime)
		{
			yield return null;
		}
		var overflow = tween.position - blockStartTime;

		///////////////
		// Defensive tap
		///////////////
		StartBonusCheck(ActionEffect.DEFENSE_TIME - overflow, true);
		// All projectiles share one tap star, so each window shows that same star again for its
		// own timing.
		if (checkForBonusTap)
		{
			tapStar.Show(target, ActionEffect.DEFENSE_TIME - overflow, this, TapStarType.Defensive);
		}

		// Deactivating the projectile before damage is what ProjectilesActive checks for.
		yield return StartCoroutine(tween.WaitForCompletion());

		//////////
		// Deactivate projectile
		//////////
		projectile.gameObject.SetActive(false);

		// Deal damage
		HitTarget(_caster, target, damageModifier, true, true);
	}

	/// <summary>
	/// Returns true as soon as any projectile's GameObject is active by its own flag, and false
	/// once none is.
	/// </summary>
	bool ProjectilesActive()
	{
		for (int i = 0, iLen = projectiles.Count; i < iLen; i++)
		{
			if (projectiles[i].gameObject.activeSelf)
			{
				return true;
			}
		}

		return false;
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
		// Each projectile is unflipped before pooling so the next user gets the default facing.
		for (int i = 0, iLen = projectiles.Count; i < iLen; i++)
		{
			projectiles[i].flipH = false;
			ObjectPool.PoolObject2(projectiles[i].gameObject);
		}
		projectiles = null;

		ObjectPool.PoolObject2(tapStar.gameObject);
		tapStar = null;
	}
}
