/*
 * Room event that waits for the player to open a treasure chest, with an optional tutorial hand
 * pointing at it. Enter enables the chest's interactive object and waits first for the Tapped
 * callback, then for the Opened callback; each callback unsubscribes itself. Enter then disables
 * the object and freezes it by setting canChange to false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaitForTreasureChestEvent : RoomEvent {

    public TreasureChest treasureChest;
    public bool showHand = false;
    public Vector3 handOffset = Vector3.zero;
    public TutorialHandType handType = TutorialHandType.Point;
    public TutorialHandDirection handDirection = TutorialHandDirection.Right;

    private bool _isOpening = false;
    private bool _isOpened = false;

    public override void Init (GameController gameController, Room room) {
        base.Init (gameController, room);
        // Cleared on each Init so the event can run again.
        _isOpening = false;
        _isOpened = false;
    }

	public override IEnumerator Enter () {
        // A chest that is already open ends the event at once, with no handlers attached.
        if(treasureChest.isOpen) yield break;

        // show tap hand
        if(showHand) {
            GUILabelManager.instance.ShowGameHand(handType, handOffset, treasureChest.transform, handDirection, 1f, "Tutorial");
        }

        treasureChest.Tapped += HandleTapped;
        treasureChest.Opened += HandleOpened;
        // canChange is set first so that the itemEnabled setter actually toggles the uiItem.
        treasureChest.interactiveRoomObject.canChange = true;
        treasureChest.interactiveRoomObject.itemEnabled = true;

        // wait until chest is being opened
        while(!_isOpening) yield return null;
        
        // hide tap hand
        GUILabelManager.instance.RemoveGameHand();

        // wait for chest to be opened
        while(!_isOpened) yield return null;
        treasureChest.interactiveRoomObject.itemEnabled = false;
        treasureChest.interactiveRoomObject.canChange = false;
	}

    void HandleTapped (bool isOpening) {
        treasureChest.Tapped -= HandleTapped;
        _isOpening = true;
    }

    void HandleOpened () {
        treasureChest.Opened -= HandleOpened;
        _isOpened = true;
    }
}
