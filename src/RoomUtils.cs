using UnityEngine;

/// <summary>
/// Shows and hides rooms as the party moves between them.
/// </summary>
public static class RoomUtils
{

#region Custom Methods

	/// <summary>
	/// Makes the room and everything in it active.
	/// </summary>
	public static void ShowRoom(Room room)
	{
		if (room != null && !room.gameObject.activeSelf)
		{
			room.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Deactivates a room the party has left through the given direction, unless it is the current room again.
	/// </summary>
	public static void HideRoom(Room room, Direction direction)
	{
		if (room == null)
		{
			return;
		}
		if (GameController.instance != null && GameController.instance.curRoom == room)
		{
			return;
		}
		room.gameObject.SetActive(false);
	}

#endregion

}
