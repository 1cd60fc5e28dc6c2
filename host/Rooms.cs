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
	/// Level 1. The start room's tutorial shows a new player how to swipe and waits for the first swipe. Along the bottom
	/// row, east from the start room: a room whose events play a sound and hand the party an item, the chest room (the
	/// chest holds a light key), the room of the light door, and the end room with the exit warp pad. North of the sound
	/// room the puzzle door's room, and beyond the door the healing pool; west of the puzzle door's room the gem door's
	/// room, and beyond that door an empty vault; a blue gem lies in the sound room, an orange one in the puzzle door's
	/// room. North of the chest room the shop; south of the start room the talk room, and south of it the badge room
	/// (ConversationRooms); west of the start room a room whose test event shows a level-up popup; south of the sound,
	/// chest and door rooms the battle tutorials: the first battle, the shield breaker's and the backpack's
	/// (TutorialRooms).
	/// </summary>
	public static void Level1(Rooms r)
	{
		Room start = r.StartRoom(0, 0);
		r.Event<TutorialNavigationEvent>(start, "NavigationTutorial").saveCompletion = true;
		Room sound = r.SoundRoom(1, 0);
		Room chest = r.ChestRoom(2, 0);
		Room door = r.DoorRoom(3, 0);
		Room end = r.EndRoom(4, 0, GameData.levels["Level2"], LevelChapter.BlueSeaSpire);
		r.Link(start, sound, Direction.East);
		r.Link(sound, chest, Direction.East);
		r.Link(chest, door, Direction.East);
		r.Link(door, end, Direction.East);
		Room puzzle = r.PuzzleRoom(1, 1);
		r.Link(sound, puzzle, Direction.North);
		r.Link(puzzle, r.PoolRoom(1, 2), Direction.North);
		Room gemDoor = r.GemDoorRoom(0, 1);
		r.Link(gemDoor, puzzle, Direction.East);
		r.Link(gemDoor, r.Add("VaultRoom", 0, 2), Direction.North);
		r.Gem(sound, "BlueGem", new Vector3(-120, 60, 0), PuzzleDoor1ArmType.Blue);
		r.Gem(puzzle, "OrangeGem", new Vector3(-200, -60, 0), PuzzleDoor1ArmType.Orange);
		r.Link(chest, r.ShopRoom(2, 1), Direction.North);
		r.Link(start, r.Conversations(0, -1), Direction.South);
		r.Link(start, r.TestRoom(-1, 0), Direction.West);
		r.Link(sound, r.TutorialRoom(1, -1), Direction.South);
		r.Link(chest, r.ShieldTutorialRoom(2, -1), Direction.South);
		r.Link(door, r.ItemTutorialRoom(3, -1), Direction.South);
	}

	/// <summary>
	/// Level 2: a start room, and east of it the end room whose warp pad leads back to the map; the battles
	/// (BattleRooms): an encounter north of the start, an ambush west of the start (when the party comes back) and a
	/// shielded enemy north of the ambush; the enemies' rooms (EnemyRooms) south of the start, one below the other; west
	/// of the ambush, in a row, the bosses' and prism creatures' rooms (BossRooms).
	/// </summary>
	public static void Level2(Rooms r)
	{
		Room start = r.StartRoom(0, 0);
		r.Link(start, r.EndRoom(1, 0, null, LevelChapter.None), Direction.East);
		r.Link(start, r.EncounterRoom(0, 1), Direction.North);
		Room west = r.AmbushRoom(-1, 0);
		r.Link(start, west, Direction.West);
		r.Link(west, r.ShieldRoom(-1, 1), Direction.North);
		Room sea = r.SeaRoom(0, -1);
		r.Link(start, sea, Direction.South);
		Room garden = r.GardenRoom(0, -2);
		r.Link(sea, garden, Direction.South);
		r.Link(garden, r.CaveRoom(0, -3), Direction.South);
		r.Link(west, west = r.BlueBossRoom(-2, 0), Direction.West);
		r.Link(west, west = r.OrangeBossRoom(-3, 0), Direction.West);
		r.Link(west, west = r.GreenTeaseRoom(-4, 0), Direction.West);
		r.Link(west, west = r.GreenBossRoom(-5, 0), Direction.West);
		r.Link(west, west = r.IndigoBossRoom(-6, 0), Direction.West);
		r.Link(west, west = r.RedBossRoom(-7, 0), Direction.West);
		r.Link(west, west = r.VioletCreatureRoom(-8, 0), Direction.West);
		r.Link(west, west = r.YellowCreatureRoom(-9, 0), Direction.West);
		r.Link(west, r.YellowCreatureRoom2(-10, 0), Direction.West);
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

	/// <summary>A room whose events play a sound and then run Steven to a star fruit he takes.</summary>
	public Room SoundRoom(int x, int y)
	{
		Room room = Add("SoundRoom", x, y);
		Event<PlaySoundEvent>(room, "SoundEvent").sound = new AudioClip { name = "sfx_room_sound" };
		CollectItemEvent collect = Event<CollectItemEvent>(room, "CollectEvent", new Vector3(80, -60, 0));
		collect.item = LevelItems.Get<Item>("Star Fruit");
		collect.collectSound = new AudioClip { name = "sfx_item_collect" };
		collect.putAwaySound = new AudioClip { name = "sfx_item_putaway" };
		return room;
	}

	/// <summary>
	/// The chest room: on entering, its event waits for the chest to be opened; the chest holds two heal potions and a
	/// light key. A bush stands low in the room.
	/// </summary>
	public Room ChestRoom(int x, int y)
	{
		Room room = Add("ChestRoom", x, y);
		TreasureChest chest = Chest(room, "Chest", new Vector3(100, 40, 0), GameData.items["Heal Potion"], 2, GameData.items["Light Key"], 1);
		Event<WaitForTreasureChestEvent>(room, "WaitForChest").treasureChest = chest;
		BushDarkener bush = Build.Component<BushDarkener>("Bush", room.transform, new Vector3(-200, -140, 0));
		bush.sprite = bush.gameObject.AddComponent<tk2dSprite>();
		return room;
	}

	/// <summary>The room whose test event shows the level-up popup of the next party member on entering.</summary>
	public Room TestRoom(int x, int y)
	{
		Room room = Add("TestRoom", x, y);
		Event<TestEvent>(room, "TestEvent");
		return room;
	}

	/// <summary>The room whose east exit a light door keeps locked until a light key opens it.</summary>
	public Room DoorRoom(int x, int y)
	{
		Room room = Add("DoorRoom", x, y);
		LightDoor door = Build.Button("LightDoor", room.transform, new Vector3(300, 0, 0), 40, 120).gameObject.AddComponent<LightDoor>();
		door.guid = "DoorRoom/LightDoor";
		door.direction = Direction.East;
		door.uiItem = door.GetComponent<tk2dUIItem>();
		door.animator = door.gameObject.AddComponent<Animation>();
		door.animator.AddClip(new AnimationClip { name = "Open", length = 0.5f }, "Open");
		door.doorObject = Build.Sprite("Door", door.transform, "lightdoor").gameObject;
		door.unlockSound = new AudioClip { name = "sfx_lightdoor_unlock" };
		return room;
	}

	/// <summary>The end room: its exit warp pad ends the level, unlocking the next level and chapter.</summary>
	public Room EndRoom(int x, int y, Level nextLevel, LevelChapter nextChapter)
	{
		Room room = Add("EndRoom", x, y);
		WarpPad pad = WarpPad(room, "EndPad", new Vector3(100, 0, 0), WarpPadType.Exit);
		pad.nextLevel = nextLevel;
		pad.nextChapter = nextChapter;
		pad.fadeOutEase = Holoville.HOTween.EaseType.Linear;
		return room;
	}

	/// <summary>
	/// The puzzle door's room: the door keeps the north exit shut until its three tap platforms (Red, Green, Blue) are
	/// tapped in the order of the sequence key.
	/// </summary>
	public Room PuzzleRoom(int x, int y)
	{
		Room room = Add("PuzzleRoom", x, y);
		PuzzleDoor1 door = PuzzleDoor(room, "PuzzleDoor");
		PuzzleDoorTapPlatformType[] types = { PuzzleDoorTapPlatformType.Red, PuzzleDoorTapPlatformType.Green, PuzzleDoorTapPlatformType.Blue };
		for (int i = 0; i < types.Length; i++) door.tapPlatforms.Add(Platform("Platform" + (i + 1), door.transform, types[i]));
		door.sequenceKey = SequenceKey(door.transform, door);
		door.numTapPlatforms = types.Length;
		door.type = PuzzleDoorType.TapSequence;
		return room;
	}

	/// <summary>
	/// The gem door's room: the door keeps the north exit shut until its two arms (Arm2 Orange, Arm4 Blue) hold the
	/// gems of their colours.
	/// </summary>
	public Room GemDoorRoom(int x, int y)
	{
		Room room = Add("GemDoorRoom", x, y);
		PuzzleDoor(room, "GemDoor").numGems = 2;
		return room;
	}

	/// <summary>The healing pool's room: tapping the pool runs the party into it and heals the gems.</summary>
	public Room PoolRoom(int x, int y)
	{
		Room room = Add("PoolRoom", x, y);
		GameObject go = Build.Button("HealingPool", room.transform, new Vector3(0, 40, 0), 120, 60).gameObject;
		go.AddComponent<RoomObject>();
		HealingPool pool = go.AddComponent<HealingPool>();
		pool.uiItem = go.GetComponent<tk2dUIItem>();
		pool.animator = go.AddComponent<Animator>();
		pool.inputDisabler = go.AddComponent<InputDisabler>();
		HealingPoolEvent heal = Build.Component<HealingPoolEvent>("HealingPoolEvent", go.transform);
		heal.healingPool = pool;
		heal.healingPoolSound = new AudioClip { name = "sfx_healingpool" };
		pool.roomEvent = heal;
		return room;
	}

	/// <summary>
	/// The shop's room: on entering, the shop shows its wares, a star fruit (left, 25), a together breakfast (center,
	/// 30) and the shield badge (right, 40, sold once).
	/// </summary>
	public Room ShopRoom(int x, int y)
	{
		Room room = Add("ShopRoom", x, y);
		Shop shop = Build.Component<Shop>("Shop", room.transform, new Vector3(0, 60, 0));
		shop.room = room;
		shop.idolController = Party.Animator("Idol", shop.transform, "idle");
		shop.overlayController = Party.Animator("Overlay", shop.transform, "activate");
		shop.leftRocks = Build.Component<ParticleSystem>("LeftRocks", shop.transform);
		shop.rightRocks = Build.Component<ParticleSystem>("RightRocks", shop.transform);
		shop.prism = Build.Object("Prism", shop.transform).transform;
		shop.activateSound = new AudioClip { name = "sfx_shop_activate" };
		shop.itemSelectSound = new AudioClip { name = "sfx_shop_select" };
		shop.itemBoughtSound = new AudioClip { name = "sfx_shop_bought" };
		shop.purchaseSounds = new List<string>();
		shop.leftItem = ShopItem(LevelItems.Get<Item>("Star Fruit"), false, "");
		shop.centerItem = ShopItem(LevelItems.Get<Item>("Together Breakfast"), false, "");
		shop.rightItem = ShopItem(LevelItems.Get<Item>("Shield Badge"), true, "ShopRoom/ShieldBadge");
		shop.leftItemDisplay = ItemDisplay("ShopItemLeft", shop.transform, new Vector3(-120, 0, 0), shop.leftItem);
		shop.centerItemDisplay = ItemDisplay("ShopItemCenter", shop.transform, new Vector3(0, 0, 0), shop.centerItem);
		shop.rightItemDisplay = ItemDisplay("ShopItemRight", shop.transform, new Vector3(120, 0, 0), shop.rightItem);
		shop.leftItemLight = Build.Sprite("LeftLight", shop.transform).gameObject;
		shop.centerItemLight = Build.Sprite("CenterLight", shop.transform).gameObject;
		shop.rightItemLight = Build.Sprite("RightLight", shop.transform).gameObject;

		ShopDescriptionBubble bubble = Build.Component<ShopDescriptionBubble>("ShopDescription", shop.transform, new Vector3(0, 100, 0));
		bubble.animator = bubble.gameObject.AddComponent<Animation>();
		bubble.buyButton = Build.Button("Buy", bubble.transform, new Vector3(60, -20, 0));
		bubble.costText = Build.Text("ShopCost", bubble.transform);
		bubble.itemSprite = Build.Sprite("ShopItemIcon", bubble.transform);
		bubble.itemNameTextMesh = Build.Text("ShopItemName", bubble.transform);
		bubble.itemDescTextMesh = Build.Text("ShopItemDescription", bubble.transform);
		shop.shopDescriptionBubble = bubble;
		ShopCurrentInventory owned = Build.Component<ShopCurrentInventory>("ShopOwned", shop.transform);
		owned.backing = owned.gameObject.AddComponent<tk2dSlicedSprite>();
		owned.count = Build.Text("OwnedCount", owned.transform);
		owned.icon = Build.Sprite("OwnedIcon", owned.transform);
		shop.shopCurrentInventory = owned;
		Event<ShopEvent>(room, "ShopEvent").shop = shop;
		return room;
	}

	#endregion

	#region Room objects

	/// <summary>A treasure chest holding the items, each followed by its count.</summary>
	public TreasureChest Chest(Room room, string name, Vector3 position, params object[] contents)
	{
		tk2dUIItem item = Build.Button(name, room.transform, position, 60, 40);
		AEAnimationControllerTk2d animator = item.gameObject.AddComponent<AEAnimationControllerTk2d>();
		Party.Clips(animator, "idle", "open");
		TreasureChest chest = item.gameObject.AddComponent<TreasureChest>();
		chest.guid = room.name + "/" + name;
		chest.animator = animator;
		chest.uiItem = item;
		for (int i = 0; i < contents.Length; i += 2)
		{
			chest.items.Add((Item)contents[i]);
			chest.itemCounts.Add((int)contents[i + 1]);
		}
		chest.voSounds = new List<string>();
		chest.openSound = new AudioClip { name = "sfx_chest_open" };
		chest.tapSound = new AudioClip { name = "sfx_chest_tap" };
		chest.collectSound = new AudioClip { name = "sfx_item_collect" };
		chest.putAwaySound = new AudioClip { name = "sfx_item_putaway" };
		chest.interactiveRoomObject = item.gameObject.AddComponent<InteractiveRoomObject>();
		chest.interactiveRoomObject.uiItem = item;
		return chest;
	}

	/// <summary>
	/// A puzzle door (saved under room/name) that shuts the room's north exit, with its five arms (Red, Orange, Green,
	/// Blue, Indigo) all shown and no tap platforms: a gem door of five gems until set otherwise.
	/// </summary>
	static PuzzleDoor1 PuzzleDoor(Room room, string name)
	{
		GameObject go = Build.Object(name, room.transform, new Vector3(0, 100, 0));
		go.AddComponent<RoomObject>();
		PuzzleDoor1 door = go.AddComponent<PuzzleDoor1>();
		door.guid = room.name + "/" + name;
		door.animator = go.AddComponent<Animator>();
		door.roomObject = go.GetComponent<RoomObject>();
		door.rightDoor = Build.Sprite("RightDoor", go.transform, "puzzlewall_door_right").transform;
		door.leftDoor = Build.Sprite("LeftDoor", go.transform, "puzzlewall_door_left").transform;
		door.arm1 = Arm("Arm1", go.transform, PuzzleDoor1ArmType.Red);
		door.arm2 = Arm("Arm2", go.transform, PuzzleDoor1ArmType.Orange);
		door.arm3 = Arm("Arm3", go.transform, PuzzleDoor1ArmType.Green);
		door.arm4 = Arm("Arm4", go.transform, PuzzleDoor1ArmType.Blue);
		door.arm5 = Arm("Arm5", go.transform, PuzzleDoor1ArmType.Indigo);
		door.arm3B = Build.Sprite("Arm3B", go.transform).gameObject;
		door.arm3BGemHole = Build.Sprite("GemHole", door.arm3B.transform);
		door.leftDust = Build.Component<ParticleSystem>("LeftDust", go.transform);
		door.rightDust = Build.Component<ParticleSystem>("RightDust", go.transform);
		door.rumbleSound = new AudioClip { name = "sfx_stage_puzzledoor_rumble" };
		door.tapPlatforms = new List<PuzzleDoorTapPlatform>();
		return door;
	}

	/// <summary>
	/// A gem of the colour lying in the room, the tap item of its own name; once collected it is remembered as found
	/// under room/name.
	/// </summary>
	public PuzzleDoorGem Gem(Room room, string name, Vector3 position, PuzzleDoor1ArmType type)
	{
		tk2dUIItem item = Build.Button(name, room.transform, position, 30, 30);
		PuzzleDoorGem gem = item.gameObject.AddComponent<PuzzleDoorGem>();
		gem.guid = room.name + "/" + name;
		gem.uiItem = item;
		gem.holeSprite = Build.Sprite("Hole", item.transform);
		gem.gemSprite = Build.Sprite("Gem", item.transform);
		gem.glintAnimator = Build.Component<tk2dSpriteAnimator>("Glint", item.transform);
		gem.circleCollider2D = item.gameObject.AddComponent<CircleCollider2D>();
		gem.interactiveRoomObject = item.gameObject.AddComponent<InteractiveRoomObject>();
		gem.interactiveRoomObject.uiItem = item;
		gem.collectSound = new AudioClip { name = "sfx_item_collect" };
		gem.putAwaySound = new AudioClip { name = "sfx_item_putaway" };
		gem.type = type;
		return gem;
	}

	static PuzzleDoor1Arm Arm(string name, Transform parent, PuzzleDoor1ArmType type)
	{
		tk2dUIItem item = Build.Button(name, parent, default(Vector3), 30, 30);
		PuzzleDoor1Arm arm = item.gameObject.AddComponent<PuzzleDoor1Arm>();
		arm.uiItem = item;
		arm.animator = item.gameObject.AddComponent<Animator>();
		arm.armSprite = Build.Sprite("Arm", item.transform);
		arm.gemHoleSprite = Build.Sprite("GemHole", item.transform);
		arm.gemSprite = Build.Sprite("Gem", item.transform);
		arm.lineSprite = Build.Component<tk2dSlicedSprite>("Line", item.transform);
		arm.lineSprite.gameObject.AddComponent<tk2dAnimationAdapter>();
		arm.guid = parent.name + "/" + name;
		arm.type = type;
		return arm;
	}

	static PuzzleDoorTapPlatform Platform(string name, Transform parent, PuzzleDoorTapPlatformType type)
	{
		tk2dUIItem item = Build.Button(name, parent, default(Vector3), 60, 30);
		PuzzleDoorTapPlatform platform = item.gameObject.AddComponent<PuzzleDoorTapPlatform>();
		platform.uiItem = item;
		platform.animator = item.gameObject.AddComponent<Animation>();
		platform.icon = Build.Sprite("Icon", item.transform);
		platform.iconCorrect = Build.Sprite("IconCorrect", item.transform);
		platform.iconIncorrect = Build.Sprite("IconIncorrect", item.transform);
		platform.correctLight = Build.Sprite("CorrectLight", item.transform);
		platform.type = type;
		return platform;
	}

	static PuzzleDoorSequenceKey SequenceKey(Transform parent, PuzzleDoor1 door)
	{
		PuzzleDoorSequenceKey key = Build.Component<PuzzleDoorSequenceKey>("SequenceKey", parent, new Vector3(200, 0, 0));
		key.puzzleDoor = door;
		key.backing = key.gameObject.AddComponent<tk2dSlicedSprite>();
		key.symbol1 = Build.Sprite("Symbol1", key.transform);
		key.symbol2 = Build.Sprite("Symbol2", key.transform);
		key.symbol3 = Build.Sprite("Symbol3", key.transform);
		key.symbol4 = Build.Sprite("Symbol4", key.transform);
		key.symbol5 = Build.Sprite("Symbol5", key.transform);
		key.symbol6 = Build.Sprite("Symbol6", key.transform);
		key.connectionTopLeft = Build.Object("ConnectionTopLeft", key.transform).transform;
		key.connectionBottomLeft = Build.Object("ConnectionBottomLeft", key.transform).transform;
		key.connectionVertical = Build.Object("ConnectionVertical", key.transform).transform;
		key.connectionTopRight = Build.Object("ConnectionTopRight", key.transform).transform;
		key.connectionBottomRight = Build.Object("ConnectionBottomRight", key.transform).transform;
		key.extraRock = Build.Object("ExtraRock", key.transform);
		return key;
	}

	static ShopItem ShopItem(Item item, bool unique, string guid)
	{
		ShopItem shopItem = Build.Asset<ShopItem>(item.itemName);
		shopItem.item = item;
		shopItem.isUnique = unique;
		shopItem.guid = guid;
		return shopItem;
	}

	static ShopItemDisplay ItemDisplay(string name, Transform parent, Vector3 position, ShopItem shopItem)
	{
		tk2dUIItem item = Build.Button(name, parent, position, 40, 40);
		ShopItemDisplay display = item.gameObject.AddComponent<ShopItemDisplay>();
		display.uiItem = item;
		display.inputDisabler = item.gameObject.AddComponent<InputDisabler>();
		display.itemSprite = Build.Sprite("ItemSprite", item.transform);
		display.itemSprite.gameObject.AddComponent<tk2dTintAdapter>();
		display.countTextMesh = Build.Text(name + "Count", item.transform);
		display.costHolder = Build.Object("CostHolder", item.transform).transform;
		display.costTextMesh = Build.Text(name + "Cost", display.costHolder);
		display.lightBitSprite = Build.Sprite("LightBit", display.costHolder);
		display.shopItem = shopItem;
		return display;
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
