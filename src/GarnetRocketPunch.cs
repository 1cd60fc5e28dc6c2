/*
 * Two-tap rocket punch. After the caster's intro animation, the player stops two moving aim
 * markers with taps; two fist objects then fly to the markers' sprite positions and hit whatever
 * each marker selected. Init fetches the markers and fists from the pool and sets the splash
 * radius from the ability's upgrade level. Each fist's tween completion calls
 * HitTarget(TweenEvent), which shows an explosion, damages the marker's target, and starts
 * AddSplashDamage for enemies around the impact. Reset pools both markers and clears the fist
 * references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GarnetRocketPunch : ActionEffect
{
	public AudioClip attackSound;
	public AudioClip fireSound;
	public AudioClip bangSound;
	public float bangSoundDelay;
	public float damageModifier = 1.5f;
	public float distanceThreshold = 5f;
	public float targetSpeed = 1f;
	public float splashRadius = 50f;
	public float splashDamageDelay = 0.5f;
	public float splashDamageModifier = 0.5f;
	public float baseRadius = 59;
	private int _upgradeLevel;
	private float _curSplashRadius;

	GarnetRocketPunchTarget punchTarget1;
	GarnetRocketPunchTarget punchTarget2;
	GarnetRocketFist frontFist;
	GarnetRocketFist backFist;

	///////////////////////////////////////////////////////////////////////////
	// Init() - override
	///////////////////////////////////////////////////////////////////////////
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		punchTarget1 = ObjectPool.instance.GetObjectByComponent<GarnetRocketPunchTarget>("GarnetRocketPunchTarget");
		punchTarget2 = ObjectPool.instance.GetObjectByComponent<GarnetRocketPunchTarget>("GarnetRocketPunchTarget");
		frontFist = ObjectPool.instance.GetObjectByComponent<GarnetRocketFist>("Garnet_RocketFist_Front");
		backFist = ObjectPool.instance.GetObjectByComponent<GarnetRocketFist>("Garnet_RocketFist_Back");

		_upgradeLevel = _caster.GetAbilityUpgradeLevel(_action);
		// Upgrade level 1 or higher multiplies the radius by 1.5; the default 50 becomes 75.
		_curSplashRadius = _upgradeLevel >= 1 ? splashRadius * 1.5f : splashRadius;
	}

	///////////////////////////////////////////////////////////////////////////
	// Play 
	///////////////////////////////////////////////////////////////////////////
	public override IEnumerator Play()
	{			
		StartCoroutine(base.Play());

		// Prepare animation
		_caster.animator.returnToDefault = false;
		_caster.animator.Play("rocketPunch_intro", false, true, false);
		_caster.animator.AddToQueue("rocketPunch_idle", false, true);
		var anim = _caster.animator.currentAnim;
		while (anim.isPlaying)
		{
			yield return null;
		}

		// Reset punch targets
		punchTarget1.transform.position = GameController.instance.curRoom.transform.position + new Vector3(_battleController.encounter.enemySide == Direction.East ? 120 : -120, -26, 0);
		punchTarget1.gameObject.SetActive(true);
		punchTarget1.Start();

		GUILabelManager.instance.ShowHand(TutorialHandType.Tap, new Vector3(-50f, 70f, 0f), GUICamera.instance.anchorLowerRight, TutorialHandDirection.Left);
		// The loop yields before checking, so only a press in a later frame counts. Any left click
		// anywhere stops the marker.
		while (true)
		{
			yield return null;
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
		}
		GUILabelManager.instance.RemoveHand();
		punchTarget1.Stop();

		yield return new WaitForSeconds(0.25f);

		// The second marker starts where the first one stopped.
		punchTarget2.transform.position = punchTarget1.transform.position;
		punchTarget2.gameObject.SetActive(true);
		punchTarget2.Start();

		while (true)
		{
			yield return null;
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
		}
		punchTarget2.Stop();

		yield return new WaitForSeconds(0.75f);

		// Start outro animation
		GFAudioManager.instance.PlayClip(attackSound);
		GFAudioManager.instance.PlayClip(fireSound);
		// Offsets are scaled by the facing's x direction, so both fists start in front of the
		// caster whichever way it faces.
		frontFist.transform.position = _caster.transform.position + new Vector3(_caster.direction.directionVector.x * 28 , 37, 0);
		backFist.transform.position = _caster.transform.position + new Vector3(_caster.direction.directionVector.x * 38 , 40, 0);
		frontFist.FlipH = backFist.FlipH = _caster.direction.direction == Direction.West;
		frontFist.gameObject.SetActive(true);
		backFist.gameObject.SetActive(true);
		_caster.animator.Play("rocketPunch_outro", false, true, false);
		_caster.animator.returnToDefault = true;

		// Move fist to position
		var seq = new Sequence();
		var delay = 0f;
		// The front fist starts at 0 and the back fist 0.1 s later, each flying for 0.25 s. Each
		// marker's curTarget is captured now and passed to HitTarget, so it can be null.
		seq.Insert(0, HOTween.To(frontFist.transform, 0.25f, new TweenParms().Prop("position", punchTarget1.targetSprite.transform.position).Ease(EaseType.Linear).OnComplete(HitTarget, frontFist, punchTarget1.curTarget)));
		delay += 0.1f;
		seq.Insert(delay, HOTween.To(backFist.transform, 0.25f, new TweenParms().Prop("position", punchTarget2.targetSprite.transform.position).Ease(EaseType.Linear).OnComplete(HitTarget, backFist, punchTarget2.curTarget)));
		// The markers are hidden once their positions and targets have been read into the tweens.
		punchTarget1.gameObject.SetActive(false);
		punchTarget2.gameObject.SetActive(false);

		if (seq.duration > 0)
		{
			seq.Play();
			yield return StartCoroutine(seq.WaitForCompletion());
		}

		GFAudioManager.instance.PlayClip(bangSound, 1f, false, bangSoundDelay);

		yield return new WaitForSeconds(2f);
	}

	/// <summary>
	/// HitTarget receives the fist and target through the tween event's parameters.
	/// </summary>
	void HitTarget(TweenEvent evt)
	{
		var fist = evt.parms[0] as GarnetRocketFist;
		var target = evt.parms[1] as BattleCharacter;

		_battleController.StartCoroutine(fist.HideAndRemove());

		// Show explosion sprite
		var punchEffect = ObjectPool.instance.GetObjectByComponent<tk2dSpriteAnimator>("Garnet_RocketPunch_Explosion");
		punchEffect.transform.localScale = Vector3.one;
		punchEffect.transform.position = fist.transform.position;
		punchEffect.gameObject.SetActive(true);
		punchEffect.PlayFromFrame(0);

		// Deal damage to target
		if (target != null && !target.stats.isDead)
		{
			// The explosion is drawn at double size only when it hits a living target.
			punchEffect.transform.localScale = new Vector3(2, 2, 1);
			HitTarget(_caster, target, damageModifier);

			if (target.stats.isDead)
			{
				target.MarkAsDead();
			}
		}

		// Splash runs on every impact, including one with no target, and leaves out the directly
		// hit target.
		StartCoroutine(AddSplashDamage(punchEffect.transform.position, target));

		// Add screen shake
		GameCamera.instance.screenShaker.Shake(1f, new Vector3(4, 4, 0));
	}

	IEnumerator AddSplashDamage(Vector3 position, BattleCharacter target)
	{
		yield return new WaitForSeconds(0.4f);

		Transform splashEffect = ObjectPool.instance.GetObjectForType("Amethyst_SonicBall_SplashFX", false, position, true).transform;
		// The effect is scaled by radius over baseRadius; for example, 75 / 59 is about 1.27.
		splashEffect.localScale = new Vector3(_curSplashRadius / baseRadius, _curSplashRadius / baseRadius, 1);

		yield return new WaitForSeconds(splashDamageDelay);
		// Enemies are walked from the end of the list.
		for (int i = _battleController.enemies.Count - 1; i >= 0; i--)
		{
			var enemy = _battleController.enemies[i];
			Vector3 targetPos = position;

			// Each enemy is tested against an ellipse with horizontal radius _curSplashRadius and
			// vertical radius scaled by 42 / baseRadius. The enemy is hit if it is no farther than
			// the ellipse edge in its direction. For example, with radius 50 and baseRadius 59, an
			// enemy straight above must be within about 35.6 units, and one straight to the side
			// within 50.
			float angle = Mathf.Atan2(enemy.transform.position.y - position.y, enemy.transform.position.x - position.x);
			targetPos.x += Mathf.Round(_curSplashRadius * Mathf.Cos(angle));
			targetPos.y += Mathf.Round(_curSplashRadius * Mathf.Sin(angle)) * (42f / baseRadius);

			float targetDistance = Vector2.Distance(new Vector2(targetPos.x, targetPos.y), new Vector2(position.x, position.y));
			float enemyDistance = Vector2.Distance(new Vector2(position.x,position.y), new Vector2(enemy.transform.position.x,enemy.transform.position.y));
			if (enemy != target && enemyDistance <= targetDistance)
			{
				// Underground enemies take splash damage only if they are among the action's own
				// targets.
				if (_targets.Contains(enemy) || !enemy.properties.isUnderground)
				{
					HitTarget(_caster, enemy, splashDamageModifier);
					var explosion = ObjectPool.instance.GetObjectByComponent<tk2dSpriteAnimator>("Garnet_RocketPunch_Explosion");
					explosion.transform.localScale = Vector3.one;
						explosion.transform.position = enemy.center;
					explosion.gameObject.SetActive(true);
					explosion.PlayFromFrame(0);
					if (enemy.stats.isDead)
					{
						enemy.MarkAsDead();
					}
				}
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Reset() - override
	///////////////////////////////////////////////////////////////////////////
	protected override void Reset()
	{
		base.Reset();

		// Both markers return to the pool here; the fists only have their references cleared.
		ObjectPool.PoolObject2(punchTarget1.gameObject);
		punchTarget1 = null;

		ObjectPool.PoolObject2(punchTarget2.gameObject);
		punchTarget2 = null;

		frontFist = null;
		backFist = null;
	}
}
