/*
 * Turns a room object's tap target on and off as the player moves between rooms. When another room
 * becomes current, the target is disabled at once. When this object's own room becomes current,
 * the choice waits until that room's events complete, and the target is then enabled only if the
 * entry waypoint is allowed. uiItem is touched only while canChange is true, so callers can freeze
 * its state.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Add to any 2dToolkit UIItem and room for an interactable object like items or treasure chests.
/// </summary>
[RequireComponent(typeof(tk2dUIItem), typeof(BoxCollider2D))]
public class InteractiveRoomObject : MonoBehaviour {

	public static bool isEnabled = true;
	public static bool isInteracting = false;

	public tk2dUIItem uiItem;
	public Room room;
	public List<RoomWaypoint> validWaypoints = new List<RoomWaypoint>();
	public bool canChange = true;

	private RoomWaypoint waypointEntered;
	private bool _itemEnabled = false;

	void Awake () {
        room = GetComponentInParent<Room>();
	}

	void Start() {
		GameCamera.instance.roomSwipeController.OnRoomChange += HandleOnRoomChange;
		_itemEnabled = false;
		// When canChange is false, the tk2dUIItem keeps whatever state it already had; only the
		// _itemEnabled flag is cleared.
		if(canChange) uiItem.enabled = false;

		// if this room is the active room, fake room change event
		if(GameController.instance.curRoom == room) HandleOnRoomChange(room, Direction.Null, null, GameController.instance.curRoomWaypoint);
	}

	void OnDestroy() {
		// The camera may already be gone during teardown.
		if(GameCamera.instance != null) GameCamera.instance.roomSwipeController.OnRoomChange -= HandleOnRoomChange;
	}

	void Reset () {
		uiItem = GetComponent<tk2dUIItem>();
	}

    public bool itemEnabled {
        set {
            // Writing the value it already holds does nothing, so uiItem is not touched again.
            if(value == _itemEnabled) return;
            _itemEnabled = value;
            if(canChange) uiItem.enabled = _itemEnabled;
        }
        get { return _itemEnabled; }
    }

	private void HandleOnEventsComplete() {
		room.OnEventsComplete -= HandleOnEventsComplete;
		// An empty list allows any entrance. For example, with the list {A}, entering through
		// waypoint B leaves the item disabled.
		if(validWaypoints.Count == 0 || validWaypoints.Contains(waypointEntered)) {
			_itemEnabled = true;
		} else {
			_itemEnabled = false;
		}
		if(canChange) uiItem.enabled = _itemEnabled;
		waypointEntered = null;
	}

	private void HandleOnRoomChange(Room room, Direction direction, RoomWaypoint exit, RoomWaypoint enter) {
		if(room == this.room) {
			// This handler is removed again inside HandleOnEventsComplete, so the entry waypoint
			// is judged only once this room's events have finished.
			room.OnEventsComplete += HandleOnEventsComplete;
			waypointEntered = enter;
		} else {
			_itemEnabled = false;
			if(canChange) uiItem.enabled = _itemEnabled;
		}
	}
}
