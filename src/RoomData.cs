/*
 * Serializable link record for one room: its neighbouring rooms and waypoints on four sides, a
 * lock flag per side, an id that defaults to -1, and a grid position.
 */
using UnityEngine;

[System.Serializable]
public class RoomData {

	public Room eastRoom;
	public Room westRoom;
	public RoomWaypoint waypointEast;
	public RoomWaypoint waypointWest;
	[HideInInspector]
	public bool eastLocked;
	[HideInInspector]
	public bool westLocked;

	[HideInInspector]
	public Room northRoom;
	[HideInInspector]
	public Room southRoom;
	public RoomWaypoint waypointNorth;
	public RoomWaypoint waypointSouth;
	[HideInInspector]
	public bool northLocked;
	[HideInInspector]
	public bool southLocked;

	[HideInInspector]
	public int guid = -1;

	[HideInInspector]
	public Vector2 gridPos;

}
