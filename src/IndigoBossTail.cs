using UnityEngine;

/// <summary>
/// One of the Indigo boss's three tails: its own clips, played in step with the body's, and the sway that
/// keeps it moving between them.
/// </summary>
public class IndigoBossTail : MonoBehaviour
{
	#region Fields

	public AEAnimationControllerTk2d animator;
	/// <summary>
	/// The tail's sway.
	/// </summary>
	public Animation tailAnimator;

	#endregion

	#region Custom Methods

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponentInChildren<AEAnimationControllerTk2d>();
		}

		if(tailAnimator == null)
		{
			tailAnimator = GetComponent<Animation>();
		}
	}

	/// <summary>
	/// Plays the clip of that name if the tail has one, and keeps the sway going.
	/// </summary>
	public void Play(string clipName)
	{
		if(animator != null && animator.ContainsClip(clipName))
		{
			animator.Play(clipName, true, true, false);
		}

		if(tailAnimator != null && !tailAnimator.isPlaying)
		{
			tailAnimator.Play();
		}
	}

	#endregion
}
