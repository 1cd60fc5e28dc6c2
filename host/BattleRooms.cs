// The rooms of the levels that hold battles, built in code with blank art: an encounter, an ambush and a shielded
// enemy's encounter (the first and last with a chest), each an extension of the room builder (Rooms) placed by
// Rooms.Level2.
using System.Collections.Generic;
using UnityEngine;

public static class BattleRooms
{
	/// <summary>
	/// A room whose encounter (two Indigo scorpions on the east side) starts a battle on entering; its chest holds the
	/// Lion Badge, a cure and an XP gem.
	/// </summary>
	public static Room EncounterRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("EncounterRoom", x, y);
		Encounter(r, r.Event<EncounterEvent>(room, "Encounter"), "IndigoScorpion", "IndigoScorpion");
		r.Chest(room, "Chest", new Vector3(-100, 40, 0), GameData.items["Lion Badge"], 1, GameData.items["Cure"], 1, GameData.items["XP Gem"], 1);
		return room;
	}

	/// <summary>
	/// A room whose ambush (an Indigo scorpion, each time the party comes back to the room, not the first time) lets
	/// the enemies act first.
	/// </summary>
	public static Room AmbushRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("AmbushRoom", x, y);
		AmbushEncounterEvent ambush = r.Event<AmbushEncounterEvent>(room, "Ambush");
		ambush.ambushChance = 1;
		ambush.backtrackOnly = true;
		Encounter(r, ambush, "IndigoScorpion");
		return room;
	}

	/// <summary>A room whose encounter is a shielded scorpion; its chest holds the Power Badge and a star discount.</summary>
	public static Room ShieldRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("ShieldRoom", x, y);
		Encounter(r, r.Event<EncounterEvent>(room, "ShieldEncounter"), "ShieldedScorpion");
		r.Chest(room, "Chest", new Vector3(-100, 40, 0), GameData.items["Power Badge"], 1, GameData.items["Star Discount"], 1);
		return room;
	}

	/// <summary>
	/// Fills the event's encounter with a definition of each enemy named, placed on the east side of the room, one
	/// behind the other, facing west.
	/// </summary>
	public static Encounter Encounter(Rooms r, EncounterEvent roomEvent, params string[] enemies)
	{
		roomEvent.saveCompletion = true;
		roomEvent.encounter = new Encounter();
		for (int i = 0; i < enemies.Length; i++)
		{
			EnemyDefinition definition = Build.Component<EnemyDefinition>("Enemy" + (i + 1), roomEvent.transform, new Vector3(150 + i * 40, -40 - i * 20, 0));
			definition.enemyPrefab = Enemies.prefabs[enemies[i]];
			roomEvent.encounter.enemies.Add(definition);
		}
		return roomEvent.encounter;
	}
}
