/*
 * Runs a room event when the pool is clicked. It also shows the other party members' health panels
 * once the camera finishes panning into the pool's room, and hides them when that room is left.
 * Clicks are ignored while any interactive object is busy. The click item stays off until the
 * event finishes and comes back only if the event is still incomplete.
 */
using UnityEngine;
using System.Collections;

public class HealingPool : MonoBehaviour {
	public tk2dUIItem uiItem;
	public Animator animator;
	public RoomEvent roomEvent;
	public InputDisabler inputDisabler;
	public InteractiveRoomObject interactiveRoomObject;

	private RoomObject roomObject;

	void Awake() {
		if(uiItem == null) {
			uiItem = GetComponent<tk2dUIItem>();
		}

		if(inputDisabler == null) {
			inputDisabler = GetComponent<InputDisabler>();
		}

		roomObject = GetComponent<RoomObject>();
	}

	void OnEnable() {
		uiItem.OnClick += HandleOnClick;

		if(GameCamera.instance != null) {
			GameCamera.instance.roomSwipeController.OnRoomChange += HandleOnRoomChange;
		}

		// The room is made active while its room change is sent, too late for the handler above.
		if(GameController.instance != null && GameController.instance.curRoom == roomObject.room) {
			// The null waypoints are never read here: the room matches, so the branch that uses
			// exit is not taken.
			HandleOnRoomChange(roomObject.room, Direction.Null, null, null);
		}
	}

	void OnDisable() {
		uiItem.OnClick -= HandleOnClick;
		
		if(GameCamera.instance != null) {
			GameCamera.instance.roomSwipeController.OnRoomChange -= HandleOnRoomChange;
		}
	}

	private void HandleOnClick() {
		if(InteractiveRoomObject.isInteracting) {
			return;
		}
		
		if(roomEvent != null && roomEvent.isComplete == false) {
			InteractiveRoomObject.isInteracting = true;
			inputDisabler.enabled = false;
			StartCoroutine(PlayRoomEvent());
		}
	}

	private void HandleOnRoomChange(Room room, Direction direction, RoomWaypoint exit, RoomWaypoint enter) {
		if(room == roomObject.room) {
			GameCamera.instance.PanComplete += HandlePanComplete;
		}
		else if(exit.room == roomObject.room) {
			GameCamera.instance.PanComplete -= HandlePanComplete;

			// Starts at index 1, so party[0] is left out; the same range is used when the panels
			// are shown.
			for(int i = 1, count = GameController.instance.party.Count; i < count; i++) {
				GameController.instance.party[i].gemHealthTap.Hide();
			}
		}
	}

	private void HandlePanComplete() {
		// Unsubscribes at once, so the panels are shown only on the first pan that completes after
		// entering the room.
		GameCamera.instance.PanComplete -= HandlePanComplete;

		for(int i = 1, count = GameController.instance.party.Count; i < count; i++) {
			GameController.instance.party[i].gemHealthTap.Show();
		}
	}

	private IEnumerator PlayRoomEvent() {
		uiItem.enabled = false;

		yield return StartCoroutine(GameController.instance.PlayRoomEvent(roomEvent));

		if(roomEvent.isComplete == false) {
			uiItem.enabled = true;
		}

		InteractiveRoomObject.isInteracting = false;
	}
}
