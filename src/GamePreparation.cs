/*
 * Boots the game once at startup and persists across scenes. Awake sets the frame rate, sleep,
 * sprite scale and input options, and initializes tweening and audio. Start loads the save,
 * preloads scene 1 in the background and plays the intro movies. It then rebuilds inventory,
 * statistics and player state from saved data, and only after that lets the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePreparation : MonoBehaviour {
	public static int scale = 1;

	public ItemDatabase itemDatabase;
	public LevelDatabase levelDatabase;

	public bool calculateScaleInEditor;

	void Awake() {
		Application.targetFrameRate = 60;
		
		// sleep timeout makes the screen go to sleep, this disables the sleep timeout and blocks the phone going to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		scale = GetScale(calculateScaleInEditor);
		// Selects the tk2d platform by scale, giving strings such as "1x", "2x" or "4x".
		tk2dSystem.CurrentPlatform = scale + "x";
		Input.multiTouchEnabled = false;

		Holoville.HOTween.HOTween.Init();

		GFAudioManager.instance.Init();

		DontDestroyOnLoad(gameObject);
		Debug.Log(" GameSaveData.saveVersion " + SaveUtility.GameSaveData.saveVersion);
	}

	IEnumerator Start() {
		yield return SaveUtility.instance.StartCoroutine(SaveUtility.instance.LoadGame());

		AsyncOperation loader = Application.LoadLevelAdditiveAsync(1);
		// With activation disabled, Unity stops reporting progress at 0.9, so the loop below waits
		// until loading is done while the scene stays hidden until the last line of Start.
		loader.allowSceneActivation = false;

		while(loader.progress < 0.9f) {
			yield return null;
		}

		Handheld.PlayFullScreenMovie("Videos/LORVORIX Games Loader - 1080 24fps_new.m4v", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
		yield return new WaitForSeconds(0.3f);
		Handheld.PlayFullScreenMovie("Videos/Loader_Mirenix.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
		yield return new WaitForSeconds(0.3f);
		Handheld.PlayFullScreenMovie("Videos/SU_ATL_Intro_Animatic.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);

		int len = itemDatabase.items.Count;
		for(int i = 0; i < len; i++) {
			Item item = itemDatabase.items[i];
			
			// Items without a saved key are skipped, leaving their inventory counts untouched.
			if(SaveUtility.HasKey("item_" + item.uid)) {
				int count = SaveUtility.GetInt("item_" + item.uid);
				PlayerInventory.instance.AddItem(item, count, false);
			}
		}
		
		PlayerInventory.instance.SetMaxCurrency(SaveUtility.GetInt("maxCurrency", PlayerInventory.DEFAULT_MAX_CURRENCY), false);
		PlayerInventory.instance.SetCurrency(SaveUtility.GetInt("currency", 0), false);
		PlayerGameState.instance.SetActiveInventory(PlayerInventory.instance);

		// Runs after LoadGame so the statistic is read from the loaded save.
		GameStatistics.Load();

		PlayerGameStateData data = SaveUtility.LoadPlayerGameStateData();
		PlayerGameState.instance.SetData(data, false);

		SetupUpsight();

		SocialWatcher.instance.Init();

		loader.allowSceneActivation = true;
	}

	void SetupUpsight() {
		string APP_ID = "YOUR_UPSIGHT_APP_ID";
		string APP_KEY = "YOUR_UPSIGHT_API_KEY";
		Upsight.init(APP_ID, APP_KEY, null);
		Upsight.requestAppOpen();
	}

	public static int GetScale(bool calculateScaleInEditor = false) {
		int screenSize = 0;
		int screenSizeX1 = 0;
		int screenSizeX2 = 0;

		screenSizeX1 = 593920;
		screenSizeX2 = 1920 * 1080;
		screenSize = Screen.width * Screen.height;

		// Compares pixel area: a 1280x720 screen has 921,600 pixels, which is not under 593,920
		// but is under 2,073,600 (1920x1080), so it returns 2.
		if(screenSize < screenSizeX1) {
			return 1;
		}
		else if(screenSize < screenSizeX2) {
			return 2;
		}
		return 4;
	}
}
