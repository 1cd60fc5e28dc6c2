/*
 * Drives the pause overlay. Show activates it or replays its intro, and its buttons exit to the
 * title screen through the loading scene, reload the current scene or resume. The two toggles mute
 * or unmute the music and sound effect groups. Button listeners are attached in OnEnable and
 * detached in OnDisable, and both are also called directly, so listenersAdded keeps a re-shown
 * screen from subscribing twice. Resume detaches input first, then a coroutine plays the outro and
 * deactivates the object a third of a second later; Show cancels that coroutine so a pending
 * resume cannot hide a screen shown again.
 */
using UnityEngine;
using System.Collections;

public class PauseScreen : MonoBehaviour {
	public tk2dUIItem exitButton;
	public tk2dUIToggleButton musicToggle;
	public tk2dUIToggleButton soundToggle;
	public tk2dUIItem retryButton;
	public tk2dUIItem resumeButton;

	public CharacterStatsPanels characterStatsPanels;
	public BadgeCollectionGUI badgeCollectionGUI;

	public Animator animator;
	
	/// <summary>
	/// Handle to the running resume sequence, kept so Show can stop it.
	/// </summary>
	private IEnumerator resumeEnumerator;

	/// <summary>
	/// Set once handlers are attached. Show calls OnEnable on an already active screen, and without
	/// this flag each such call would add every handler again.
	/// </summary>
	private bool listenersAdded = false;

	private void OnEnable () {
		if (!listenersAdded) {
			exitButton.OnClick += HandleExitClick;
			musicToggle.OnToggle += HandleMusicToggle;
			soundToggle.OnToggle += HandleSoundToggle;
			retryButton.OnClick += HandleRetry;
			resumeButton.OnClick += HandleResume;
			listenersAdded = true;
		}
	}

	private void Start () {
		// A toggle reads on when its audio group is not muted, matching the handlers, which mute
		// when the toggle is off.
		soundToggle.IsOn = !GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP);
		musicToggle.IsOn = !GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP);	
	}

	private void OnDisable () {
		exitButton.OnClick -= HandleExitClick;
		musicToggle.OnToggle -= HandleMusicToggle;
		soundToggle.OnToggle -= HandleSoundToggle;
		retryButton.OnClick -= HandleRetry;
		resumeButton.OnClick -= HandleResume;
		listenersAdded = false;
	}

	public void Show () {
		if (resumeEnumerator != null) {
			StopCoroutine(resumeEnumerator);
			resumeEnumerator = null;
		}

		//If it's already showing then replay the intro.
		if (gameObject.activeSelf) {
			animator.Play("Intro");
			OnEnable();
			return;
		}
		gameObject.SetActive(true);
	}

	public void Hide () {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Switches the button components themselves and leaves the event subscriptions untouched.
	/// </summary>
	public void EnableInput (bool enable) {
		exitButton.enabled = enable;
		musicToggle.enabled = enable;
		soundToggle.enabled = enable;
		retryButton.enabled = enable;
		resumeButton.enabled = enable;
	}

	private void HandleExitClick () {
		GFAudioManager.instance.StopAll();
		PauseManager.instance.Resume();

		// The loading scene is given its target through this static field, so it is set before the
		// load starts.
		LoadingScreenController.levelToLoad = "TitleScreen";
		Application.LoadLevelAsync("LoadingScreen");
	}

	private void HandleMusicToggle (tk2dUIToggleButton button) {
		GFAudioManager.instance.MuteGroup(GFAudioManager.MUSIC_GROUP, !button.IsOn);
	}

	private void HandleSoundToggle (tk2dUIToggleButton button) {
		GFAudioManager.instance.MuteGroup(GFAudioManager.SFX_GROUP, !button.IsOn);
	}

	private void HandleRetry () {
		GFAudioManager.instance.StopAll();
		PauseManager.instance.Resume();
		// Reloads whichever scene is currently loaded, by its index.
		Application.LoadLevel(Application.loadedLevel);
	}

	private void HandleResume () {
		//Disable inputs to all the buttons so they don't get pressed during the ending animation
		OnDisable();

		// The game resumes at once; only the visuals wait in the coroutine.
		PauseManager.instance.Resume();

		resumeEnumerator = PlayResumeSequence();
		StartCoroutine(resumeEnumerator);
	}

	private IEnumerator PlayResumeSequence () {
		//Play the Outro animation
		animator.Play("Outro");
		badgeCollectionGUI.speechBubble.animator.Play("Outro");

		// Waits one third of a second before restoring the currency counter and deactivating the
		// screen.
		yield return new WaitForSeconds(0.33333334f);
		GUICamera.instance.currencyCounter.Show(1f);
		gameObject.SetActive(false);
	}
}
