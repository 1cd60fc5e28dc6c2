using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The loading screen: loads the scene named by levelToLoad, stays over it while it starts, then fades
/// out and goes away. A level's GameController waits until instance is gone.
/// </summary>
public class LoadingScreenController : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The scene the loading screen loads next.
	/// </summary>
	public static string levelToLoad = "TitleScreen";

	/// <summary>
	/// The screen's cover, faded out at the end; may be null.
	/// </summary>
	public tk2dSprite cover;

	/// <summary>
	/// The least time the loading screen shows.
	/// </summary>
	public float minimumTime = 0.5f;

	public float fadeTime = 0.5f;

	private static LoadingScreenController _instance;

#endregion

#region Properties

	/// <summary>
	/// The loading screen while it shows, else null.
	/// </summary>
	public static LoadingScreenController instance { get { return _instance; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(_instance.gameObject);
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private IEnumerator Start()
	{
		float startTime = Time.realtimeSinceStartup;

		// One frame so the screen is up before the load starts.
		yield return null;

		string level = levelToLoad;
		Debug.Log("Loading " + level);
		AsyncOperation loader = Application.LoadLevelAsync(level);
		yield return loader;

		while (Time.realtimeSinceStartup - startTime < minimumTime)
		{
			yield return null;
		}

		if (cover != null && fadeTime > 0f)
		{
			Color clear = cover.color;
			clear.a = 0f;
			Tweener tween = HOTween.To(cover, fadeTime, new TweenParms().Prop("color", clear).Ease(EaseType.Linear).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			while (!tween.isComplete)
			{
				yield return null;
			}
		}

		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

#endregion

}
