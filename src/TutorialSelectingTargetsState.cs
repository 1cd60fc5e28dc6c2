/*
 * Target-selection step that lets the player target only one given character. Enter pools every
 * target cursor not parented to that character and shows a hint pointing at it. Deselecting does
 * nothing, and taps on other characters are ignored.
 */
using System;

using UnityEngine;


public class TutorialSelectingTargetsState : SelectingTargetsState
{
	protected Character _character;
	protected PlayerCharacter playerCharacter;
	
	public TutorialSelectingTargetsState(Character character)
	{
		_character = character;
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		playerCharacter = _controller.GetPlayerCharacter(_character);
		
		// Remove all target cursors except the character's
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			if ( !cursors[i].transform.parent.Equals(playerCharacter.transform) )
			{
				cursors[i].isEnabled = true;
				ObjectPool.PoolObject2(cursors[i].gameObject, false);
				cursors.RemoveAt(i);
			}
		}
		
		// Show instruction on how to select a target
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_15", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(92f, 30f, 0f), playerCharacter.transform, TutorialHandDirection.Left, 1f, "Tutorial");
	}
	
	/// <summary>
	/// Empty override, so a chosen target cannot be deselected.
	/// </summary>
	protected override void OnDeselectTargetHandler()
	{
		// Disable the ability to deselect
	}
	
	protected override void OnTargetEnemyHandler (tk2dUIItem obj)
	{
		// The tap is matched by the Character of the nearest PlayerCharacter above the tapped
		// item; any other character returns here and the hint stays up.
		if ( obj.GetComponentInParent<PlayerCharacter>().character != _character )
		{
			return;
		}
		
		// Remove instructions
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_15", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		base.OnTargetEnemyHandler(obj);
	}
}
