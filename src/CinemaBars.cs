using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Black bars that slide in at the top and bottom of the screen for boss scenes.
/// </summary>
public class CinemaBars : MonoBehaviour
{

#region Fields

	public Transform topBar;
	public Transform bottomBar;

	/// <summary>
	/// How far each bar moves in from off the screen.
	/// </summary>
	public float barHeight = 40f;

	/// <summary>
	/// How long the bars take to slide.
	/// </summary>
	public float duration = 0.5f;

	private Vector3 _topShown;
	private Vector3 _bottomShown;
	private bool _isShown;

#endregion

#region Properties

	/// <summary>
	/// True from Show until Hide.
	/// </summary>
	public bool isShown { get { return _isShown; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		_topShown = topBar.localPosition;
		_bottomShown = bottomBar.localPosition;
		topBar.localPosition = _topShown + new Vector3(0f, barHeight, 0f);
		bottomBar.localPosition = _bottomShown - new Vector3(0f, barHeight, 0f);
		topBar.gameObject.SetActive(false);
		bottomBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Slides the bars in over duration.
	/// </summary>
	public void Show()
	{
		_isShown = true;
		topBar.gameObject.SetActive(true);
		bottomBar.gameObject.SetActive(true);
		HOTween.To(topBar, duration, new TweenParms().Prop("localPosition", _topShown).Ease(EaseType.EaseOutSine));
		HOTween.To(bottomBar, duration, new TweenParms().Prop("localPosition", _bottomShown).Ease(EaseType.EaseOutSine));
	}

	/// <summary>
	/// Slides the bars out over duration and hides them.
	/// </summary>
	public void Hide()
	{
		_isShown = false;
		HOTween.To(topBar, duration, new TweenParms().Prop("localPosition", _topShown + new Vector3(0f, barHeight, 0f)).Ease(EaseType.EaseInSine));
		HOTween.To(bottomBar, duration, new TweenParms().Prop("localPosition", _bottomShown - new Vector3(0f, barHeight, 0f)).Ease(EaseType.EaseInSine).OnComplete(HandleHidden));
	}

	private void HandleHidden()
	{
		if (!_isShown)
		{
			topBar.gameObject.SetActive(false);
			bottomBar.gameObject.SetActive(false);
		}
	}

#endregion

}
