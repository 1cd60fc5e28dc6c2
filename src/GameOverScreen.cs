using UnityEngine;

/// <summary>
/// Shown when the party is defeated. Retry starts the level again and exit goes back to the title, as
/// the pause screen's buttons do.
/// </summary>
public class GameOverScreen : MonoBehaviour
{

#region Fields

	public tk2dUIItem retryButton;
	public tk2dUIItem exitButton;

#endregion

#region Custom Methods

	private void OnEnable()
	{
		retryButton.OnClick += HandleRetry;
		exitButton.OnClick += HandleExit;
	}

	private void OnDisable()
	{
		retryButton.OnClick -= HandleRetry;
		exitButton.OnClick -= HandleExit;
	}

	private void HandleRetry()
	{
		GFAudioManager.instance.StopAll();
		Application.LoadLevel(Application.loadedLevel);
	}

	private void HandleExit()
	{
		GFAudioManager.instance.StopAll();
		LoadingScreenController.levelToLoad = "TitleScreen";
		Application.LoadLevelAsync("LoadingScreen");
	}

#endregion

}
