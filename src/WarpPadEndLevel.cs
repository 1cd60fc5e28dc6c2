/*
 * Drives the end-of-stage results panel for the active level. Awake picks the stage or gauntlet
 * labels, OnEnable computes the completion percentage, counts and intro animation, and Show
 * activates the panel and plays sounds based on that percentage. A button press disables input and
 * either opens a pooled level map or goes straight to the warp pad's next level. Selecting a level
 * starts the warp pad's stage exit and hides this panel, while closing the map returns it to the
 * pool and restores input.
 */
using UnityEngine;

public class WarpPadEndLevel : MonoBehaviour {
	public WarpPad warpPad;

	public Animator animator;

	public tk2dTextMesh stageNameText;
	public tk2dTextMesh stageNumberText;
	public tk2dTextMesh gauntletNameText;
	public tk2dTextMesh percentageText;
	public tk2dTextMesh fullPercentageText;
	public tk2dSprite starSprite;
	public tk2dSprite chestIconSprite;
	public tk2dTextMesh chestCountText;
	public tk2dSprite secretIconSprite;
	public tk2dTextMesh secretCountText;

	public tk2dUIItem mapButton;
	public tk2dUIItem continueButton;

	public AudioClip victorySound;
	public AudioClip incompleteSound;
	public AudioClip completeSound;

	private Level _level;
	private PlayerGameStateLevel _levelPlayerData;
	private LevelMap _map;

	private float percentageComplete;

	void Awake() {
		_level = PlayerGameState.instance.activeLevel;
		_levelPlayerData = PlayerGameState.instance.activeLevelPlayerData;

		// With no player data for the active level, none of the labels, counts or percentage are
		// set.
		if(_levelPlayerData != null) {
			if(PlayerGameState.instance.activeLevel.isGauntlet) {
				stageNameText.gameObject.SetActive(false);
				stageNumberText.gameObject.SetActive(false);

				gauntletNameText.gameObject.SetActive(true);
			}
			else {
				gauntletNameText.gameObject.SetActive(false);

				stageNameText.gameObject.SetActive(true);
				stageNumberText.gameObject.SetActive(true);
				stageNumberText.text = PlayerGameState.instance.activeLevel.levelName;
			}
		}
	}

	void OnEnable() {
		if(_levelPlayerData != null) {
			int chestsOpenedCount = _levelPlayerData.chestsOpened.Count;

			// Secrets combine glints, hidden rooms, solved puzzle doors and any of the level's
			// unique item GUIDs found among otherTriggers.
			int secretsFoundCount = _levelPlayerData.environmentGlintsComplete.Count + _levelPlayerData.hiddenRoomsEntered.Count + _levelPlayerData.puzzleDoorsSolved.Count;
			for(int i = 0, count = _level.uniqueItemGUIDs.Count; i < count; i++) {
				if(_levelPlayerData.otherTriggers.Contains(_level.uniqueItemGUIDs[i])) {
					secretsFoundCount++;
				}
			}

			int totalChestCount = _level.chestCount;
			int totalSecretsCount = _level.hiddenRoomCount + _level.otherSecretsCount;

			int levelComplete = _levelPlayerData.isComplete ? 1 : 0;

			int itemsFound = chestsOpenedCount + secretsFoundCount + levelComplete;
			// The extra 1 counts finishing the level itself: with 3 of 4 chests, 1 of 2 secrets
			// and the level complete, 5 / 7 gives 0.714 and the text shows 71%.
			int totalItemsCount = totalChestCount + totalSecretsCount + 1;

			percentageComplete = (float) itemsFound / totalItemsCount;

			if(percentageComplete >= 1) {
				percentageText.gameObject.SetActive(false);
				fullPercentageText.gameObject.SetActive(true);
				starSprite.gameObject.SetActive(true);
				animator.Play("Intro_100");
			}
			else {
				fullPercentageText.gameObject.SetActive(false);
				starSprite.gameObject.SetActive(false);
				percentageText.gameObject.SetActive(true);
				percentageText.text = Mathf.FloorToInt(percentageComplete * 100) + "%";
				animator.Play("Intro");
			}

			chestCountText.text = chestsOpenedCount + "/" + _level.chestCount;
			secretCountText.text = secretsFoundCount + "/" + totalSecretsCount;
		}

		continueButton.OnClickUIItem += HandleButtonClick;
		mapButton.OnClickUIItem += HandleButtonClick;
	}

	void OnDisable() {
		continueButton.OnClickUIItem -= HandleButtonClick;
		mapButton.OnClickUIItem -= HandleButtonClick;
	}

	public void Show(bool playSound) {
		if(gameObject.activeSelf == true) {
			return;
		}

		// When the panel's parents are active, this runs OnEnable at once, updating
		// percentageComplete before the sound choice below.
		gameObject.SetActive(true);

		if(playSound) {
			GFAudioManager.instance.PlayClip(victorySound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
			if(percentageComplete >= 1) {
				GFAudioManager.instance.PlayClip(completeSound, 1, false, 1.2833333f, 128, GFAudioManager.SFX_GROUP);
			}
			else {
				GFAudioManager.instance.PlayClip(incompleteSound, 1, false, 1.4333333f, 128, GFAudioManager.SFX_GROUP);
			}
		}
	}

	private void HandleButtonClick(tk2dUIItem uiItem) {
		// Both buttons and game input stay off until HandleMapClosed turns them back on; a level
		// selection leaves them off as the panel is deactivated.
		continueButton.enabled = false;
		mapButton.enabled = false;

		GameController.instance.DisableInput(this);

		if(uiItem == mapButton || warpPad.forceMap) {
			_map = ObjectPool.instance.GetObjectByComponent<LevelMap>("LevelMapNew", false);
			_map.transform.parent = GUICamera.instance.anchorMiddleCenter;
			_map.Closed += HandleMapClosed;
			_map.LevelSelected += HandleLevelSelected;

			// Opens at chapter A when no level is active or the warp pad asks for chapter select,
			// and otherwise at the level's own chapter.
			_map.Show(true, _level == null || warpPad.openToChapterSelect ? LevelChapter.A : _level.chapter);
		}
		else if(warpPad.nextLevel == null) {
			// With no next level, the continue button behaves like the map button.
			HandleButtonClick(mapButton);
		}
		else {
			HandleLevelSelected(warpPad.nextLevel);
		}
	}

	private void HandleMapClosed() {
		if(_map != null) {
			_map.Closed -= HandleMapClosed;
			_map.LevelSelected -= HandleLevelSelected;
			ObjectPool.PoolObject2(_map.gameObject, false);
			_map = null;
		}

		// Input is restored only while the panel is still shown; once a level selection has
		// deactivated it, closing the map leaves input as it is.
		if(gameObject.activeSelf == true) {
			GameController.instance.EnableInput(this);
			continueButton.enabled = true;
			mapButton.enabled = true;
		}
	}

	private void HandleLevelSelected(Level level) {
		if(_map != null) {
			_map.Hide(false);
		}

		if(level == null) {
			warpPad.StartCoroutine(warpPad.ExitStage(null));
		}
		else {
			PlayerGameState.instance.SetActiveLevel(level);
			warpPad.StartCoroutine(warpPad.ExitStage(level.sceneName));
		}

		gameObject.SetActive(false);
	}
}
