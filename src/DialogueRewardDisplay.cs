using UnityEngine;

/// <summary>
/// The "+xp" and harmony reward shown over the star of a right answer. It hides itself once its
/// animation has played.
/// </summary>
public class DialogueRewardDisplay : MonoBehaviour
{

#region Fields

	public tk2dTextMesh xpText;
	public tk2dTextMesh harmonyText;

	/// <summary>
	/// Its default clip shows the reward.
	/// </summary>
	public Animation animator;

#endregion

#region Custom Methods

	void LateUpdate()
	{
		if (!animator.isPlaying)
		{
			gameObject.SetActive(false);
		}
	}

#endregion

}
