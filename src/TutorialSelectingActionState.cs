/*
 * Enter hides the end-turn button, keeps only the tutorial character's cursor and disables the
 * action selector, then starts ShowConversation on the controller. When the conversation ends, the
 * cursor and selector come back, and a hint and a pointing hand mark the character. Selecting that
 * character locks the selector open and moves the hint and hand to the named action's button. Only
 * that action reaches the base handler. Exit undoes the locks and hints whichever step was
 * reached, and subclasses change only the two hint keys.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// First tutorial turn: after the next conversation, only the given character may act and only
/// through the named action. If an ability is given, it is used in place of the tapped action.
/// </summary>
public class TutorialSelectingActionState : SelectingActionState
{
	protected Character _character;
	protected string _actionName;
	protected Ability _ability;
	protected PlayerCharacter playerCharacter;

	/// <summary>
	/// Language keys of the hints: tap the character, then tap the action.
	/// </summary>
	protected string selectCharacterKey = "TUTORIAL_BATTLE_2";
	protected string selectActionKey = "TUTORIAL_BATTLE_3";

	public TutorialSelectingActionState(Character character, string actionName, Ability ability)
	{
		_character = character;
		_actionName = actionName;
		_ability = ability;
	}

	public override void Enter(BattleController controller, params object[] args)
	{
		base.Enter(controller, args);

		playerCharacter = _controller.GetPlayerCharacter(_character);

		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);

		// Only the character's cursor stays, hidden while the conversation plays.
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			// Walks backward so RemoveAt does not shift an unvisited cursor; a cursor counts as
			// the character's only when its direct parent is the character's transform.
			if (!cursors[i].transform.parent.Equals(playerCharacter.transform))
			{
				cursors[i].isEnabled = true;
				ObjectPool.PoolObject2(cursors[i].gameObject, false);
				cursors.RemoveAt(i);
			}
			else
			{
				cursors[i].gameObject.SetActive(false);
			}
		}
		PlayerActionSelector.isEnabled = false;

		_controller.StartCoroutine(ShowConversation());
	}

	protected IEnumerator ShowConversation()
	{
		// Waits for the whole conversation before anything becomes tappable again.
		yield return _controller.StartCoroutine(DialogueTree.Play(TutorialEncounterEvent.instance.NextConversation));

		for (int i = 0; i < cursors.Count; i++)
		{
			cursors[i].gameObject.SetActive(true);
		}

		PlayerActionSelector.isEnabled = true;

		GUILabelManager.instance.ShowLabel(Language.Get(selectCharacterKey, "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 30f, 0f), playerCharacter.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}

	protected override void OnCharacterSelected(PlayerCharacter character)
	{
		// Any other character closes the selector and skips the base handler, so nothing is
		// selected.
		if (character != playerCharacter)
		{
			PlayerActionSelector.ForceClose();
			return;
		}

		base.OnCharacterSelected(character);

		// The selector stays open until the named action is taken.
		PlayerActionSelector.canDeselect = false;

		GUILabelManager.instance.RemoveLabel(Language.Get(selectCharacterKey, "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		GUILabelManager.instance.ShowLabel(Language.Get(selectActionKey, "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");

		// With no button of that name, only the label shows and no hand points.
		ActionButton button = PlayerActionSelector.GetActionButtonByName(_actionName);
		if (button != null)
		{
			GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(65f, 0f, 0f), button.transform, TutorialHandDirection.Left, 1f, "Tutorial");
		}
	}

	protected override void OnActionSelectedHandler(PlayerCharacter playerCharacter, IAction action)
	{
		// Other actions are ignored and, with canDeselect false, the selector stays open.
		if (!action.actionName.Equals(_actionName))
		{
			return;
		}

		GUILabelManager.instance.RemoveLabel(Language.Get(selectActionKey, "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();

		PlayerActionSelector.canDeselect = true;

		// The tapped button only gates the step; a given ability is what gets played.
		base.OnActionSelectedHandler(playerCharacter, (_ability != null) ? _ability : action);
	}

	public override void Exit()
	{
		base.Exit();

		// Exit clears both labels and the hand even if they were never shown or were already
		// removed.
		PlayerActionSelector.canDeselect = true;
		GUILabelManager.instance.RemoveLabel(Language.Get(selectCharacterKey, "TUTORIALS"));
		GUILabelManager.instance.RemoveLabel(Language.Get(selectActionKey, "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}
}
