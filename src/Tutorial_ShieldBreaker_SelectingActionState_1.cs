/*
 * Shield Breaker tutorial turn. On entry the action selector and end-turn button are disabled, and
 * every target cursor except Garnet's is pooled; hers is kept but hidden. A coroutine waits a
 * second, plays the given conversation, then shows her cursor, re-enables the selector and points
 * at Garnet. Picking her locks the choice in: deselection is turned off, the other players' UI
 * items are disabled, and every action button except Shield Breaker is disabled. Choosing the
 * action restores deselection and closes the selector before the base handler runs, and Exit
 * re-enables the other players' UI items.
 */
using System;
using System.Collections;

using UnityEngine;


public class Tutorial_ShieldBreaker_SelectingActionState_1 : SelectingActionState
{
	private Conversation _conversation;
	private PlayerCharacter _garnet;
	private TargetCursor _garnetCursor;
	
	public Tutorial_ShieldBreaker_SelectingActionState_1(Conversation conversation)
	{
		_conversation = conversation;
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		PlayerActionSelector.isEnabled = false;
		
		_garnet = _controller.GetPlayerCharacter(Character.Garnet);
		
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		
		// Remove all target cursors except Garnet's
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			if ( cursors[i].transform.parent.Equals(_garnet.transform) )
			{
				cursors[i].gameObject.SetActive(false);
				// Stored so PlaySequence can reactivate it after the conversation; it stays unset
				// if no cursor is parented to Garnet.
				_garnetCursor = cursors[i];
			}
			else
			{
				cursors[i].isEnabled = true;
				ObjectPool.PoolObject2(cursors[i].gameObject, false);
				cursors.RemoveAt(i);
			}
		}
		
		_controller.StartCoroutine(PlaySequence());
	}
	
	private IEnumerator PlaySequence()
	{
		yield return new WaitForSeconds(1f);
		yield return _controller.StartCoroutine(DialogueTree.Play(_conversation));
		
		// Turn on Garnet's cursor
		_garnetCursor.gameObject.SetActive(true);
		
		PlayerActionSelector.isEnabled = true;
		
		// Show instructions
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_2", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 30f, 0f), _garnet.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnCharacterSelected(PlayerCharacter character)
	{
		if ( character != _garnet )
		{
			// Tapping any other character closes the selector without passing the selection to the
			// base handler.
			PlayerActionSelector.ForceClose();
			return;
		}
		
		base.OnCharacterSelected(character);
		
		// Disable the ability to deselect
		PlayerActionSelector.canDeselect = false;
		
		// Disable the ability to select the other characters
		for ( int i = 0, count = _controller.players.Count; i < count; i++ )
		{
			// Compared by battleChar, the same test Exit uses to skip Garnet when it re-enables
			// the others.
			if ( _controller.players[i] == _garnet.battleChar )
			{
				continue;
			}
			_controller.players[i].uiItemEnabled = false;
		}
		
		// Disable all but the Shield Breaker
		PlayerActionSelector.EnableAllButtons(false, new System.Collections.Generic.List<string>{ "Shield Breaker" });
		
		// Point to the Shield Breaker
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_2", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_SHIELDBREAKER", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(65f, 0f, 0f), PlayerActionSelector.GetActionButtonByName("Shield Breaker").transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnActionSelectedHandler(PlayerCharacter playerCharacter, IAction action)
	{
		// Remove instructions
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_SHIELDBREAKER", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		// Deselection is restored here, before the base handler, because it was turned off when
		// Garnet was selected.
		PlayerActionSelector.canDeselect = true;
		
		// Close the player action selector
		PlayerActionSelector.ForceClose();
		
		base.OnActionSelectedHandler(playerCharacter, action);
	}
	
	public override void Exit ()
	{
		base.Exit ();
		
		// Reenable targeting of all characters
		for ( int i = 0, count = _controller.players.Count; i < count; i++ )
		{
			if ( _controller.players[i] == _garnet.battleChar )
			{
				continue;
			}
			_controller.players[i].uiItemEnabled = true;
		}
	}
}
