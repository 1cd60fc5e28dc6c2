/*
 * Shows the drag tutorial label and hand, turns on room swiping, and waits until the player starts
 * dragging before removing both.
 */
using UnityEngine;
using System.Collections;

public class TutorialNavigationEvent : RoomEvent
{
	public override IEnumerator Enter()
	{
        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_1", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Drag, new Vector3(40f, -40f, 0f), _gameController.curRoom.transform, TutorialHandDirection.Right, 1f, "Tutorial");
		GameCamera.instance.roomSwipeController.enabled = true;
		// Checked once per frame; the coroutine does not end until a drag begins.
		while (!GameCamera.instance.roomSwipeController.isDragging)
			yield return null;

		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_1", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}
}
