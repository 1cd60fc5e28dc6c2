using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rooms of a level, the room and waypoint the party starts at, and the depth sorting shared by them.
/// </summary>
public class RoomMap : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The room the level starts in.
	/// </summary>
	public Room startRoom;

	/// <summary>
	/// The waypoint the party starts at; may be null (the room's centre is used).
	/// </summary>
	public RoomWaypoint startWaypoint;

	/// <summary>
	/// Every room of the level; filled from the children when left empty.
	/// </summary>
	public List<Room> rooms = new List<Room>();

	/// <summary>
	/// Depth-sorts the characters and objects of the rooms.
	/// </summary>
	public SortManager sortManager;

#endregion

#region Custom Methods

	private void Awake()
	{
		if (rooms.Count == 0)
		{
			rooms.AddRange(GetComponentsInChildren<Room>(true));
		}

		if (sortManager == null)
		{
			sortManager = GetComponent<SortManager>();
			if (sortManager == null)
			{
				sortManager = gameObject.AddComponent<SortManager>();
			}
		}

		if (startRoom == null && rooms.Count > 0)
		{
			startRoom = rooms[0];
		}
	}

#endregion

}
