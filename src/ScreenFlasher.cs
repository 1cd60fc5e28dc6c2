using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A sprite over the whole screen that flashes a colour and fades out. Other code also fades it in and
/// out itself through sprite.
/// </summary>
public class ScreenFlasher : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The full-screen sprite; inactive while nothing shows.
	/// </summary>
	public tk2dSprite sprite;

	private Tweener _tween;

#endregion

#region Custom Methods

	private void Awake()
	{
		if (sprite == null)
		{
			sprite = GetComponentInChildren<tk2dSprite>();
		}
	}

	/// <summary>
	/// Flashes white and fades out over the time.
	/// </summary>
	public void FlashScreen(float time, bool ignoreTimeScale = true)
	{
		FlashScreen(time, Color.white, ignoreTimeScale);
	}

	/// <summary>
	/// Shows the colour at once and fades it out over the time, then hides the sprite.
	/// </summary>
	public void FlashScreen(float time, Color color, bool ignoreTimeScale = true)
	{
		if (_tween != null && !_tween.isComplete)
		{
			_tween.Kill();
		}

		sprite.color = color;
		sprite.gameObject.SetActive(true);

		Color clear = color;
		clear.a = 0f;
		_tween = HOTween.To(sprite, time, new TweenParms()
			.Prop("color", clear)
			.Ease(EaseType.Linear)
			.UpdateType(ignoreTimeScale ? UpdateType.TimeScaleIndependentUpdate : UpdateType.Update)
			.OnComplete(HandleFlashDone));
	}

	private void HandleFlashDone()
	{
		_tween = null;
		sprite.gameObject.SetActive(false);
		sprite.color = Color.white;
	}

#endregion

}
