using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Uses a colored gem on a puzzle door in the current room. If no matching arm takes it, the item
/// is put back into the inventory and the leader shrugs.
/// </summary>
public class PuzzleGemEffect : ItemActionEffect
{
	private static Dictionary<string, PuzzleDoor1ArmType> _gemTypes = new Dictionary<string, PuzzleDoor1ArmType>()
	{
		{ "Blue Gem", PuzzleDoor1ArmType.Blue },
		{ "Green Gem", PuzzleDoor1ArmType.Green },
		{ "Indigo Gem", PuzzleDoor1ArmType.Indigo },
		{ "Orange Gem", PuzzleDoor1ArmType.Orange },
		{ "Red Gem", PuzzleDoor1ArmType.Red }
	};

	public override IEnumerator Play()
	{
		// Try to find a puzzle door in the current room.
		PuzzleDoor1 puzzleDoor = GameController.instance.curRoom.GetComponentInChildren<PuzzleDoor1>();
		if(puzzleDoor != null)
		{
			// Find the next available arm of the appropriate color.
			PuzzleDoor1Arm arm = (puzzleDoor.lastArmTapped != null && puzzleDoor.lastArmTapped.isActivated == false) ? puzzleDoor.lastArmTapped : puzzleDoor.GetAvailableArmByType(_gemTypes[_item.itemName]);
			if(arm != null && arm.type.Equals(_gemTypes[_item.itemName]))
			{
				// The arm is activated and the door is saved as solved before any animation plays.
				arm.Activate();
				if(puzzleDoor.IsComplete())
				{
					PlayerGameState.instance.SolvePuzzleDoor(puzzleDoor.guid, true);
				}

				// If we can, play the item action effect.
				yield return StartCoroutine(base.Play());

				// Move item to the door arm.
				Vector3 dest = arm.gemSprite.transform.TransformPoint(arm.gemSprite.GetBounds().center);
				Tweener tween = HOTween.To(itemSprite.transform, 0.25f, new TweenParms().Prop("position", dest).Ease(EaseType.EaseInCubic));
				yield return StartCoroutine(tween.WaitForCompletion());
				itemSprite.gameObject.SetActive(false);

				// Light up the door arm.
				arm.PlayActivate();
				yield return StartCoroutine(CloseBackpack());

				// If the door is complete, play the thing.
				if(puzzleDoor.IsComplete())
				{
					yield return StartCoroutine(puzzleDoor.PlayOpenSequence());
				}
				yield break;
			}
		}

		// If we didn't return, the item was dropped.
		PlayerGameState.instance.activeInventory.AddItem(_item, true);
		(GameController.instance.leader.battleChar as StevenBC).PlayShrug();
	}
}
