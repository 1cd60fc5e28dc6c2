/*
 * Guides the player to pick one named action for one character. Enter keeps only that character's
 * target cursor, hidden, and disables the action selector until the next tutorial conversation
 * ends; then the cursor and selector come back with a hint pointing at the character. Selecting
 * any other character force-closes the selector, while selecting the right one moves the hint to
 * the button named by _actionName. Only an action with that name goes on, and the stored Ability
 * is passed in its place. Deselecting restores the first hint, and Exit removes both hints
 * whichever stage was reached.
 */
using System;
using System.Collections;

using UnityEngine;


public class TutorialSelectingActionStateTwo : SelectingActionState
{
	protected Character _character;
	protected string _actionName;
	protected Ability _ability;
	/// <summary>
	/// Resolved from _character in Enter; the selection handlers compare against it.
	/// </summary>
	protected PlayerCharacter playerCharacter;
	
	public TutorialSelectingActionStateTwo(Character character, string actionName, Ability ability)
	{
		_character = character;
		_actionName = actionName;
		_ability = ability;
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		playerCharacter = _controller.GetPlayerCharacter(_character);
		
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		
		// Remove all target cursors except the character's
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			// Cursors are matched by their parent transform; walking the list backwards keeps
			// RemoveAt from skipping the next entry.
			if ( !cursors[i].transform.parent.Equals(playerCharacter.transform) )
			{
				cursors[i].isEnabled = true;
				ObjectPool.PoolObject2(cursors[i].gameObject, false);
				cursors.RemoveAt(i);
			}
			else
			{
				// Kept in the list but hidden, so ShowConversation can reactivate exactly the
				// cursors that remain.
				cursors[i].gameObject.SetActive(false);
			}
		}
		PlayerActionSelector.isEnabled = false;
		
		_controller.StartCoroutine(ShowConversation());
	}
	
	protected IEnumerator ShowConversation()
	{
		yield return _controller.StartCoroutine(DialogueTree.Play(TutorialEncounterEvent.instance.NextConversation));
		
		// Turn back on the character's cursor
		var len = cursors.Count;
		for (int i = 0; i < len; ++i )
		{
			cursors[i].gameObject.SetActive(true);
		}
		
		PlayerActionSelector.isEnabled = true;
		
		// Show instructions
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_6", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 20f, 0f), playerCharacter.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnCharacterSelected(PlayerCharacter character)
	{
		if ( character != playerCharacter )
		{
			PlayerActionSelector.ForceClose();
			return;
		}
		
		base.OnCharacterSelected(character);
		
		// Point to the action to select
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_6", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_3", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(65f, 0f, 0f), PlayerActionSelector.GetActionButtonByName(_actionName).transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnActionSelectedHandler(PlayerCharacter playerCharacter, IAction action)
	{
		// An action with a different name is ignored and the selector stays open.
		if ( !action.actionName.Equals(_actionName) )
		{
			return;
		}
		
		// Remove instructions
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_3", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		// The stored Ability is passed instead of the selected action, so the base handler acts on
		// _ability even though only the name was checked.
		base.OnActionSelectedHandler(playerCharacter, _ability);
	}
	
	protected override void OnDeselectHandler ()
	{
		base.OnDeselectHandler ();
		
		// Remove labels and hand, then show the selection instructions again
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_3", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_6", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 30f, 0f), playerCharacter.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	public override void Exit ()
	{
		base.Exit ();
		
		// Remove labels and hand just in case
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_6", "TUTORIALS"));
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_3", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}
}
