using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One screen of a level. It knows its neighbours through roomData, which ones are open, and the events
/// that play each time the party enters until they are complete.
/// </summary>
public class Room : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The neighbours, the waypoints at each exit and which exits are locked.
	/// </summary>
	public RoomData roomData = new RoomData();

	/// <summary>
	/// Events played in order on entering the room, skipping those already complete.
	/// </summary>
	public List<RoomEvent> onEnterRoomEvents = new List<RoomEvent>();

	/// <summary>
	/// Raised after entering, once every event of the room is complete.
	/// </summary>
	public event System.Action OnEventsComplete;

	private RoomMap _roomMap;
	private int _entryCount;
	private List<Sortable> _sortables = new List<Sortable>();

#endregion

#region Properties

	/// <summary>
	/// The map that holds this room.
	/// </summary>
	public RoomMap roomMap
	{
		get
		{
			if (_roomMap == null)
			{
				_roomMap = GetComponentInParent<RoomMap>();
			}
			return _roomMap;
		}
	}

	/// <summary>
	/// How many times the party has entered the room and finished its events; 0 on the first entry.
	/// </summary>
	public int entryCount { get { return _entryCount; } }

	public Room northRoom { get { return roomData.northRoom; } }
	public Room eastRoom { get { return roomData.eastRoom; } }
	public Room southRoom { get { return roomData.southRoom; } }
	public Room westRoom { get { return roomData.westRoom; } }

	/// <summary>
	/// True when there is a room to the north and that exit is not locked; likewise for the others.
	/// </summary>
	public bool isNorthRoomOpen { get { return roomData.northRoom != null && !roomData.northLocked; } }
	public bool isEastRoomOpen { get { return roomData.eastRoom != null && !roomData.eastLocked; } }
	public bool isSouthRoomOpen { get { return roomData.southRoom != null && !roomData.southLocked; } }
	public bool isWestRoomOpen { get { return roomData.westRoom != null && !roomData.westLocked; } }

#endregion

#region Custom Methods

	/// <summary>
	/// True when the neighbour in that direction exists and its exit is not locked.
	/// </summary>
	public bool IsRoomOpen(Direction direction)
	{
		switch (direction)
		{
		case Direction.North:
			return isNorthRoomOpen;
		case Direction.East:
			return isEastRoomOpen;
		case Direction.South:
			return isSouthRoomOpen;
		case Direction.West:
			return isWestRoomOpen;
		}
		return false;
	}

	/// <summary>
	/// Adds a sortable to the map's depth sorting while the party is in this room.
	/// </summary>
	public void AddSortable(Sortable sortable)
	{
		if (sortable == null)
		{
			return;
		}
		if (!_sortables.Contains(sortable))
		{
			_sortables.Add(sortable);
		}
		if (roomMap != null && !roomMap.sortManager.sortList.Contains(sortable))
		{
			roomMap.sortManager.sortList.Add(sortable);
		}
	}

	/// <summary>
	/// True when an event of the room has not completed yet.
	/// </summary>
	public bool HasUnfinishedEvents()
	{
		int len = onEnterRoomEvents.Count;
		for (int i = 0; i < len; ++i)
		{
			if (onEnterRoomEvents[i] != null && !onEnterRoomEvents[i].isComplete)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Readies the room before the party comes in: its sortables marked for the sort manager join the depth sorting.
	/// </summary>
	public void Prepare()
	{
		Sortable[] sortables = GetComponentsInChildren<Sortable>(true);
		for (int i = 0; i < sortables.Length; ++i)
		{
			if (sortables[i].includeInSortManager)
			{
				AddSortable(sortables[i]);
			}
		}
	}

	/// <summary>
	/// Plays each unfinished event in turn through GameController.PlayRoomEvent. If one does not complete
	/// (a battle escaped or lost) the rest wait for the next entry; otherwise OnEventsComplete is raised.
	/// </summary>
	public IEnumerator Enter()
	{
		List<RoomEvent> events = new List<RoomEvent>(onEnterRoomEvents);
		bool allComplete = true;
		int len = events.Count;
		for (int i = 0; i < len; ++i)
		{
			RoomEvent roomEvent = events[i];
			if (roomEvent == null || roomEvent.isComplete)
			{
				continue;
			}

			yield return GameController.instance.StartCoroutine(GameController.instance.PlayRoomEvent(roomEvent));

			if (roomEvent != null && !roomEvent.isComplete)
			{
				allComplete = false;
				break;
			}
		}

		_entryCount++;

		if (allComplete && OnEventsComplete != null)
		{
			OnEventsComplete();
		}
	}

	/// <summary>
	/// Called when the party has left: the room's sortables leave the depth sorting.
	/// </summary>
	public void Exit()
	{
		if (roomMap != null)
		{
			int len = _sortables.Count;
			for (int i = 0; i < len; ++i)
			{
				roomMap.sortManager.sortList.Remove(_sortables[i]);
			}
		}
		_sortables.Clear();
	}

#endregion

}
