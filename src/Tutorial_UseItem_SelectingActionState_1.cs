using System;
using System.Collections;

using UnityEngine;


/// <summary>
/// Tutorial state that leads Steven through opening Items and using one item. Each hint step is
/// driven by a handler that unsubscribes itself after one call.
/// </summary>
public class Tutorial_UseItem_SelectingActionState_1 : SelectingActionState
{
	private Conversation _conversation;
	private string _itemName;
	private PlayerCharacter _steven;
	private TargetCursor _stevenCursor;
	private ActionButton _itemsButton;
	
	public Tutorial_UseItem_SelectingActionState_1(Conversation conversation, string itemName)
	{
		_conversation = conversation;
		_itemName = itemName;
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		PlayerActionSelector.isEnabled = false;
		
		_steven = _controller.GetPlayerCharacter(Character.Steven);
		
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		
		// Remove all target cursors except Steven's
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			// Steven's cursor is hidden and remembered so PlaySequence can show it after the
			// conversation.
			if ( cursors[i].transform.parent.Equals(_steven.transform) )
			{
				cursors[i].gameObject.SetActive(false);
				_stevenCursor = cursors[i];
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
		
		// Turn on Steven's cursor
		_stevenCursor.gameObject.SetActive(true);
		
		// Listen for when Items are opened allowing us to limit the number of options
		PlayerActionSelector.ItemsOpened += HandleItemsOpened;
		
		// ItemsOpened is hooked up before the selector is enabled, so the first opening of Items
		// is always caught.
		PlayerActionSelector.isEnabled = true;
		
		// Show instructions
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_12", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 30f, 0f), _steven.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnCharacterSelected(PlayerCharacter character)
	{
		if ( character != _steven )
		{
			PlayerActionSelector.ForceClose();
			return;
		}
		
		base.OnCharacterSelected(character);
		
		// Disable the ability to deselect
		PlayerActionSelector.canDeselect = false;
		
		// Reference Items button
		_itemsButton = PlayerActionSelector.GetItemsButton();
		// Removed again in HandleOnDown, so only the first press clears the Items hint.
		_itemsButton.uiItem.OnDown += HandleOnDown;
		
		// Disable the ability to select the other characters
		for ( int i = 0, count = _controller.players.Count; i < count; i++ )
		{
			if ( _controller.players[i] == _steven.battleChar )
			{
				continue;
			}
			_controller.players[i].uiItemEnabled = false;
		}
		
		// Disable all but Items
		PlayerActionSelector.EnableAllButtons(false, new System.Collections.Generic.List<ActionButton>{ _itemsButton });
		
		// Point to the Items button
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_12", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BACKPACK_1", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(65f, 0f, 0f), _itemsButton.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	protected override void OnActionSelectedHandler(PlayerCharacter playerCharacter, IAction action)
	{
		// Remove instructions
		GUILabelManager.instance.RemoveLabel(Language.Get("TAP_TO_USE", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		PlayerActionSelector.canDeselect = true;
		
		// Close the player action selector
		PlayerActionSelector.ForceClose();
		
		base.OnActionSelectedHandler(playerCharacter, action);
	}
	
	private void HandleOnDown()
	{
		// Stop listening for OnDown
		_itemsButton.uiItem.OnDown -= HandleOnDown;
		// Disabled after the first press so Items cannot be pressed again.
		_itemsButton.uiItem.enabled = false;
		
		// Remove instructions on how to open items
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BACKPACK_1", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}
	
	private void HandleItemsOpened()
	{
		// Stop listening for ItemsOpened
		PlayerActionSelector.ItemsOpened -= HandleItemsOpened;
		
		// Listen for the ActionDescriptions being shown
		PlayerActionSelector.DescriptionDisplayed += HandleDescriptionDisplayed;
		
		// Disable all but the defined item
		PlayerActionSelector.EnableAllButtons(false, new System.Collections.Generic.List<string>{ _itemName });
		
		// Disable options
		PlayerActionSelector.EnableNavigation(false);
		
		// Point to the item to use
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BACKPACK_2", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(65f, 0f, 0f), PlayerActionSelector.GetActionButtonByName(_itemName).transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	private void HandleDescriptionDisplayed(PlayerCharacter character, IAction action)
	{
		// Stop listening for DescriptionDisplayed
		PlayerActionSelector.DescriptionDisplayed -= HandleDescriptionDisplayed;
		
		// Reselect instruction
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BACKPACK_2", "TUTORIALS"));
		GUILabelManager.instance.ShowLabel(Language.Get("TAP_TO_USE", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
	}
	
	public override void Exit ()
	{
		base.Exit ();
		
		// Reenable targeting of all characters
		for ( int i = 0, count = _controller.players.Count; i < count; i++ )
		{
			// Steven is skipped as in OnCharacterSelected, so only the characters disabled there
			// are turned back on.
			if ( _controller.players[i] == _steven.battleChar )
			{
				continue;
			}
			_controller.players[i].uiItemEnabled = true;
		}
	}
}
