// The rooms of the boss fights and prism creatures, built in code with blank art, each an extension of the room builder
// (Rooms) placed in a row west of the ambush's room by Rooms.Level2: the Blue whale, the Orange boss, the Green
// boss's tease and its fight, the Indigo scorpion, the Red boss, the Violet prism creature and the Yellow prism
// creature's two meetings. Each event's completion is saved under ROOM/Boss.
using System.Collections.Generic;
using UnityEngine;

public static class BossRooms
{
	/// <summary>The boss rooms' names, from the nearest (at -2, 0) westwards.</summary>
	public static readonly string[] names = { "BlueBossRoom", "OrangeBossRoom", "GreenTeaseRoom", "GreenBossRoom", "IndigoBossRoom", "RedBossRoom", "VioletCreatureRoom", "YellowCreatureRoom", "YellowCreatureRoom2" };

	/// <summary>The Blue whale's room: the cinema bars, its intro and the battle; the boss gives the blue light.</summary>
	public static Room BlueBossRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "BlueBossRoom", x, y);
		BlueBossEvent boss = Event<BlueBossEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "BlueBoss", new Vector3(150, -20, 0));
		boss.encounter = new Encounter();
		boss.entranceSound = new AudioClip { name = "sfx_blueboss_entrance" };
		boss.bossMusic = new AudioClip { name = "music_boss" };
		return room;
	}

	/// <summary>
	/// The Orange boss's room: its steps, roar and stomp, the battle, and its end event (a meteor, Steven's healing
	/// and the Alexandrite fusion that beats it).
	/// </summary>
	public static Room OrangeBossRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "OrangeBossRoom", x, y);
		OrangeBossEvent boss = Event<OrangeBossEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "OrangeBoss", new Vector3(150, -20, 0));
		boss.encounter = new Encounter();
		boss.walkSound = new AudioClip { name = "sfx_orangeboss_walk" };
		boss.roarSound = new AudioClip { name = "sfx_orangeboss_roar" };
		boss.battleMusic = new AudioClip { name = "music_boss" };
		OrangeBossEndEvent end = boss.gameObject.AddComponent<OrangeBossEndEvent>();
		end.part1 = Bosses.Talk("OrangeEnd1", "Steven: Everyone's hurt!");
		end.part2 = Bosses.Talk("OrangeEnd2", "Garnet: Thank you, Steven.");
		end.part3 = Bosses.Talk("OrangeEnd3", "Steven: Let's fuse!");
		end.healClip = new AudioClip { name = "sfx_steven_heal" };
		boss.encounter.endEvent = end;
		return room;
	}

	/// <summary>The Green boss's first showing: it walks in, roars, calls one gem to fight and leaves.</summary>
	public static Room GreenTeaseRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "GreenTeaseRoom", x, y);
		GreenBossTeaseEvent boss = Event<GreenBossTeaseEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "GreenBoss", new Vector3(180, -20, 0));
		boss.gemDefinition = Definition(boss.transform, "GreenGem", new Vector3(120, -40, 0));
		boss.preBattleConversation = Bosses.Talk("GreenTease1", "GreenBoss: Deal with my gem!");
		boss.postBattleConversation = Bosses.Talk("GreenTease2", "Steven: It got away.");
		boss.encounter = new Encounter();
		boss.roarSound = new AudioClip { name = "sfx_greenboss_roar" };
		boss.summonGemSound = new AudioClip { name = "sfx_greenboss_summon" };
		return room;
	}

	/// <summary>The Green boss's fight: it walks in, roars, calls its first gem, talks, calls the other and fights.</summary>
	public static Room GreenBossRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "GreenBossRoom", x, y);
		GreenBossEvent boss = Event<GreenBossEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "GreenBoss", new Vector3(180, -20, 0));
		boss.gemDefinitions.Add(Definition(boss.transform, "GreenGem", new Vector3(120, -40, 0)));
		boss.gemDefinitions.Add(Definition(boss.transform, "GreenGem", new Vector3(120, 0, 0)));
		boss.preBattleConversation = Bosses.Talk("GreenBoss1", "GreenBoss: My gems will stop you.");
		boss.postBattleConversation = Bosses.Talk("GreenBoss2", "Steven: We did it!");
		boss.encounter = new Encounter();
		boss.battleMusic = new AudioClip { name = "music_boss" };
		boss.roarSound = new AudioClip { name = "sfx_greenboss_roar" };
		boss.summonGemSound = new AudioClip { name = "sfx_greenboss_summon" };
		return room;
	}

	/// <summary>
	/// The Indigo boss's room: a little scorpion talks, the rumble, the giant scorpion slides in and roars, and its end
	/// event hands Steven the prism.
	/// </summary>
	public static Room IndigoBossRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "IndigoBossRoom", x, y);
		IndigoBossEvent boss = Event<IndigoBossEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "IndigoBoss", new Vector3(150, -20, 0));
		boss.part1 = Bosses.Talk("Indigo1", "Steven: A little scorpion!");
		boss.part2 = Bosses.Talk("Indigo2", "Steven: What's that rumbling?");
		boss.part3 = Bosses.Talk("Indigo3", "Garnet: Get ready.");
		boss.rumbleSound = new AudioClip { name = "sfx_indigoboss_rumble" };
		boss.introSound = new AudioClip { name = "sfx_indigoboss_intro" };
		boss.battleMusic = new AudioClip { name = "music_boss" };
		boss.encounter = new Encounter();
		boss.encounter.endEvent = boss.gameObject.AddComponent<IndigoBossEndEvent>();
		return room;
	}

	/// <summary>
	/// The Red boss's room: the centipede's entrance and transformation, three phases (at 3/4, 1/2 and 1/4 of its hit
	/// points each ends in talk), and its end event: the outro movie, the level finished, Level 1 unlocked, and back
	/// to the title.
	/// </summary>
	public static Room RedBossRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "RedBossRoom", x, y);
		RedBossEvent boss = Event<RedBossEvent>(r, room);
		boss.bossDefinition = Definition(boss.transform, "RedBoss", new Vector3(150, -20, 0));
		boss.encounter = new Encounter();
		boss.conversationPart1 = Bosses.Talk("Red1", "RedBoss: Give me the prism!");
		boss.conversationPart2 = Bosses.Talk("Red2", "Steven: Never!");
		boss.battleConversations = new List<Conversation>();
		for (int i = 0; i < 5; i++) boss.battleConversations.Add(Bosses.Talk("RedBattle" + i, "RedBoss: Phase talk " + i + "."));
		boss.postConversations = new List<Conversation>();
		for (int i = 0; i < 3; i++) boss.postConversations.Add(Bosses.Talk("RedPost" + i, "Steven: End of phase " + i + "."));
		boss.healthThresholds = new List<float> { 0.75f, 0.5f, 0.25f };
		boss.flashFrames = new List<int> { 20, 60 };
		boss.introSound = new AudioClip { name = "sfx_redboss_intro" };
		boss.transformSound = new AudioClip { name = "sfx_redboss_transform" };
		boss.bossMusic = new AudioClip { name = "music_boss" };
		RedBossEndEvent end = boss.gameObject.AddComponent<RedBossEndEvent>();
		end.unlockLevels = new List<string> { "Level1" };
		boss.encounter.endEvent = end;
		return room;
	}

	/// <summary>The Violet prism creature's room: it appears, talks, takes the prism from Steven and leaves its light.</summary>
	public static Room VioletCreatureRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "VioletCreatureRoom", x, y);
		VioletPrismCreatureEvent creature = Event<VioletPrismCreatureEvent>(r, room);
		creature.prismCreaturePrefab = Placeholder(creature.transform, "VioletPrismCreature");
		creature.conversation1 = Bosses.Talk("Violet1", "VioletPrismCreature: Give me the prism.");
		creature.conversation2 = Bosses.Talk("Violet2", "Steven: Violet light!");
		creature.introSound = new AudioClip { name = "sfx_prism_intro" };
		creature.outroSound = new AudioClip { name = "sfx_prism_outro" };
		return room;
	}

	/// <summary>The Yellow prism creature's first meeting: it appears, talks and runs off.</summary>
	public static Room YellowCreatureRoom(this Rooms r, int x, int y)
	{
		Room room = Room(r, "YellowCreatureRoom", x, y);
		YellowPrismCreatureFirstEvent creature = Event<YellowPrismCreatureFirstEvent>(r, room);
		creature.prismCreaturePrefab = Placeholder(creature.transform, "YellowPrismCreature");
		creature.conversation1 = Bosses.Talk("Yellow1", "YellowPrismCreature: Catch me!");
		creature.conversation2 = Bosses.Talk("Yellow2", "Steven: It ran away.");
		creature.introSound = new AudioClip { name = "sfx_prism_intro" };
		return room;
	}

	/// <summary>
	/// The Yellow prism creature's second meeting: the party lines up, it appears, takes the prism and leaves its
	/// light.
	/// </summary>
	public static Room YellowCreatureRoom2(this Rooms r, int x, int y)
	{
		Room room = Room(r, "YellowCreatureRoom2", x, y);
		YellowPrismCreatureSecondEvent creature = Event<YellowPrismCreatureSecondEvent>(r, room);
		creature.gameObject.AddComponent<PartyFormation>();
		creature.prismCreaturePrefab = Placeholder(creature.transform, "YellowPrismCreature");
		creature.conversation1 = Bosses.Talk("Yellow3", "YellowPrismCreature: You found me.");
		creature.conversation2 = Bosses.Talk("Yellow4", "Steven: Yellow light!");
		creature.introSound = new AudioClip { name = "sfx_prism_intro" };
		creature.outroSound = new AudioClip { name = "sfx_prism_outro" };
		return room;
	}

	static Room Room(Rooms r, string name, int x, int y)
	{
		Bosses.Pool();
		return r.Add(name, x, y);
	}

	/// <summary>The room's event, named Boss, whose completion is saved.</summary>
	static T Event<T>(Rooms r, Room room) where T : RoomEvent
	{
		T roomEvent = r.Event<T>(room, "Boss");
		roomEvent.saveCompletion = true;
		return roomEvent;
	}

	/// <summary>Where the boss of that name stands, facing west.</summary>
	static EnemyDefinition Definition(Transform parent, string boss, Vector3 position)
	{
		EnemyDefinition definition = Build.Component<EnemyDefinition>(boss + "Definition", parent, position);
		definition.enemyPrefab = Bosses.prefabs[boss];
		return definition;
	}

	static PrefabPlaceholder Placeholder(Transform parent, string creature)
	{
		PrefabPlaceholder placeholder = Build.Component<PrefabPlaceholder>(creature + "Placeholder", parent, new Vector3(120, -20, 0));
		placeholder.prefab = Bosses.prefabs[creature];
		return placeholder;
	}
}
