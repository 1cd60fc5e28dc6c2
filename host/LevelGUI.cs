// The cameras of a level's scene, built in code: the game camera (swipes between rooms, flasher, shaker, screen touch)
// and the GUI camera (anchors, pause button and screen, battle GUI, currency counter, cinema bars, game over screen with
// its retry and exit, labels), and the pooled prefabs the level's code takes from the ObjectPool.
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class LevelGUI
{
	/// <summary>Where the GUI camera looks, far from the rooms.</summary>
	public static readonly Vector3 guiOrigin = new Vector3(0, 10000, -10);

	/// <summary>The game camera over the rooms, with its swipe controller, shaker, flasher and full-screen touch area.</summary>
	public static GameCamera GameCamera()
	{
		// The camera sits at z -10, the same depth the GUI camera uses in guiOrigin, so both look
		// along +z from the same distance.
		GameObject go = Build.Object("GameCamera", null, new Vector3(0, 0, -10));
		// Unity's Camera.main looks up the camera by this tag, so this camera is the one found
		// that way; the GUI camera built below is not tagged.
		go.tag = "MainCamera";
		// An orthographic size of 160 gives a view 320 units high, which matches the 320 height of
		// the screen touch area added at the end.
		go.AddComponent<Camera>().orthographicSize = 160;
		go.AddComponent<tk2dCamera>();
		GameCamera cam = go.AddComponent<GameCamera>();
		cam.roomSwipeController = go.AddComponent<RoomSwipeController>();
		cam.roomSwipeController.gameCamera = cam;
		cam.screenShaker = go.AddComponent<Shaker>();
		// The flasher is a child 5 units in front of the camera, nearer than the touch area at 50,
		// so a flash sits between the camera and the touch area.
		cam.screenFlasher = Build.Component<ScreenFlasher>("ScreenFlasher", go.transform, new Vector3(0, 0, 5));
		cam.screenFlasher.sprite = Build.Sprite("Flash", cam.screenFlasher.transform, "blank");
		// The flash sprite starts inactive, so nothing covers the rooms when the level opens.
		cam.screenFlasher.sprite.gameObject.SetActive(false);
		// The 568 by 320 area covers the whole 320-high view at a 568:320 aspect, so a touch
		// anywhere on screen reaches it.
		cam.screenTouch = Build.Button("ScreenTouch", go.transform, new Vector3(0, 0, 50), 568, 320);
		return cam;
	}

	/// <summary>The GUI camera with its anchors and the GUI parts that the game reaches through it.</summary>
	public static GUICamera GUICamera()
	{
		// At y 10000 the GUI camera's 320-unit view is far from the game camera's, so the rooms do
		// not appear behind the GUI.
		GameObject go = Build.Object("GUICamera", null, guiOrigin);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographicSize = 160;
		GUICamera gui = go.AddComponent<GUICamera>();
		gui.anchorUpperCenter = Anchor("AnchorUpperCenter", camera, tk2dBaseSprite.Anchor.UpperCenter);
		gui.anchorMiddleCenter = Anchor("AnchorMiddleCenter", camera, tk2dBaseSprite.Anchor.MiddleCenter);
		gui.anchorLowerCenter = Anchor("AnchorLowerCenter", camera, tk2dBaseSprite.Anchor.LowerCenter);
		gui.anchorLowerRight = Anchor("AnchorLowerRight", camera, tk2dBaseSprite.Anchor.LowerRight);
		// The upper corner anchors are only parents for the pause button and currency counter, so
		// they stay local instead of being stored on the GUI camera.
		Transform upperRight = Anchor("AnchorUpperRight", camera, tk2dBaseSprite.Anchor.UpperRight);
		Transform upperLeft = Anchor("AnchorUpperLeft", camera, tk2dBaseSprite.Anchor.UpperLeft);

		// The offset (-30, -30) from the upper-right corner moves the button inward, so with its
		// 48 by 48 box it spans 6 to 54 units from each edge.
		gui.pauseButton = Build.Component<PauseButton>("PauseButton", upperRight, new Vector3(-30, -30, 0));
		gui.pauseButton.uiItem = gui.pauseButton.gameObject.AddComponent<tk2dUIItem>();
		gui.pauseButton.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(48, 48);
		gui.pauseButton.buttonSprite = Build.Sprite("PauseSprite", gui.pauseButton.transform, "gui_pause");

		gui.currencyCounter = Build.Component<CurrencyCounter>("CurrencyCounter", upperLeft, new Vector3(60, -30, 0));
		// The sprite and text hang under one root object, so the counter's contents can be moved
		// or hidden as one.
		gui.currencyCounter.root = Build.Object("CounterRoot", gui.currencyCounter.transform);
		gui.currencyCounter.sprite = Build.Sprite("LightBit", gui.currencyCounter.root.transform, "gui_lightbit");
		// The text starts empty and sits 30 units right of the icon.
		gui.currencyCounter.text = Build.Text("CurrencyText", gui.currencyCounter.root.transform, "", new Vector3(30, 0, 0));

		gui.cinemaBars = Build.Component<CinemaBars>("CinemaBars", gui.anchorMiddleCenter);
		// The bars sit at y 140 and -140, 20 units inside the 160 half-height, from the
		// middle-center anchor.
		gui.cinemaBars.topBar = Build.Sprite("TopBar", gui.cinemaBars.transform, "blank", new Vector3(0, 140, 0)).transform;
		gui.cinemaBars.bottomBar = Build.Sprite("BottomBar", gui.cinemaBars.transform, "blank", new Vector3(0, -140, 0)).transform;

		gui.battleGUI = BattleGUI(gui.anchorUpperCenter);
		gui.gameOverScreen = Build.Component<GameOverScreen>("GameOverScreen", gui.anchorMiddleCenter, new Vector3(0, 0, -100));
		// Retry and exit sit 80 units either side of centre and 60 below it.
		gui.gameOverScreen.retryButton = Build.Button("Retry", gui.gameOverScreen.transform, new Vector3(-80, -60, 0));
		gui.gameOverScreen.exitButton = Build.Button("Exit", gui.gameOverScreen.transform, new Vector3(80, -60, 0));
		// The game over screen is deactivated after its buttons are added, so its children start
		// hidden with it.
		gui.gameOverScreen.gameObject.SetActive(false);
		gui.pauseScreen = PauseScreen(gui.anchorMiddleCenter);

		// The label manager gets only the three center anchors, and is parented to the camera
		// itself rather than to an anchor.
		GUILabelManager labels = Build.Component<GUILabelManager>("GUILabelManager", go.transform);
		labels.upperAnchor = gui.anchorUpperCenter;
		labels.middleAnchor = gui.anchorMiddleCenter;
		labels.lowerAnchor = gui.anchorLowerCenter;
		return gui;
	}

	/// <summary>
	/// Each anchor is a child of the camera, bound to that camera and corner, and its transform is
	/// returned so GUI parts can be parented to it.
	/// </summary>
	static Transform Anchor(string name, Camera camera, tk2dBaseSprite.Anchor point)
	{
		tk2dCameraAnchor anchor = Build.Component<tk2dCameraAnchor>(name, camera.transform);
		anchor.AnchorPoint = point;
		anchor.AnchorCamera = camera;
		return anchor.transform;
	}

	/// <summary>The battle panel: Steven's star counter and the end turn button (hidden while exploring).</summary>
	static BattleGUI BattleGUI(Transform parent)
	{
		// The panel hangs 30 units below the upper-center anchor.
		BattleGUI gui = Build.Component<BattleGUI>("BattleGUI", parent, new Vector3(0, -30, 0));
		gui.stevenGUI = Build.Component<StevenGUI>("StevenGUI", gui.transform);
		gui.stevenGUI.faceSprite = Build.Sprite("StevenFace", gui.stevenGUI.transform, "gui_charbox_steven1");
		gui.stevenGUI.starSprite = Build.Sprite("Star", gui.stevenGUI.transform, "gui_star");
		gui.stevenGUI.xText = Build.Text("X", gui.stevenGUI.transform, "x");
		gui.stevenGUI.starCountText = Build.Text("StarCount", gui.stevenGUI.transform, "0");
		// The star count text gets its own Animator and tk2dAnimationAdapter on the same object,
		// while the added-stars text only gets an Animator.
		gui.stevenGUI.starCountAnimator = gui.stevenGUI.starCountText.gameObject.AddComponent<Animator>();
		gui.stevenGUI.starCountAnimationAdapter = gui.stevenGUI.starCountText.gameObject.AddComponent<tk2dAnimationAdapter>();
		gui.stevenGUI.starAddText = Build.Text("StarAdd", gui.stevenGUI.transform);
		gui.stevenGUI.starAddAnimator = gui.stevenGUI.starAddText.gameObject.AddComponent<Animator>();
		// At x 240 the end turn button stays inside the 284 half-width of a 568-wide screen.
		gui.endTurnButton = Build.Button("EndTurn", gui.transform, new Vector3(240, 0, 0));
		// The battle panel is built inactive, so it is hidden while exploring.
		gui.gameObject.SetActive(false);
		return gui;
	}

	/// <summary>The pause screen: resume, retry, exit, music and sound toggles, the character stats panels and the badge collection.</summary>
	static PauseScreen PauseScreen(Transform parent)
	{
		PauseScreen screen = Build.Component<PauseScreen>("PauseScreen", parent, new Vector3(0, 0, -50));
		screen.animator = screen.gameObject.AddComponent<Animator>();
		// Resume is centred, with retry and exit 80 units to each side, all 120 below centre.
		screen.resumeButton = Build.Button("Resume", screen.transform, new Vector3(0, -120, 0));
		screen.retryButton = Build.Button("Retry", screen.transform, new Vector3(-80, -120, 0));
		screen.exitButton = Build.Button("Exit", screen.transform, new Vector3(80, -120, 0));
		// The two toggles sit 60 units apart near the upper left.
		screen.musicToggle = Toggle("MusicToggle", screen.transform, new Vector3(-240, 120, 0));
		screen.soundToggle = Toggle("SoundToggle", screen.transform, new Vector3(-180, 120, 0));
		// The badge collection is built before the stats panels because each panel is handed a
		// reference to it.
		screen.badgeCollectionGUI = BadgeCollection(screen.transform);
		screen.characterStatsPanels = Build.Component<CharacterStatsPanels>("CharacterStatsPanels", screen.transform, new Vector3(-120, 0, 0));
		Character[] gems = { Character.Garnet, Character.Amethyst, Character.Pearl };
		// For i = 0, 1, 2 the panels land at y 60, 0 and -60, in the order of the gems array,
		// appended to the panels list the component already holds.
		for (int i = 0; i < gems.Length; i++)
			screen.characterStatsPanels.panels.Add(StatsPanel(gems[i], screen.characterStatsPanels.transform, new Vector3(0, 60 - i * 60, 0), screen.badgeCollectionGUI));
		// The pause screen is built inactive like the game over screen.
		screen.gameObject.SetActive(false);
		return screen;
	}

	static tk2dUIToggleButton Toggle(string name, Transform parent, Vector3 position)
	{
		// The toggle is added to the same object as the button that Build.Button creates.
		tk2dUIToggleButton toggle = Build.Button(name, parent, position).gameObject.AddComponent<tk2dUIToggleButton>();
		// The toggle is pointed at the tk2dUIItem found on the button's object rather than adding
		// another.
		toggle.uiItem = toggle.GetComponent<tk2dUIItem>();
		return toggle;
	}

	/// <summary>A character's stats panel: level, hit points, attack, defense, luck and two badge slots.</summary>
	static CharacterStatsPanel StatsPanel(Character character, Transform parent, Vector3 position, BadgeCollectionGUI collection)
	{
		// Object names come from the character's enum name, so Garnet's panel is named
		// "GarnetPanel" and its texts "GarnetLevel" and so on.
		CharacterStatsPanel panel = Build.Component<CharacterStatsPanel>(character + "Panel", parent, position);
		panel.character = character;
		panel.badgeCollectionGUI = collection;
		panel.backingSprite = Build.Component<tk2dSlicedSprite>("Backing", panel.transform);
		panel.levelText = Build.Text(character + "Level", panel.transform);
		panel.hitPointsText = Build.Text(character + "HP", panel.transform);
		panel.attackText = Build.Text(character + "Attack", panel.transform);
		panel.defenseText = Build.Text(character + "Defense", panel.transform);
		panel.luckText = Build.Text(character + "Luck", panel.transform);
		panel.badgeSlot1 = BadgeSlot(character + "Slot1", panel.transform, 0);
		panel.badgeSlot2 = BadgeSlot(character + "Slot2", panel.transform, 1);
		return panel;
	}

	static CharacterBadgeSlot BadgeSlot(string name, Transform parent, int slot)
	{
		// The x position is 100 + slot * 40, so slot 0 sits at 100 and slot 1 at 140, leaving 8
		// units between two 32-wide buttons.
		CharacterBadgeSlot badgeSlot = Build.Button(name, parent, new Vector3(100 + slot * 40, 0, 0), 32, 32).gameObject.AddComponent<CharacterBadgeSlot>();
		badgeSlot.uiItem = badgeSlot.GetComponent<tk2dUIItem>();
		badgeSlot.icon = Build.Sprite("Icon", badgeSlot.transform);
		// The slot index (0 or 1) is stored so the slot knows which of the character's badge slots
		// it stands for.
		badgeSlot.slot = slot;
		return badgeSlot;
	}

	/// <summary>The badge collection, its cell template (Badge0, Badge1, ... once shown) and its speech bubble.</summary>
	static BadgeCollectionGUI BadgeCollection(Transform parent)
	{
		// The collection sits at (120, 60), mirroring the stats panels at x -120 on the other side
		// of the pause screen.
		BadgeCollectionGUI collection = Build.Component<BadgeCollectionGUI>("BadgeCollection", parent, new Vector3(120, 60, 0));
		collection.backing = Build.Component<tk2dSlicedSprite>("Backing", collection.transform);
		collection.contentRoot = Build.Object("Cells", collection.transform).transform;
		// The 44 by 44 cell sits at the collection's origin, beside the Cells root rather than
		// under it.
		BadgeContentItem cell = Build.Button("BadgeCell", collection.transform, default(Vector3), 44, 44).gameObject.AddComponent<BadgeContentItem>();
		cell.uiItem = cell.GetComponent<tk2dUIItem>();
		cell.icon = Build.Sprite("Icon", cell.transform);
		cell.equippedMark = Build.Sprite("Equipped", cell.transform, "gui_badge_equipped").gameObject;
		// The template is kept inactive and stored as a GameObject, so it is not itself shown as a
		// badge.
		cell.gameObject.SetActive(false);
		collection.contentItemTemplate = cell.gameObject;

		// The speech bubble sits 120 units below the collection.
		PauseSpeechBubble bubble = Build.Component<PauseSpeechBubble>("SpeechBubble", collection.transform, new Vector3(0, -120, 0));
		bubble.animator = bubble.gameObject.AddComponent<Animator>();
		bubble.titleText = Build.Text("BadgeTitle", bubble.transform);
		bubble.descriptionText = Build.Text("BadgeDescription", bubble.transform);
		bubble.garnetHead = Build.Sprite("GarnetHead", bubble.transform);
		bubble.pearlHead = Build.Sprite("PearlHead", bubble.transform);
		bubble.amethystHead = Build.Sprite("AmethystHead", bubble.transform);
		collection.speechBubble = bubble;
		return collection;
	}

	/// <summary>Adds the level's pooled prefabs to the ObjectPool through a RequiredPrefabs object.</summary>
	public static void Pool()
	{
		RequiredPrefabs required = Build.Component<RequiredPrefabs>("RequiredPrefabs");
		// Fresh lists are assigned here, and both are filled in step so that counts[i] is the pool
		// count for prefabs[i].
		required.prefabs = new List<GameObject>();
		required.counts = new List<int>();
		// The map prefab is appended after the level's pooled prefabs, so it is pooled along with
		// them.
		foreach (GameObject prefab in Pooled.Prefabs().Concat(new[] { TitleScene.MapPrefab() }))
		{
			required.prefabs.Add(prefab);
			// Every prefab gets a count of one, which keeps the two lists the same length.
			required.counts.Add(1);
		}
	}
}
