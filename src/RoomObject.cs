using UnityEngine;

/// <summary>
/// Marks an object that lives in a room (a warp pad, a door, a pool) and finds that room for it.
/// </summary>
public class RoomObject : MonoBehaviour
{

#region Fields

	private Room _room;

#endregion

#region Custom Methods

	private void Awake()
	{
		// Found while the scene loads, when every room is still active.
		_room = GetComponentInParent<Room>();
	}

#endregion

#region Properties

	/// <summary>
	/// The room among this object's parents.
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

#endregion

}
