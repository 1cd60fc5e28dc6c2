// The conversation rooms of level 2, built in code with blank art: a room where Steven, Garnet and Pearl talk (a choice
// that branches, a reward for the right answer), and south of it a room where the party finds the shield badge, after
// which (the first badge found) the pooled badge tutorial shows how to wear it. They bring the dialogue's GUI parts
// (Dialogue) into the level.
using UnityEngine;

public static class ConversationRooms
{
	/// <summary>The id of the line that the right answer leads to.</summary>
	public const string rightId = "well_done", wrongId = "not_so";

	/// <summary>
	/// The talk room at x, y and the badge room south of it, linked, with the badge tutorial in the pool; returns the
	/// talk room.
	/// </summary>
	public static Room Conversations(this Rooms r, int x, int y)
	{
		PreparationScene.Pool("BadgeTutorialPrefab", null, BadgeTutorial());
		Room talk = r.TalkRoom(x, y);
		r.Link(talk, r.BadgeRoom(x, y - 1), Direction.South);
		return talk;
	}

	/// <summary>A room whose event plays the talk (Talk) on entering; its completion is saved.</summary>
	public static Room TalkRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("TalkRoom", x, y);
		ConversationEvent talk = r.Event<ConversationEvent>(room, "TalkEvent");
		talk.conversation = Talk();
		talk.saveCompletion = true;
		return room;
	}

	/// <summary>A room whose event hands the party the shield badge.</summary>
	public static Room BadgeRoom(this Rooms r, int x, int y)
	{
		Room room = r.Add("BadgeRoom", x, y);
		CollectItemEvent collect = r.Event<CollectItemEvent>(room, "BadgeEvent", new Vector3(80, -60, 0));
		collect.item = LevelItems.Get<Item>("Shield Badge");
		collect.collectSound = new AudioClip { name = "sfx_item_collect" };
		collect.putAwaySound = new AudioClip { name = "sfx_item_putaway" };
		return room;
	}

	/// <summary>The badge tutorial that the first badge found plays from the pool, opening with Garnet's line.</summary>
	static GameObject BadgeTutorial()
	{
		GameObject go = Engine.Prefab("BadgeTutorialEvent", typeof(BadgeTutorialEvent));
		Conversation intro = Build.Asset<Conversation>("BadgeTutorialTalk");
		intro.items.Add(Line("badge", DialoguePosition.Right, "Garnet", "dlg_garnet_calm", "A badge. Let me show you how to wear it.", true));
		go.GetComponent<BadgeTutorialEvent>().conversation = intro;
		return go;
	}

	/// <summary>
	/// The talk: Steven (left) and Garnet (right) speak, Garnet's line making Steven worried; a choice follows. The
	/// right answer (xp and harmony for Garnet, Steven happy) goes on to Pearl's praise in Garnet's place; the wrong
	/// one (Steven sad) to Garnet's rebuke. Each branch ends the talk.
	/// </summary>
	public static Conversation Talk()
	{
		Conversation talk = Build.Asset<Conversation>("Talk");
		talk.tintScreen = true;
		talk.items.Add(Line("hello", DialoguePosition.Left, "Steven", "dlg_steven_happy", "Garnet, what is this place?", false));
		ConversationItem garnet = Line("garnet", DialoguePosition.Right, "Garnet", "dlg_garnet_calm", "A place of light. Choose well.", false);
		garnet.otherFaceSpriteName = "dlg_steven_worried";
		talk.items.Add(garnet);
		var choose = new ConversationItem { id = "choose", type = ConversationItemType.ChoiceList };
		choose.choices.Add(new Choice { text = "Follow the light", nextId = rightId, xpReward = 10, harmonyReward = 2, benefits = Character.Garnet, leftFaceSprite = "dlg_steven_happy" });
		choose.choices.Add(new Choice { text = "Run away", nextId = wrongId, leftFaceSprite = "dlg_steven_sad" });
		talk.items.Add(choose);
		talk.items.Add(Line(wrongId, DialoguePosition.Right, "Garnet", "dlg_garnet_stern", "That is not how we do things.", true));
		talk.items.Add(Line(rightId, DialoguePosition.Right, "Pearl", "dlg_pearl_proud", "Well done, Steven!", true));
		return talk;
	}

	/// <summary>A line said by a speaker on a side, with its body and face sprites.</summary>
	static ConversationItem Line(string id, DialoguePosition position, string speaker, string face, string message, bool isEnd)
	{
		return new ConversationItem
		{
			id = id, position = position, character = speaker, bodySpriteName = "dlg_" + speaker.ToLower() + "_body",
			faceSpriteName = face, message = message, isEnd = isEnd
		};
	}
}
