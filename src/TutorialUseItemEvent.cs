/*
 * Runs a battle encounter that, when played while the tutorial flag is unsaved and a star fruit is
 * held, scripts the opening battle state and afterwards walks the player through using a cookie
 * cat. Prepare decides runTutorial. Enter starts the battle with the first scripted state, and
 * HandleEnterState then feeds in the rest until the list is used up. After the battle, a chain of
 * UI handlers runs: character selected, items opened, action selected, effect started, effect
 * completed. Each handler unsubscribes itself and arms the next step, and the last one sets
 * tutorialDone, which ends Enter's wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialUseItemEvent : EncounterEvent {

	public Conversation conversation;

	/// <summary>
	/// Holds one dictionary per scripted turn; battleStateIndex points at the next one to apply.
	/// </summary>
	private List<Dictionary<BattleState, IBattleState>> battleStates;
	private int battleStateIndex;
	private bool runTutorial;
    private bool tutorialDone;

	void Awake () {
		battleStates = new List<Dictionary<BattleState, IBattleState>>();
		battleStates.Add(new Dictionary<BattleState, IBattleState>()
		{
			{BattleState.SelectingAction, new Tutorial_UseItem_SelectingActionState_1(this.conversation, "Star Fruit")},
		});
		battleStateIndex = 0;
	}

	public override void Prepare () {
		runTutorial = SaveUtility.GetInt("TutorialUseItemCompleted", 0) == 0 && PlayerGameState.instance.activeInventory.HasItem("Star Fruit");
		tutorialDone = false;
		// Reset here so that a repeated Prepare starts again from the first scripted state.
		battleStateIndex = 0;
		if(!runTutorial) {
			// removed star fruit from loot
			encounter.additionalLootDropsEnabled = false;
		}
		base.Prepare();
	}

	public override IEnumerator Enter () {
		GFAudioManager.instance.StopById("exploreMusic");
		int len = _gameController.party.Count;
        // Index 0, the leader, is skipped; every other party member stops following during the
        // battle and is re-enabled after it.
        for(int i = 1; i < len; i++) _gameController.party[i].follow.enabled = false;
		// enter battle
		if(runTutorial) {
			_gameController.battleController.Init(_gameController.party, this.encounter, _gameController, battleStates[battleStateIndex], false);
			// Entry 0 is used up by Init, so HandleEnterState continues from entry 1. With only
			// one entry, it restores the default states at the first waiting state.
			battleStateIndex++;
			_gameController.battleController.EnterState += HandleEnterState;
		} else {
			_gameController.battleController.Init(_gameController.party, this.encounter, _gameController, null, false);
		}
		yield return StartCoroutine(_gameController.battleController.BeginBattle());
		// Detached after the battle as well, in case no waiting state was reached that would have
		// used up the list.
		if(runTutorial) _gameController.battleController.EnterState -= HandleEnterState;
		GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
        for(int i = 1; i < len; i++) {
            _gameController.party[i].battleChar.movement.CancelRunTo();
            _gameController.party[i].follow.enabled = true;
        }

		// start tutorial, with the cookie cat to give (an escape drops none)
		if(runTutorial && PlayerGameState.instance.activeInventory.HasItem("Cookie Cat")) {
			// tap backpack under selected character
			GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BACKPACK_4", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), -1, false, "UI");
			GUILabelManager.instance.ShowGameHand(TutorialHandType.Tap, new Vector3(7, 57, 0), _gameController.leader.transform, TutorialHandDirection.Left, 1, "Tutorial");
			PlayerActionSelector.CharacterSelected += HandleCharacterSelected;
			PlayerActionSelector.ItemsOpened += HandleItemsOpened;
			// canDeselect stays false until HandleActionSelected, so the player cannot leave the
			// selection partway through the tutorial.
			PlayerActionSelector.isEnabled = true;
			PlayerActionSelector.canDeselect = false;
			while(!tutorialDone) yield return null;
		}
	}

	void HandleCharacterSelected (PlayerCharacter character) {
		PlayerActionSelector.CharacterSelected -= HandleCharacterSelected;
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BACKPACK_4", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}

	void HandleItemsOpened () {
		PlayerActionSelector.ItemsOpened -= HandleItemsOpened;
		// enable only cookie cat, lock player
		ActionButton cookieButton = PlayerActionSelector.GetActionButtonByName("Cookie Cat");
		// Every action button except cookieButton is disabled, and the items button is switched
		// off so the menu stays open.
		PlayerActionSelector.EnableAllButtons(false, new List<ActionButton>() { cookieButton });
		PlayerActionSelector.GetItemsButton().uiItem.enabled = false;
		
		// select cookie cat action
		PlayerActionSelector.ActionSelected += HandleActionSelected;
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BACKPACK_3", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), -1, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Tap, new Vector3(7, 57, 0), cookieButton.transform, TutorialHandDirection.Left, 1, "Tutorial");
	}

	void HandleActionSelected (PlayerCharacter character, IAction action) {
		PlayerActionSelector.ActionSelected -= HandleActionSelected;
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BACKPACK_3", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		PlayerActionSelector.canDeselect = true;
		PlayerActionSelector.ForceClose();
		// The chosen item is routed through the game controller outside battle, and its effect
		// events drive the last two steps of the tutorial.
		_gameController.HandleOutsideActionSelected(character, action, false);
		_gameController.ActionEffectStarted += HandleActionEffectStarted;
		_gameController.ActionEffectCompleted += HandleActionEffectCompleted;
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BACKPACK_5", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), -1, false, "UI");
	}
	
	void HandleActionEffectStarted () {
		_gameController.ActionEffectStarted -= HandleActionEffectStarted;
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BACKPACK_5", "TUTORIALS"));
	}

	void HandleActionEffectCompleted () {
		_gameController.ActionEffectCompleted -= HandleActionEffectCompleted;
		tutorialDone = true;
	}

	void HandleEnterState (BattleState type) {
		// Only turn boundaries advance the script; every other state entry is ignored.
		if(type != BattleState.WaitingForAction && type != BattleState.WaitingForEnemyTurn) return;
		// With two scripted entries, the first waiting state would apply index 1, and the next one
		// would restore the default states and detach this handler.
		if(battleStateIndex < battleStates.Count) {
			_gameController.battleController.SetBattleState(battleStates[battleStateIndex]);
			battleStateIndex++;
		} else {
			// default states for any additional turns
			_gameController.battleController.SetDefaultBattleStates();
			_gameController.battleController.EnterState -= HandleEnterState;
		}
	}

	public override void Finish () {
		// The saved flag happens only on victory, and only when the tutorial ran; base.Finish
		// completes the event only on victory, and sends an escape's enemies off.
		if(_gameController.battleController.battleResult == BattleResult.Victory) {
			// The saved flag is checked again so that it is written only once.
			if(runTutorial && SaveUtility.GetInt("TutorialUseItemCompleted", 0) == 0) SaveUtility.SetInt("TutorialUseItemCompleted", 1, true);
		}
		base.Finish();
	}
}
