using UnityEngine;

/// <summary>
/// Pauses and resumes the game: stops scaled time and tells listeners through OnPaused. It lives across
/// scenes; while not enabled (during start-up, movies) Pause does nothing.
/// </summary>
public class PauseManager : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised with true on pausing and false on resuming.
	/// </summary>
	public event System.Action<bool> OnPaused;

	private bool _isEnabled = true;
	private bool _isPaused;
	private float _timeScale = 1f;

	private static PauseManager _instance;

#endregion

#region Properties

	/// <summary>
	/// The pause manager, made on first use if the scene has none.
	/// </summary>
	public static PauseManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("PauseManager");
				_instance = go.AddComponent<PauseManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// While false, Pause is ignored.
	/// </summary>
	public bool isEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}

	/// <summary>
	/// True between Pause and Resume.
	/// </summary>
	public bool isPaused { get { return _isPaused; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Stops scaled time and raises OnPaused(true), when enabled and not already paused.
	/// </summary>
	public void Pause()
	{
		if (!_isEnabled || _isPaused)
		{
			return;
		}

		_isPaused = true;
		_timeScale = Time.timeScale > 0f ? Time.timeScale : 1f;
		Time.timeScale = 0f;

		if (OnPaused != null)
		{
			OnPaused(true);
		}
	}

	/// <summary>
	/// Restarts time and raises OnPaused(false), when paused.
	/// </summary>
	public void Resume()
	{
		if (!_isPaused)
		{
			return;
		}

		_isPaused = false;
		Time.timeScale = _timeScale;

		if (OnPaused != null)
		{
			OnPaused(false);
		}
	}

#endregion

}
