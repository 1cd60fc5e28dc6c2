// The rooms south of Level 2's start, each an encounter of one family of enemies, built in code with blank art as an
// extension of the room builder (Rooms) placed by Rooms.Level2: the blue sea fish, the green beetle, butterfly, flower
// and amethyst, and the cave's thief, buried scorpion and the scorpion of the battle tutorial.
using UnityEngine;

public static class EnemyRooms
{
	/// <summary>A room whose encounter is the four blue sea fish: angler, jelly, puffer and star fish.</summary>
	public static Room SeaRoom(this Rooms r, int x, int y)
	{
		return Room(r, "SeaRoom", x, y, "BlueAnglerFish", "BlueJellyFish", "BluePufferFish", "BlueStarFish");
	}

	/// <summary>A room whose encounter is a green beetle, a green butterfly, a flower healer and a green amethyst.</summary>
	public static Room GardenRoom(this Rooms r, int x, int y)
	{
		return Room(r, "GardenRoom", x, y, "GreenBeetle", "GreenButterfly", "GreenFlower", "GreenAmethyst");
	}

	/// <summary>A room whose encounter is a thief, a buried scorpion and the tutorial's scorpion.</summary>
	public static Room CaveRoom(this Rooms r, int x, int y)
	{
		return Room(r, "CaveRoom", x, y, "Thief", "BuriedScorpion", "TutorialScorpion");
	}

	static Room Room(Rooms r, string name, int x, int y, params string[] enemies)
	{
		Room room = r.Add(name, x, y);
		BattleRooms.Encounter(r, r.Event<EncounterEvent>(room, name.Replace("Room", "Encounter")), enemies);
		return room;
	}
}
