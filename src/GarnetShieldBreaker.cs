/*
 * Runs a timing-meter special attack. A pooled meter plays its intro, then loops its idle
 * animation until the player clicks, and the frame it stops on sets a level of 0, 1 or 2. Play
 * drives the whole sequence as a coroutine, while Update only clears waitForTap on a left mouse
 * press. A level above zero makes the caster play shield_break and send a chain of smash effects
 * toward the first target. The last step of that chain applies Defense Down and, at level 2 only,
 * damage, and the camera shake scales with the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarnetShieldBreaker : ActionEffect
{	
	public GameObject meterPrefab;
	public AudioClip appearSound;
	public AudioClip idleSound;
	public AudioClip hitGoodSound;
	public AudioClip hitGreatSound;
	public AudioClip missSound;
	public AudioClip impactSound;
	
	public float defenseModifier = -0.5f;
	public float damageModifier = 1f;
	public int numTurns = 3;
	public int impactFrame = 22;
	/// <summary>
	/// Number of effect-clip frames to wait between successive smash effects; it is divided by the
	/// clip's fps, so 2 at 30 fps gives about 0.067 s.
	/// </summary>
	public float smashFrameDelay = 2f;
	public float smashDelay = 0.25f;
	/// <summary>
	/// Multiplied by the meter level, so a great hit shakes at 16 by 16 and a good hit at 8 by 8.
	/// </summary>
	public Vector2 shakeIntensity = new Vector2(8f, 8f);
	public float shakeDecay = 0.99f;
	public float shakeDuration = 3f;
	
	private BattleCharacter target;
	private ShieldBreakerMeter meter;
	private AfterEffectAnimation anim;
	private Shaker cameraShaker;
	/// <summary>
	/// Play sets this while the idle meter loops and polls it each frame; Update clears it on a
	/// click.
	/// </summary>
	private bool waitForTap;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		if(cameraShaker == null)
		{
			cameraShaker = Camera.main.GetComponent<Shaker>();
		}
		// Kept off so the caster holds its shield_break animation; Play turns it back on at the
		// very end.
		_caster.animator.returnToDefault = false;
	}

	public override IEnumerator Play()
	{
		target = _targets[0];
		meter = ObjectPool.instance.GetObjectForType(meterPrefab.name, false, _caster.transform.position, true).GetComponent<ShieldBreakerMeter>();
		meter.animator.flipH = (_caster.direction.direction == Direction.West);
		meter.animator.Play("intro", true, true, false);
		GFAudioManager.instance.PlayClip(appearSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		anim = meter.animator.currentAnim;
		
		while(anim.isPlaying)
		{
			yield return null;
		}
		meter.animator.Play("idle", false, true, false);
		anim = meter.animator.currentAnim;
		// The id meterIdle lets the looping idle sound be stopped once the player taps.
		GFAudioManager.instance.PlayClip(idleSound, "meterIdle", 1.0f, true, 0f, 128, GFAudioManager.SFX_GROUP);
		
		waitForTap = true;
		
		while(waitForTap)
		{
			yield return null;
		}
		// Stopping freezes currentFrame, which is then checked first against the sweet-spot frames
		// (level 2), then the miss frames (level 0); any other frame gives level 1.
		anim.Stop(false);
		GFAudioManager.instance.StopById("meterIdle");
		
		int meterLevel = 0;
		if(meter.sweetSpotFrames.Contains(anim.currentFrame))
		{
			meterLevel = 2;
			GFAudioManager.instance.PlayClip(hitGreatSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			yield return StartCoroutine(meter.PlayFlash());
		}
		else if(meter.missFrames.Contains(anim.currentFrame))
		{
			meterLevel = 0;
			GFAudioManager.instance.PlayClip(missSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			yield return new WaitForSeconds(0.25f);
		}
		else
		{
			meterLevel = 1;
			GFAudioManager.instance.PlayClip(hitGoodSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			yield return new WaitForSeconds(0.3f);
		}
		yield return StartCoroutine(meter.Remove());
		// always return read meter to pool
		ObjectPool.PoolObject2(meter.gameObject, false);
		
		if(meterLevel > 0)
		{
			_caster.animator.Play("shield_break", false, true, false);
			anim = _caster.animator.currentAnim;
			// Polls until shield_break reaches impactFrame (22 by default), so sound, shake and
			// smashes all start on the impact.
			while(anim.currentFrame < impactFrame)
			{
				yield return null;
			}
			GFAudioManager.instance.PlayClip(impactSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			cameraShaker.positionIntensity.x = shakeIntensity.x * meterLevel;
			cameraShaker.positionIntensity.y = shakeIntensity.y * meterLevel;
			cameraShaker.intensityDecay = shakeDecay;
			cameraShaker.Shake(shakeDuration);
			
			// Level 2 picks the larger effect clips and a 48-unit spacing; level 1 uses 36.
			string effectName = (meterLevel == 2 ? "shield_break_fx_2" : "shield_break_fx_1");
			string hitClipName = (meterLevel == 2 ? "shield_break_fx_4" : "shield_break_fx_3");
			float smashSpacing = (meterLevel == 2 ? 48f : 36f);
			Vector3 smashPosition = _caster.frontPosition;
			float distance = Vector3.Distance(smashPosition, target.transform.position);
						
			Vector3 smashPositionIncrement;
			// Each step moves smashSpacing units along the straight line to the target: with
			// spacing 48 and distance 200, the step is the x and y offset times 0.24.
			smashPositionIncrement.x = (target.transform.position.x - smashPosition.x) * (smashSpacing / distance);
			smashPositionIncrement.y = (target.transform.position.y - smashPosition.y) * (smashSpacing / distance);
			
			// Rounds the step count: 200 / 48 = 4.17 gives 4 smashes, while a distance under half
			// the spacing gives 0, so the loop body, and with it the hit on the target, never
			// runs.
			int smashCount = Mathf.RoundToInt(distance / smashSpacing);
			ShieldBreakerFX smashObject;
			for(int i = 0; i < smashCount; ++i)
			{
				smashObject = ObjectPool.instance.GetObjectByComponent<ShieldBreakerFX>("ShieldBreakerFX", true);
				smashObject.transform.position = smashPosition;
				smashObject.sprite.FlipX = (_caster.direction.direction == Direction.West);
				smashObject.animator.PlayFromFrame(effectName, 0);
				smashObject.sortable.sortingOrder = _caster.animator.sortingOrder;
				// Each effect removes itself after its clip's length, frames.Length / fps seconds.
				smashObject.selfDestruct.SetTime(smashObject.animator.CurrentClip.frames.Length / smashObject.animator.CurrentClip.fps);
				
				// Only the last smash also spawns the hit effect on the target, reacts to the
				// target's state and applies the status and damage.
				if(i == smashCount - 1)
				{
					smashObject = ObjectPool.instance.GetObjectByComponent<ShieldBreakerFX>("ShieldBreakerFX", true);
					smashObject.transform.position = target.center + new Vector3(-88f, 122f, 0f);
					smashObject.sprite.FlipX = false;
					smashObject.animator.PlayFromFrame(hitClipName, 0);
					smashObject.sortable.sortingOrder = (target.animator.sortingOrder + 1);
					smashObject.selfDestruct.SetTime(smashObject.animator.CurrentClip.frames.Length / smashObject.animator.CurrentClip.fps);
					
					// A shielded target plays its shield break and an underground buried target is
					// knocked up instead of taking the normal hit reaction; all three paths still
					// receive Defense Down.
					if(target is ShieldedBC && (target as ShieldedBC).isShielded)
					{
						(target as ShieldedBC).PlayShieldBreak();
					}
					else if(target is BuriedBC && (target as BuriedBC).properties.isUnderground)
					{
						(target as BuriedBC).PlayKnockUp();
					}
					else
					{
						HitTargetEnemy(target);
					}
					// Lasts numTurns plus the caster's duration bonus for this action.
					target.AddStatusEffect(typeof(DefenseDown), numTurns + _caster.GetAbilityDurationBonus(_action), string.Empty);
					// Damage only on a great hit, scaled by damageModifier plus the caster's
					// damage bonus for this action.
					if(meterLevel == 2)
					{
						DoDamage(_caster, target, damageModifier + _caster.GetAbilityDamageBonus(_action));
						if(target.stats.isDead)
						{
							target.MarkAsDead();
						}
					}
					
					yield return new WaitForSeconds(0.25f);
					_caster.animator.PlayDefault(true);
				}
				else
				{
					// Between smashes, waits smashFrameDelay frames of the effect clip, then moves
					// the spawn point one step closer to the target.
					yield return new WaitForSeconds(this.smashFrameDelay / smashObject.animator.CurrentClip.fps);
					smashPosition.x += smashPositionIncrement.x;
					smashPosition.y += smashPositionIncrement.y;
				}
			}
			
			// Waits for the shake to finish so the action does not end mid-shake.
			while(cameraShaker.isShaking)
			{
				yield return null;
			}
		}
		
		// Restores the flag Init turned off, whatever the meter level was.
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault(true);
	}

	override protected void Update()
	{
		base.Update();
		
		if(waitForTap)
		{
			if(Input.GetMouseButtonDown(0))
			{
				waitForTap = false;
			}
		}
	}

	protected override void Reset()
	{
		target = null;
		// Clearing the tap flag keeps a later Update from treating a click as a meter tap.
		waitForTap = false;
	}
}
