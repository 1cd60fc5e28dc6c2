using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The camera that looks at the rooms. It pans between rooms, zooms, and holds the swipe controller, the
/// screen flasher, the shaker and the full-screen touch area.
/// </summary>
public class GameCamera : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised when a PanTo has arrived.
	/// </summary>
	public event System.Action PanComplete;

	/// <summary>
	/// Turns swipes into room changes.
	/// </summary>
	public RoomSwipeController roomSwipeController;

	/// <summary>
	/// Flashes or fades the whole screen.
	/// </summary>
	public ScreenFlasher screenFlasher;

	/// <summary>
	/// Shakes the camera.
	/// </summary>
	public Shaker screenShaker;

	/// <summary>
	/// A touch area over the whole screen, for taps that hit nothing else.
	/// </summary>
	public tk2dUIItem screenTouch;

	/// <summary>
	/// The 2D Toolkit camera on this object.
	/// </summary>
	public tk2dCamera cameraTk2d;

	private float _zoom = 1f;
	private float _baseSize = -1f;
	private bool _isPanning;
	private Tweener _panTween;

	private static GameCamera _instance;

#endregion

#region Properties

	/// <summary>
	/// The camera's place without any shake.
	/// </summary>
	public Vector3 position
	{
		get { return transform.position - shakeOffset; }
		set { transform.position = value + shakeOffset; }
	}

	/// <summary>
	/// 1 for the normal view; above 1 zooms in.
	/// </summary>
	public float zoom
	{
		get { return _zoom; }
		set
		{
			_zoom = Mathf.Max(0.01f, value);
			if (camera != null)
			{
				if (_baseSize < 0f)
				{
					_baseSize = camera.orthographicSize;
				}
				camera.orthographicSize = _baseSize / _zoom;
			}
		}
	}

	/// <summary>
	/// True while a PanTo is moving the camera.
	/// </summary>
	public bool isPanning { get { return _isPanning; } }

	public static GameCamera instance { get { return _instance; } }

	private Vector3 shakeOffset
	{
		get
		{
			if (screenShaker != null && screenShaker.transform == transform)
			{
				return screenShaker.offset;
			}
			return Vector3.zero;
		}
	}

#endregion

#region Custom Methods

	private void Awake()
	{
		_instance = this;

		if (roomSwipeController == null)
		{
			roomSwipeController = GetComponent<RoomSwipeController>();
		}
		if (screenShaker == null)
		{
			screenShaker = GetComponent<Shaker>();
		}
		if (screenFlasher == null)
		{
			screenFlasher = GetComponentInChildren<ScreenFlasher>();
		}
		if (cameraTk2d == null)
		{
			cameraTk2d = GetComponent<tk2dCamera>();
		}
		if (camera != null)
		{
			_baseSize = camera.orthographicSize;
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Moves the camera to a point (keeping its depth) over time, then raises PanComplete.
	/// </summary>
	public void PanTo(Vector3 target, float time, EaseType easeType)
	{
		target.z = position.z;

		if (_panTween != null && !_panTween.isComplete)
		{
			_panTween.Kill();
		}

		_isPanning = true;
		_panTween = HOTween.To(this, time, new TweenParms().Prop("position", target).Ease(easeType).OnComplete(HandlePanDone));
	}

	private void HandlePanDone()
	{
		_isPanning = false;
		_panTween = null;
		if (PanComplete != null)
		{
			PanComplete();
		}
	}

#endregion

}
