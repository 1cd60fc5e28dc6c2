using UnityEngine;

/// <summary>
/// The pieces of the level-up effect played on a character: a glow, an After Effects burst, an animation
/// and a sound. XPRewardItemEffect plays them.
/// </summary>
public class LevelUpFX : MonoBehaviour
{

#region Fields

	public tk2dSprite baseGlow;
	public AEAnimationTk2d aeAnimation;
	public Animation animator;
	public AudioClip levelUpSound;

#endregion

}
