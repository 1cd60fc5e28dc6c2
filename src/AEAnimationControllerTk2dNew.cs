using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A controller of flattened 2D Toolkit animations (AEAnimationTk2dNew). When compact, each clip
/// has its own set of sprites, so the sprites change with the clip.
/// </summary>
public class AEAnimationControllerTk2dNew : AEAnimationControllerTk2d
{

#region Fields

	/// <summary>
	/// Set when the sprites change with each clip (listeners follow OnAnimationChange).
	/// </summary>
	public bool isCompact = true;

#endregion

#region Properties

	/// <summary>
	/// The animation of the clip playing now, or null before a clip has played.
	/// </summary>
	public new AEAnimationTk2dNew currentAnim
	{
		get
		{
			return base.currentAnim as AEAnimationTk2dNew;
		}
	}

	/// <summary>
	/// The sprites of the clip playing now, or null before a clip has played.
	/// </summary>
	public List<AESprite> sprites
	{
		get
		{
			return currentClip != null && currentClip.anim != null ? currentClip.anim.sprites : null;
		}
	}

#endregion

}
