// The rooms of the levels, built in code with blank art: one method a room, and the helpers that place rooms on the
// map's grid, link neighbours through waypoints, and make warp pads and room events.
using System.Collections.Generic;
using UnityEngine;

public class Rooms
{
	/// <summary>The distance between neighbouring rooms' centres, across and up.</summary>
	public const float width = 700, height = 500;

	readonly RoomMap _map;

	/// <summary>A builder of rooms on the map.</summary>
	public Rooms(RoomMap map) { _map = map; }

	/// <summary>The map that holds the rooms.</summary>
	public RoomMap map { get { return _map; } }

	#region Levels

	/// <summary>
	/// Level 1: the start room (its warp pad), east of it a room whose event plays a sound; further rooms branch from
	/// these.
	/// </summary>
	public static void Level1(Rooms r)
	{
		Room start = r.StartRoom(0, 0);
		Room sound = r.SoundRoom(1, 0);
		r.Link(start, sound, Direction.East);
	}

	/// <summary>
	/// Level 2: a start room and the room east of it; the battles (BattleRooms): an encounter north of the start, an
	/// ambush west of the start (when the party comes back) and a shielded enemy north of the ambush.
	/// </summary>
	public static void Level2(Rooms r)
	{
		Room start = r.StartRoom(0, 0);
		r.Link(start, r.SoundRoom(1, 0), Direction.East);
		r.Link(start, r.EncounterRoom(0, 1), Direction.North);
		Room ambush = r.AmbushRoom(-1, 0);
		r.Link(start, ambush, Direction.West);
		r.Link(ambush, r.ShieldRoom(-1, 1), Direction.North);
	}

	#endregion

	#region Rooms

	/// <summary>The room the level starts in, with the warp pad the party arrives on and the start waypoint.</summary>
	public Room StartRoom(int x, int y)
	{
		Room room = Add("StartRoom", x, y);
		_map.startRoom = room;
		_map.startWaypoint = Waypoint(room, "StartWaypoint", new Vector3(0, -40, 0));
		WarpPad(room, "StartPad", new Vector3(-150, 0, 0), WarpPadType.Enter);
		return room;
	}

	/// <summary>A room whose event plays a sound on entering.</summary>
	public Room SoundRoom(int x, int y)
	{
		Room room = Add("SoundRoom", x, y);
		PlaySoundEvent sound = Event<PlaySoundEvent>(room, "SoundEvent");
		sound.sound = new AudioClip { name = "sfx_room_sound" };
		return room;
	}

	#endregion

	#region Helpers

	/// <summary>A new room on the map's grid (x across, y up).</summary>
	public Room Add(string name, int x, int y)
	{
		Room room = Build.Component<Room>(name, _map.transform, new Vector3(x * width, y * height, 0));
		_map.rooms.Add(room);
		return room;
	}

	/// <summary>
	/// Makes b the neighbour of a the given way (East or North; the other ways swap them), each with a waypoint on the
	/// shared side.
	/// </summary>
	public void Link(Room a, Room b, Direction way)
	{
		if (way == Direction.West || way == Direction.South)
		{
			Link(b, a, way == Direction.West ? Direction.East : Direction.North);
			return;
		}
		if (way == Direction.East)
		{
			a.roomData.eastRoom = b;
			b.roomData.westRoom = a;
			a.roomData.waypointEast = Waypoint(a, "WaypointEast", new Vector3(200, -40, 0));
			b.roomData.waypointWest = Waypoint(b, "WaypointWest", new Vector3(-200, -40, 0));
		}
		else
		{
			a.roomData.northRoom = b;
			b.roomData.southRoom = a;
			a.roomData.waypointNorth = Waypoint(a, "WaypointNorth", new Vector3(0, 120, 0));
			b.roomData.waypointSouth = Waypoint(b, "WaypointSouth", new Vector3(0, -120, 0));
		}
	}

	/// <summary>A waypoint in the room.</summary>
	public RoomWaypoint Waypoint(Room room, string name, Vector3 position)
	{
		return Build.Component<RoomWaypoint>(name, room.transform, position);
	}

	/// <summary>An event of the room, played on entering, in the order added.</summary>
	public T Event<T>(Room room, string name, Vector3 position = default(Vector3)) where T : RoomEvent
	{
		T roomEvent = Build.Component<T>(name, room.transform, position);
		roomEvent.guid = room.name + "/" + name;
		room.onEnterRoomEvents.Add(roomEvent);
		return roomEvent;
	}

	/// <summary>
	/// A warp pad in the room (the tap item of its own name), with its idle and beam animations and its end-of-level
	/// panel (buttons Continue and Map).
	/// </summary>
	public WarpPad WarpPad(Room room, string name, Vector3 position, WarpPadType type)
	{
		GameObject go = Build.Button(name, room.transform, position, 60, 40).gameObject;
		go.AddComponent<RoomObject>();
		WarpPad pad = go.AddComponent<WarpPad>();
		pad.type = type;
		pad.uiItem = go.GetComponent<tk2dUIItem>();
		pad.validWaypoints = new List<RoomWaypoint>();
		pad.warpPadSprite = Build.Sprite("PadSprite", go.transform, "warppad");
		pad.lightBeamSprite = Build.Sprite("LightBeam", go.transform, "warppad_beam");
		pad.idleAnimator = Build.Component<Animation>("Idle", go.transform);
		pad.beamInOutAnimator = Build.Component<Animation>("BeamInOut", go.transform);
		pad.beamInOutAnimator.AddClip(new AnimationClip { name = "Warppad_BeamInOut", length = 1 }, "Warppad_BeamInOut");
		pad.beamInOutAnimator.gameObject.SetActive(false);
		pad.warpSound = new AudioClip { name = "sfx_warp" };

		WarpPadEndLevel end = Build.Component<WarpPadEndLevel>("EndLevel", go.transform, new Vector3(0, 120, -20));
		end.warpPad = pad;
		end.animator = end.gameObject.AddComponent<Animator>();
		end.stageNameText = Build.Text("StageName", end.transform, "STAGE");
		end.stageNumberText = Build.Text("StageNumber", end.transform);
		end.gauntletNameText = Build.Text("GauntletName", end.transform, "GAUNTLET");
		end.percentageText = Build.Text("Percentage", end.transform);
		end.fullPercentageText = Build.Text("FullPercentage", end.transform, "100%");
		end.starSprite = Build.Sprite("Star", end.transform, "gui_star");
		end.chestIconSprite = Build.Sprite("ChestIcon", end.transform, "gui_chest");
		end.chestCountText = Build.Text("ChestCount", end.transform);
		end.secretIconSprite = Build.Sprite("SecretIcon", end.transform, "gui_secret");
		end.secretCountText = Build.Text("SecretCount", end.transform);
		end.continueButton = Build.Button("Continue", end.transform, new Vector3(60, -40, 0));
		end.mapButton = Build.Button("Map", end.transform, new Vector3(-60, -40, 0));
		end.victorySound = new AudioClip { name = "sfx_victory" };
		end.completeSound = new AudioClip { name = "sfx_level_complete" };
		end.incompleteSound = new AudioClip { name = "sfx_level_incomplete" };
		pad.endLevel = end;
		return pad;
	}

	#endregion
}
