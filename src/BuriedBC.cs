using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy that hides underground. Buried, it idles with the underground clips and is underground to attacks that
/// respect it; a shield breaker knocks it up to the surface (PlayKnockUp), where it stays numRoundsAboveGround
/// rounds before burrowing back down.
/// </summary>
public class BuriedBC : BattleCharacter
{
	#region Fields

	public bool startUnderground = true;
	public int numRoundsAboveGround = 2;
	public string undergroundIdle = "idle_underground";
	public string undergroundHit = "hit_underground";
	public string knockUpClip = "knockUp";
	public string buryClip = "bury";
	public AudioClip knockUpSound;
	public AudioClip burySound;

	private string _surfaceIdle;
	private string _surfaceIdleHurt;
	private string _surfaceHit;
	private int _aboveGroundCounter;
	private bool _isListening;

	#endregion

	#region Properties

	/// <summary>
	/// Rounds left on the surface before burrowing.
	/// </summary>
	public int aboveGroundCounter
	{
		get { return _aboveGroundCounter; }
	}

	#endregion

	#region Custom Methods

	protected override void Awake()
	{
		base.Awake();

		_surfaceIdle = animations.idleBattle;
		_surfaceIdleHurt = animations.idleHurt;
		_surfaceHit = animations.hit;

		SetUnderground(startUnderground, true);
	}

	/// <summary>
	/// Puts the character under or above ground: flag and clips. Unchanged states are left alone unless forced.
	/// </summary>
	public void SetUnderground(bool isUnderground, bool force = false)
	{
		if(!force && isUnderground == properties.isUnderground)
		{
			return;
		}

		properties.isUnderground = isUnderground;

		if(isUnderground)
		{
			animations.idleBattle = animations.idleBattleParalyzed = animations.idleHurt = undergroundIdle;
			animations.hit = animations.hitParalyzed = undergroundHit;
			Listen(false);
		}
		else
		{
			animations.idleBattle = animations.idleBattleParalyzed = _surfaceIdle;
			animations.idleHurt = _surfaceIdleHurt;
			animations.hit = animations.hitParalyzed = _surfaceHit;
			_aboveGroundCounter = numRoundsAboveGround;
			Listen(true);
		}
	}

	/// <summary>
	/// Knocks the character up out of the ground.
	/// </summary>
	public void PlayKnockUp()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);

		curSequence = PlayKnockUpSequence();
		finishSequence = new FinishSequence(FinishKnockUp);

		BattleController.instance.StartCoroutine(curSequence);
	}

	protected IEnumerator PlayKnockUpSequence()
	{
		// Surfaced before the clip, so the character already counts as above ground while it flies up.
		SetUnderground(false);

		animator.Play(knockUpClip, true, true, false);
		GFAudioManager.instance.PlayClip(knockUpSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		AEAnimationTk2d anim = animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}

		StopCurrentSequence(true);
	}

	protected void FinishKnockUp()
	{
		UpdateIdleState();
	}

	/// <summary>
	/// Burrows the character back into the ground.
	/// </summary>
	public void PlayBury()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);

		curSequence = PlayBurySequence();
		finishSequence = new FinishSequence(FinishBury);

		BattleController.instance.StartCoroutine(curSequence);
	}

	protected IEnumerator PlayBurySequence()
	{
		animator.Play(buryClip, true, true, false);
		GFAudioManager.instance.PlayClip(burySound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		AEAnimationTk2d anim = animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}

		StopCurrentSequence(true);
	}

	protected void FinishBury()
	{
		SetUnderground(true);
		UpdateIdleState();
	}

	/// <summary>
	/// Counts the rounds spent on the surface; the last one sends the character back down.
	/// </summary>
	private void HandleRoundEnded()
	{
		if(properties.isUnderground || stats.isDead)
		{
			return;
		}

		_aboveGroundCounter--;
		if(_aboveGroundCounter <= 0)
		{
			PlayBury();
		}
	}

	private void Listen(bool listen)
	{
		if(listen == _isListening || BattleController.instance == null)
		{
			return;
		}

		_isListening = listen;
		if(listen)
		{
			BattleController.instance.RoundEnded += HandleRoundEnded;
		}
		else
		{
			BattleController.instance.RoundEnded -= HandleRoundEnded;
		}
	}

	protected override void FinishDeath()
	{
		Listen(false);

		base.FinishDeath();
	}

	/// <summary>
	/// A reset character is back where it started, under or above ground.
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		Listen(false);
		SetUnderground(startUnderground, true);
		UpdateIdleState();
	}

	#endregion
}
