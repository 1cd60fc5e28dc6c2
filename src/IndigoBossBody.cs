using UnityEngine;
using System.Collections;

/// <summary>
/// The Indigo boss, a giant scorpion: the body that fights, with three tails that play their own clips in step
/// with it (intro, hit and death).
/// </summary>
public class IndigoBossBody : BattleCharacter
{
	#region Fields

	public IndigoBossTail tail1;
	public IndigoBossTail tail2;
	public IndigoBossTail tail3;
	public string introClip = "intro";

	#endregion

	#region Custom Methods

	/// <summary>
	/// Plays the entrance: the body's and tails' intro clips, then their idles.
	/// </summary>
	public void PlayIntro()
	{
		StopCurrentSequence(true);

		animator.returnToDefault = true;
		animator.Play(introClip, true, true, false);
		PlayTails(introClip);
	}

	protected override IEnumerator PlayHitSequence()
	{
		PlayTails(animations.hit);

		curSequence = base.PlayHitSequence();

		yield return BattleController.instance.StartCoroutine(curSequence);
	}

	protected override IEnumerator PlayDeathSequence()
	{
		PlayTails(animations.death);

		curSequence = base.PlayDeathSequence();

		yield return BattleController.instance.StartCoroutine(curSequence);
	}

	private void PlayTails(string clipName)
	{
		IndigoBossTail[] tails = { tail1, tail2, tail3 };
		for(int i = 0; i < tails.Length; i++)
		{
			if(tails[i] != null)
			{
				tails[i].Play(clipName);
			}
		}
	}

	#endregion
}
