// The levels' scenes, built in code: the game camera, the GUI camera, the battle controller, the party, the rooms and
// what they hold, and the game controller that runs them.
using System.Collections.Generic;
using UnityEngine;

public static class LevelScene
{
	/// <summary>Registers each level's scene from the given index on.</summary>
	public static void Register(int firstIndex)
	{
		Engine.RegisterScene(firstIndex, "Level1", () => Make(Rooms.Level1));
		Engine.RegisterScene(firstIndex + 1, "Level2", () => Make(Rooms.Level2));
	}

	/// <summary>
	/// Builds a level: cameras and GUI, the battle controller, the room map (filled by the rooms builder) and the game
	/// controller with the party's prefabs.
	/// </summary>
	public static GameController Make(System.Action<Rooms> fill)
	{
		LevelGUI.GameCamera();
		LevelGUI.GUICamera();
		BattleController battle = Build.Component<BattleController>("BattleController");
		battle.partyFormation = battle.gameObject.AddComponent<PartyFormation>();

		RoomMap map = Build.Component<RoomMap>("RoomMap");
		map.sortManager = map.gameObject.AddComponent<SortManager>();
		Battle.Add();
		Dialogue.Add();
		var rooms = new Rooms(map);
		fill(rooms);

		GameController game = Build.Component<GameController>("GameController");
		game.roomMap = map;
		game.battleController = battle;
		game.explorationMusic = new AudioClip { name = "music_explore" };
		game.gameSettings = GameSettings.instance;
		game.itemDatabase = ItemDatabase.instance;
		game.playerCharacters = Battle.Arm(Party.Prefabs());
		game.stageStartSounds = new List<string> { "sfx_stage_start" };
		game.stageCompleteSounds = new List<string> { "sfx_stage_complete" };
		LevelGUI.Pool();
		return game;
	}
}
