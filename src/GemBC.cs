using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A Crystal Gem of the party. Beaten, she falls (she stays on the field, out of the fight)
/// instead of leaving, until she is revived.
/// </summary>
public class GemBC : BattleCharacter
{

#region Fields

	public Character character;

	/// <summary>
	/// Voice sounds for an ability she lacks the harmony for.
	/// </summary>
	public List<AudioClip> insufficientHarmonySounds = new List<AudioClip>();

	/// <summary>
	/// Voice sounds for a fusion she cannot join.
	/// </summary>
	public List<AudioClip> alexandriteFailSounds = new List<AudioClip>();

	/// <summary>
	/// Voice sounds for a fusion that works.
	/// </summary>
	public List<AudioClip> alexandriteSuccessSounds = new List<AudioClip>();

	/// <summary>
	/// Voice sounds (under Audio/SFX/) for being given an item.
	/// </summary>
	public List<string> givenItemSounds = new List<string>();

	public string reviveClipName = "revive";

	/// <summary>
	/// Raised when her revive animation has ended.
	/// </summary>
	public event System.Action<GemBC> ReviveComplete;

#endregion

#region Custom Methods

	/// <summary>
	/// Falls: she can no longer act or be targeted until revived.
	/// </summary>
	public override void MarkAsDead()
	{
		if (_isMarkedDead)
		{
			return;
		}
		properties.isFallen = true;
		base.MarkAsDead();
	}

	/// <summary>
	/// Plays her getting up; ReviveComplete is raised at its end (the reviver then heals her).
	/// </summary>
	public void PlayRevive()
	{
		StopCurrentSequence(true);
		curSequence = PlayReviveSequence();
		finishSequence = FinishRevive;
		BattleController.instance.StartCoroutine(curSequence);
	}

	protected IEnumerator PlayReviveSequence()
	{
		animator.returnToDefault = true;
		if (animator.ContainsClip(reviveClipName))
		{
			animator.Play(reviveClipName, true);
			AfterEffectAnimation anim = animator.currentClip.anim;
			yield return null;
			while (anim.isPlaying)
			{
				yield return null;
			}
		}
		StopCurrentSequence(true);
	}

	protected void FinishRevive()
	{
		_isMarkedDead = false;
		UpdateIdleState();
		animator.PlayDefault(true);
		if (ReviveComplete != null)
		{
			ReviveComplete(this);
		}
	}

	/// <summary>
	/// Drops every ReviveComplete listener.
	/// </summary>
	public void RemoveReviveCompleteListeners()
	{
		ReviveComplete = null;
	}

	public override void Reset()
	{
		base.Reset();
		animator.PlayDefault(true);
	}

#endregion

}
