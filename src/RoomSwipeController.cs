/*
 * Lets the player drag the camera with the mouse to move between adjacent rooms. Update runs a
 * small state machine: a press records the start, movement past dragThreshold locks the drag to
 * one axis, and further movement shifts gameCamera.position, damped toward closed exits, or
 * auto-swipes once far enough. On release, recent motion is summed to decide on a swipe, and the
 * camera tweens back if no pan began. HandleSwipe updates _curRoom and _curRoomWaypoint, pans the
 * camera and raises OnRoomChange; Init must supply a room before the first press.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class RoomSwipeController : MonoBehaviour {

	public GameCamera gameCamera;

	public float dragThreshold = 8;
	public float swipeDistance = 8;
	public float screenPanTime = .35f;
	public float autoSwipeDistH = 100;
	public float autoSwipeDistV = 75;
	public float stopDistance = 50;
	public float offsetReduction = .25f;
	public float secretRoomSwipePercentage = .9f;
	
	private Room _curRoom;
	private RoomWaypoint _curRoomWaypoint;
		
	private Vector3 curMousePosition;
	private Vector3 prevMousePosition;
	private Vector3 dragDiff;
	
	private Vector3 startPosition;
	private Vector3 cameraOriginalPosition;
	private bool isDown;
	private bool _isDragging;
	private bool dragHorizontal;
	private bool waitForTween;
	private Direction curSwipeDirection;
	private float scaleValue;
	
	private List<Vector3> points = new List<Vector3>();
	private List<float> timestamps = new List<float>();

	void Awake() {
		if (gameCamera == null) {
			gameCamera = GetComponent<GameCamera>();
		}
	}

	// Use this for initialization
	void Start () {
		// adjust to screen
		scaleValue = camera.pixelWidth / tk2dCamera.Instance.ScreenExtents.width;
		// Thresholds are in tk2d screen units, and scaleValue converts them to pixels: a
		// 1280-pixel camera over a 640-wide extent gives 2, so dragThreshold becomes 16.
		dragThreshold *= scaleValue;
		swipeDistance *= scaleValue;
		
		autoSwipeDistH *= scaleValue;
		autoSwipeDistV *= scaleValue;
	}
	
	void OnDisable () {
		isDown = false;
		_isDragging = false;
	}
	
	public event System.Action<Room, Direction, RoomWaypoint, RoomWaypoint> OnRoomChange;
	
	// Update is called once per frame
	void Update () {
		if (PauseManager.instance.isPaused)
			return;
		
		// Positions are refreshed before the pan and tween early return, so the first delta after
		// input resumes is not stale.
		prevMousePosition = curMousePosition;
		curMousePosition = Input.mousePosition;
		
		if (gameCamera.isPanning || waitForTween)
			return;
		
		if (Input.GetMouseButtonDown(0)) {
			startPosition = curMousePosition;
			// The camera returns to this room position if the release does not change rooms.
			cameraOriginalPosition = _curRoom.transform.position;
			dragDiff = Vector2.zero;
			isDown = true;
			points.Clear();
			timestamps.Clear();
		} else if (Input.GetMouseButton(0)) {
			if (_isDragging) {
				dragDiff = curMousePosition - prevMousePosition;
				dragDiff.z = 0;
				
				if (dragHorizontal) // lock direction
					dragDiff.y = 0;
				else
					dragDiff.x = 0;
				
				// track drag points for inertia and tweening
				points.Add(dragDiff);
				timestamps.Add(Time.time);
				
				// Start minus current, so dragging the mouse left gives positive x, which counts
				// as a West swipe.
				Vector3 dragDistance = startPosition - curMousePosition;
				
				Vector3 pos = gameCamera.position;
				
				bool autoSwipe = false;
				if (dragHorizontal) {
					curSwipeDirection = dragDistance.x > 0 ? Direction.West : Direction.East;
					autoSwipe = dragDistance.x > autoSwipeDistH || dragDistance.x < -autoSwipeDistH;
					float offsetMult = 1.0f;
					// Dragging toward a closed exit, or one the current waypoint does not link to,
					// moves the camera at offsetReduction (a quarter at the default) and blocks
					// auto-swipe.
					if ((dragDistance.x > 0 && (!_curRoom.isEastRoomOpen || !_curRoomWaypoint.toEast)) || 
						(dragDistance.x < 0 && (!_curRoom.isWestRoomOpen || !_curRoomWaypoint.toWest))) {
						offsetMult = offsetReduction;
						autoSwipe = false;
					}
					
					// Dividing by scaleValue turns pixels back into camera units, and the minus
					// sign moves the view with the pointer: with scaleValue 2, an 8-pixel move
					// shifts 4 units, or 1 unit when damped.
					pos.x += -dragDiff.x/scaleValue * offsetMult;
				} else {
					curSwipeDirection = dragDistance.y > 0 ? Direction.South : Direction.North;
					autoSwipe = dragDistance.y > autoSwipeDistV || dragDistance.y < -autoSwipeDistV;
					float offsetMult = 1.0f;
					if ((dragDistance.y > 0 && (!_curRoom.isNorthRoomOpen || !_curRoomWaypoint.toNorth)) || 
						(dragDistance.y < 0 && (!_curRoom.isSouthRoomOpen || !_curRoomWaypoint.toSouth))) {
						offsetMult = offsetReduction;
						autoSwipe = false;
					}
					
					pos.y += -dragDiff.y/scaleValue * offsetMult;
				}
				
				// auto trigger swipe if distance is larger than autoSwipeDist
				if (autoSwipe && _curRoom.IsRoomOpen(GetDirectionBySwipe(curSwipeDirection))) {
					// Clearing both flags makes the rest of this held press do nothing until a new
					// press starts.
					_isDragging = false;
					isDown = false;
					HandleSwipe(curSwipeDirection);
				} else {
					gameCamera.position = pos;
				}
			} else if (isDown) {
				
				// Before a drag is recognised, total movement since the press is summed to test
				// against dragThreshold.
				dragDiff += curMousePosition - prevMousePosition;
				
				float x = Mathf.Abs(dragDiff.x);
				float y = Mathf.Abs(dragDiff.y);
				
				// check for dragging
				if (x > dragThreshold || y > dragThreshold) {
					_isDragging = true;
					dragHorizontal = x > y;
					
					if (dragHorizontal) {
						// Shifting the start by the threshold makes dragDistance count only
						// movement past it, so a 10-pixel rightward move with threshold 8 leaves
						// dragDistance.x at -2.
						startPosition += new Vector3(dragDiff.x > 0 ? dragThreshold : -dragThreshold, 0);
					} else {
						startPosition += new Vector3(0, dragDiff.y > 0 ? dragThreshold : -dragThreshold);
					}
				}
			}
		} else if (Input.GetMouseButtonUp(0)) {
			if (_isDragging) {
				
				// track drag points for inertia and tweening
				dragDiff = curMousePosition - prevMousePosition;
				dragDiff.z = 0;
				
				if (dragHorizontal) // lock direction
					dragDiff.y = 0;
				else
					dragDiff.x = 0;
				
				points.Add(dragDiff);
				timestamps.Add(Time.time);
				
				// check to perform swipe action
				float timeCheck = Time.time - 0.02f*10;
				Vector3 swipeDiff = new Vector3();
				
				for (int i = points.Count-1; i >= 0; i--) {
					if (timestamps[i] < timeCheck)
						break;
					swipeDiff += points[i];
				}
				
				if (swipeDiff.magnitude > swipeDistance) {
					HandleSwipe(curSwipeDirection, true);
				}
				
				// reset back to original position
				if (!gameCamera.isPanning) {
					HOTween.To(gameCamera, 0.25f, new TweenParms().Prop("position", cameraOriginalPosition).Ease(EaseType.EaseOutSine).OnComplete(OnCameraTweenComplete));
					waitForTween = true;
				}
				
				_isDragging = false;
			}
			// Cleared on every release, including a tap that never became a drag.
			isDown = false;
		}
	}
	
	public void Init (Room curRoom, RoomWaypoint curRoomWaypoint) {
		_curRoom = curRoom;
		_curRoomWaypoint = curRoomWaypoint;
	}
	
	void OnCameraTweenComplete() {
		waitForTween = false;
	}
	
	/// <summary>
	/// The swipe direction is opposite to the room entered, so East leads to the west room.
	/// directionFrom and fromWaypoint describe the exit side of the old room, and toWaypoint the
	/// matching side of the new one.
	/// </summary>
	void HandleSwipe(Direction direction, bool ignoreSecret = false) {
		Room room = null;
		Direction directionFrom = Direction.Null;
		RoomWaypoint fromWaypoint = null;
		RoomWaypoint toWaypoint = null;
		
		switch (direction) {
		case Direction.East:
			if (_curRoom.isWestRoomOpen && _curRoomWaypoint.toWest) {
				room = _curRoom.westRoom;
				directionFrom = Direction.West;
				fromWaypoint = _curRoom.roomData.waypointWest;
				toWaypoint = room.roomData.waypointEast;
			}
			break;
		case Direction.West:
			if (_curRoom.isEastRoomOpen && _curRoomWaypoint.toEast) {
				room = _curRoom.eastRoom;
				directionFrom = Direction.East;
				fromWaypoint = _curRoom.roomData.waypointEast;
				toWaypoint = room.roomData.waypointWest;
			}
			break;
		case Direction.North:
			if (_curRoom.isSouthRoomOpen && _curRoomWaypoint.toSouth) {
				room = _curRoom.southRoom;
				directionFrom = Direction.South;
				fromWaypoint = _curRoom.roomData.waypointSouth;
				toWaypoint = room.roomData.waypointNorth;
			}
			break;
		case Direction.South:
			if (_curRoom.isNorthRoomOpen && _curRoomWaypoint.toNorth) {
				room = _curRoom.northRoom;
				directionFrom = Direction.North;
				fromWaypoint = _curRoom.roomData.waypointNorth;
				toWaypoint = room.roomData.waypointSouth;
			}
			break;
		}
		
		// room stays null when the exit is closed or the waypoint lacks that link, and nothing
		// changes.
		if (room != null) {
			_curRoom = room;
			_curRoomWaypoint = toWaypoint;
			gameCamera.PanTo(room.transform.position, screenPanTime, EaseType.EaseOutSine);
			
			// send out update
			if (OnRoomChange != null) {
				OnRoomChange(room, directionFrom, fromWaypoint, toWaypoint);
			}
		}
	}
	
	Direction GetDirectionBySwipe(Direction direction) {
		switch (direction) {
		case Direction.North:
			return Direction.South;
		case Direction.East:
			return Direction.West;
		case Direction.South:
			return Direction.North;
		case Direction.West:
		// West and any other value, including Direction.Null, map to East.
		default:
			return Direction.East;
		}
	}
	
	public bool isDragging {
		get {
			return _isDragging;
		}
	}
}
