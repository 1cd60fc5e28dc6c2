using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The Indigo scorpion's sting. It runs up to the target, stings on hitFrame of its attack clip and runs back.
/// The target can block with a defensive tap in the last DEFENSE_TIME seconds before the sting.
/// </summary>
public class IndigoScorpionBasicAttack : ActionEffect
{
	#region Fields

	public AudioClip attackSound;
	public float damageModifier = 1f;
	public string attackClip = "attack";
	public int hitFrame = 12;
	public Vector3 shakeIntensity = new Vector3(2f, 2f, 0f);
	public Vector3 positionOffset = Vector3.zero;

	protected TapStar tapStar;
	protected BattleCharacter _target;

	private Shaker _shaker;
	private Vector3 _startPosition;
	private Direction _startDirection;

	#endregion

	#region Custom Methods

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		_shaker = GameCamera.instance.screenShaker;
		_target = _targets[0];
		_startPosition = _caster.transform.position;
		_startDirection = _caster.direction.direction;

		tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap", false);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		_caster.animator.returnToDefault = false;

		// The star sound is timed for the sting: the run, then hitFrame frames of the attack clip.
		Vector3 attackPosition = _target.frontPosition + new Vector3(-_target.direction.directionVector.x * positionOffset.x, positionOffset.y, 0f);
		float timeToHit = _caster.movement.GetRunTimeToPosition(attackPosition);
		timeToHit += hitFrame * _caster.animator.GetClipByName(attackClip).anim.frameDuration;
		GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1f, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);

		yield return StartCoroutine(_caster.movement.RunTo(attackPosition));

		GFAudioManager.instance.PlayClip(attackSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		_caster.animator.Play(attackClip, false, true, false);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		anim.OnEnterFrame += HandleOnEnterFrame;

		// The block window opens DEFENSE_TIME before the sting, trimmed by any overshoot so that it closes on it.
		float blockStartTime = hitFrame * anim.frameDuration - DEFENSE_TIME;
		while(anim.currentTime < blockStartTime)
		{
			yield return null;
		}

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

		anim.OnEnterFrame -= HandleOnEnterFrame;

		if(_target.stats.isDead)
		{
			_target.MarkAsDead();
		}

		yield return StartCoroutine(_caster.movement.RunTo(_startPosition));
		_caster.direction.direction = _startDirection;
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault(true);
	}

	/// <summary>
	/// The sting lands on hitFrame.
	/// </summary>
	private void HandleOnEnterFrame(int frame)
	{
		if(frame == hitFrame)
		{
			_shaker.Shake(0.5f, shakeIntensity);
			HitTarget(_caster, _target, damageModifier, true, true);
		}
	}

	/// <summary>
	/// TOO_EARLY is shown only for targets that can block.
	/// </summary>
	protected override void EarlyBonusTap()
	{
		base.EarlyBonusTap();

		if(_target != null && _target.properties.canBlock)
		{
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Negative, "TOO_EARLY", _target.center);
		}
	}

	/// <summary>
	/// TOO_LATE is shown only for targets that can block.
	/// </summary>
	protected override void LateBonusTap()
	{
		base.LateBonusTap();

		if(_target != null && _target.properties.canBlock)
		{
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Negative, "TOO_LATE", _target.center);
		}
	}

	protected override void Reset()
	{
		base.Reset();

		if(tapStar != null)
		{
			ObjectPool.PoolObject2(tapStar.gameObject, false);
			tapStar = null;
		}

		_target = null;
	}

	#endregion
}
