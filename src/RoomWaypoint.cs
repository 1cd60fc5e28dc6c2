using UnityEngine;

/// <summary>
/// A point in a room where the party stands after entering. The to* flags say which exits can be swiped
/// to from here; side is the edge of the room the waypoint is on.
/// </summary>
public class RoomWaypoint : MonoBehaviour
{

#region Fields

	public bool toNorth = true;
	public bool toEast = true;
	public bool toSouth = true;
	public bool toWest = true;

	[SerializeField]
	private Direction _side = Direction.Null;

	private Room _room;

#endregion

#region Properties

	/// <summary>
	/// The room this waypoint belongs to.
	/// </summary>
	public Room room
	{
		get
		{
			if (_room == null)
			{
				_room = GetComponentInParent<Room>();
			}
			return _room;
		}
	}

	/// <summary>
	/// The edge of the room the waypoint is on: as set in the scene, else the exit it serves in the room's
	/// data, else the side it lies nearer to.
	/// </summary>
	public Direction side
	{
		get
		{
			if (_side != Direction.Null || room == null)
			{
				return _side;
			}
			RoomData data = room.roomData;
			if (data.waypointEast == this) return Direction.East;
			if (data.waypointWest == this) return Direction.West;
			if (data.waypointNorth == this) return Direction.North;
			if (data.waypointSouth == this) return Direction.South;
			Vector3 local = transform.position - room.transform.position;
			if (Mathf.Abs(local.x) >= Mathf.Abs(local.y))
			{
				return local.x >= 0f ? Direction.East : Direction.West;
			}
			return local.y >= 0f ? Direction.North : Direction.South;
		}
	}

#endregion

}
