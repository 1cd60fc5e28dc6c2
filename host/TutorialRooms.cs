// The battle tutorials' rooms of level 1, built in code with blank art: the first battle (a scripted fight with a tough
// scorpion, a line of Garnet's between steps), the shield breaker's (a shielded scorpion, once Garnet has the ability)
// and the backpack's (a star fruit used in battle, then a cookie cat given while exploring). Each an extension of the
// room builder (Rooms) placed by Rooms.Level1, with the effects and enemy it pools.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class TutorialRooms
{
	/// <summary>The lines of the first battle's tutorial, one a conversation, in the order it plays them.</summary>
	public static readonly string[] encounterLines =
	{
		"A scorpion! Let's show it what we can do.", "Garnet, punch it!", "Amethyst, your whip!", "Watch the stars, Steven.",
		"Pearl is hurt. Encourage her, Steven!", "Now fight as you like.", "We won!"
	};

	/// <summary>
	/// The first battle's room: on entering, its tutorial encounter (a tough scorpion) leads each hero through a step;
	/// Steven encourages with the Encourage ability (his heal's effect) that Battle.Arm gives him where this room is.
	/// </summary>
	public static Room TutorialRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("TutorialRoom", x, y);
		TutorialEncounterEvent tutorial = r.Event<TutorialEncounterEvent>(room, "TutorialEncounter");
		Ability sting = Battle.Ability("Tutorial Sting", 0, TargetType.Enemy, TargetCount.One, Effect<TutorialIndigoScorpionBasicAttack>(Battle.abilities["Sting"]));
		GameObject scorpion = Enemies.Enemy("TutorialScorpion", typeof(BattleCharacter), 30, 3, 0, 40, Battle.abilities["Sting"]);
		BattleRooms.Encounter(r, tutorial, "TutorialScorpion");
		tutorial.conversations = new List<Conversation>();
		foreach (string line in encounterLines) tutorial.conversations.Add(Talk(line));
		tutorial.garnetAbility = Battle.Ability("Tutorial Short Punch", 0, TargetType.Enemy, TargetCount.One, Effect<TutorialGarnetShortPunch>(Battle.abilities["Short Punch"]));
		tutorial.garnetAbility.name = "Short Punch";
		tutorial.amethystAbility = Battle.Ability("Tutorial Whip", 1, TargetType.Enemy, TargetCount.All, Effect<TutorialAmethystBasicAttack>(Battle.abilities["Whip It Good"]));
		tutorial.amethystAbility.name = "Whip It Good";
		tutorial.scorpionAbility = sting;
		tutorial.whiteArrow1 = Build.Sprite("WhiteArrow1", room.transform, "gui_arrow_white").transform;
		tutorial.whiteArrow2 = Build.Sprite("WhiteArrow2", room.transform, "gui_arrow_white").transform;
		Battle.Ability("Encourage", 2, TargetType.Ally, TargetCount.One, Battle.abilities["Heal"].effect.gameObject);
		PreparationScene.Pool("TutorialPrefabs", room.transform, scorpion, tutorial.garnetAbility.effect.gameObject,
			tutorial.amethystAbility.effect.gameObject, sting.effect.gameObject);
		return room;
	}

	/// <summary>
	/// The shield breaker's room: its tutorial encounter, a shielded scorpion; the tutorial runs once Garnet has the
	/// shield breaker.
	/// </summary>
	public static Room ShieldTutorialRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("ShieldTutorialRoom", x, y);
		TutorialShieldBreakerEvent tutorial = r.Event<TutorialShieldBreakerEvent>(room, "ShieldTutorial");
		BattleRooms.Encounter(r, tutorial, "ShieldedScorpion");
		tutorial.conversation = Talk("Its shield is too hard. Garnet, break it!");
		return room;
	}

	/// <summary>
	/// The backpack's room: its tutorial encounter (a scorpion that drops a cookie cat) runs while the party holds a
	/// star fruit, which Steven uses in battle; after the battle, Steven gives the cookie cat (a heal) from the backpack.
	/// </summary>
	public static Room ItemTutorialRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("ItemTutorialRoom", x, y);
		TutorialUseItemEvent tutorial = r.Event<TutorialUseItemEvent>(room, "ItemTutorial");
		Encounter encounter = BattleRooms.Encounter(r, tutorial, "IndigoScorpion");
		tutorial.conversation = Talk("Your backpack holds a star fruit, Steven. Use it!");

		encounter.enemies[0].items.Add(LevelItems.Get<Consumable>("Cookie Cat"));
		encounter.enemies[0].chances.Add(100);
		return room;
	}

	/// <summary>A tutorial effect prefab of the type, set up as the given ability's effect (its public fields copied).</summary>
	static GameObject Effect<T>(Ability like) where T : ActionEffect
	{
		T effect = Battle.Effect<T>(typeof(T).Name);
		for (System.Type t = like.effect.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				f.SetValue(effect, f.GetValue(like.effect));
		return effect.gameObject;
	}

	/// <summary>A conversation of one line, Garnet's.</summary>
	static Conversation Talk(string line)
	{
		Conversation talk = Build.Asset<Conversation>("TutorialTalk");
		talk.items.Add(new ConversationItem
		{
			id = "line", position = DialoguePosition.Right, character = "Garnet", bodySpriteName = "dlg_garnet_body",
			faceSpriteName = "dlg_garnet_calm", message = line, isEnd = true
		});
		return talk;
	}
}
