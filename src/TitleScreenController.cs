using UnityEngine;

/// <summary>
/// The title scene: shows the title until the player taps, then the level map. A level picked on the map
/// becomes the active level and is loaded through the loading screen; closing the map shows the title again.
/// </summary>
public class TitleScreenController : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Set when the final boss is beaten; the title adds the red light to the game state and shows it.
	/// </summary>
	public static bool addRedLight;

	/// <summary>
	/// Tapping anywhere on the title opens the map.
	/// </summary>
	public tk2dUIItem tapToStart;

	/// <summary>
	/// The title's own art, hidden while the map shows.
	/// </summary>
	public GameObject title;

	/// <summary>
	/// Shown once the red light has been gained.
	/// </summary>
	public GameObject redLight;

	/// <summary>
	/// The level map; taken from the pool ("LevelMapNew") when not set.
	/// </summary>
	public LevelMap levelMap;

	public AudioClip titleMusic;

#endregion

#region Custom Methods

	private void Start()
	{
		if (addRedLight)
		{
			addRedLight = false;
			PlayerGameState.instance.AddLight(CharacterColor.Red, true);
		}

		if (redLight != null)
		{
			redLight.SetActive(PlayerGameState.instance.HasLight(CharacterColor.Red));
		}

		if (levelMap == null)
		{
			levelMap = ObjectPool.instance.GetObjectByComponent<LevelMap>("LevelMapNew", false);
			levelMap.transform.parent = GUICamera.instance != null ? GUICamera.instance.anchorMiddleCenter : transform;
			levelMap.gameObject.SetActive(false);
		}

		levelMap.LevelSelected += HandleLevelSelected;
		levelMap.Closed += HandleMapClosed;
		tapToStart.OnClick += HandleTap;
		tapToStart.enabled = true;

		if (titleMusic != null)
		{
			GFAudioManager.instance.PlayClip(titleMusic, "titleMusic", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		}
	}

	private void OnDestroy()
	{
		if (levelMap != null)
		{
			levelMap.LevelSelected -= HandleLevelSelected;
			levelMap.Closed -= HandleMapClosed;
		}
		if (tapToStart != null)
		{
			tapToStart.OnClick -= HandleTap;
		}
	}

	private void HandleTap()
	{
		tapToStart.enabled = false;
		if (title != null)
		{
			title.SetActive(false);
		}
		levelMap.Show(true, LevelChapter.None);
	}

	private void HandleMapClosed()
	{
		if (title != null)
		{
			title.SetActive(true);
		}
		tapToStart.enabled = true;
	}

	private void HandleLevelSelected(Level level)
	{
		if (level == null)
		{
			return;
		}

		levelMap.LevelSelected -= HandleLevelSelected;
		levelMap.Closed -= HandleMapClosed;
		tapToStart.enabled = false;

		PlayerGameState.instance.SetActiveLevel(level);
		GFAudioManager.instance.FadeOut("titleMusic", 0.5f);

		LoadingScreenController.levelToLoad = level.sceneName;
		Application.LoadLevel("LoadingScreen");
	}

#endregion

}
