/*
 * Plays level 1 through scripted input to check the talk room's dialogue tree and the badge
 * tutorial. Each test starts from a new save folder through StartLevel1, which can mark room
 * events as done first. It then sends swipes, touches, taps and waits through GameHost.Run. The
 * results are read from the scene: the active speech bubbles, tutorial labels, choice stars, face
 * sprites and the engine log. Sound lines counted across a revisit, and a restart on the same save
 * folder, show whether a finished talk plays again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConversationTests
{
	/// <summary>The swipes from the start room to the talk room (south of it) and back.</summary>
	const string toTalk = "drag 512 100 512 600", fromTalk = "drag 512 600 512 100";

	/// <summary>
	/// Starts level 1 in its start room, the given room events completed in the save first; the
	/// save folder is given back for a later start.
	/// </summary>
	static GameHost StartLevel1(out string path, params string[] completedEvents)
	{
		path = TestHost.NewDataPath();
		TestHost.Start(path, 0);
		// The level is set active before any event is completed, and both happen before
		// LevelStart.Start, so the level loads with those events already done.
		PlayerGameState.instance.SetActiveLevel(GameData.levels["Level1"]);
		foreach (string guid in completedEvents) PlayerGameState.instance.CompleteRoomEvent(guid, true);
		return LevelStart.Start("Level1", path);
	}

	/// <summary>The speech bubbles shown, oldest first, each as "speaker: text".</summary>
	static List<string> Bubbles()
	{
		// Sorting by local y ascending and then reversing puts the highest bubble first. Line
		// breaks become spaces so a wrapped line compares as one string.
		return Object.FindObjectsOfType<DialogueBubble>().Where(b => b.gameObject.activeInHierarchy)
			.OrderBy(b => b.transform.localPosition.y).Reverse()
			.Select(b => b.character + ": " + b.textMesh.text.Replace("\n", " ")).ToList();
	}

	/// <summary>The texts of the tutorial labels shown.</summary>
	static List<string> Labels()
	{
		// Only active objects named GUILabel count, so hidden labels are left out.
		return Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.gameObject.activeInHierarchy && t.name == "GUILabel").Select(t => t.text).ToList();
	}

	/// <summary>Taps the choice star that shows the text.</summary>
	static void TapChoice(GameHost host, string text)
	{
		List<tk2dUIItem> stars = GameHost.Items().Where(i => i.name == "ChoiceStar").ToList();
		// The index is 0-based but the "#n" selector is 1-based. For example, a match at index 1
		// becomes "tap ChoiceStar#2".
		int n = stars.FindIndex(i => i.transform.parent.GetComponent<DialogueChoiceButton>().textMesh.text == text);
		Assert.True(n >= 0, "no star " + text);
		host.Run("tap ChoiceStar#" + (n + 1));
	}

	static string Face(DialogueCharacter character) { return character.face.CurrentSprite.name; }

	/// <summary>
	/// Counts exact log lines; the tests use it to count how many times a sound played.
	/// </summary>
	static int Count(string line) { return Engine.log.Count(l => l == line); }

	[Fact]
	public void TalkShowsEachSpeakersLinesBranchesOnTheChoiceGivesTheRewardAndPlaysOnce()
	{
		string path;
		GameHost host = StartLevel1(out path);
		GameController game = GameController.instance;
		PlayerCharacter garnet = game.playerCharacterDict[Character.Garnet];

		// Swiping from top to bottom goes south into the talk room, and the wait covers the move
		// and the first bubble.
		host.Run(toTalk, "wait 3");
		Assert.Equal("TalkRoom", game.curRoom.name);
		DialogueTree tree = Object.FindObjectOfType<DialogueTree>();
		Assert.Equal(new[] { "Steven: Garnet, what is this place?" }, Bubbles());
		Assert.Equal("dlg_steven_happy", Face(tree.leftCharacter));
		Assert.False(game.isEnabled);
		// Waiting alone does not move the talk on; the bubble count stays at one until a touch.
		host.Run("wait 2");
		Assert.Single(Bubbles());

		host.Run("touch 500 300", "wait 2");
		Assert.Equal(new[] { "Steven: Garnet, what is this place?", "Garnet: A place of light. Choose well." }, Bubbles());
		Assert.Equal("dlg_garnet_calm", Face(tree.rightCharacter));
		Assert.Equal("dlg_steven_worried", Face(tree.leftCharacter));

		host.Run("touch 500 300", "wait 2");
		// After the second touch the first bubble is gone, and the two choice stars appear.
		Assert.Equal(new[] { "Garnet: A place of light. Choose well." }, Bubbles());
		Assert.Equal(2, GameHost.Items().Count(i => i.name == "ChoiceStar"));
		TapChoice(host, "Follow the light");
		host.Run("wait 0.5");
		Assert.True(tree.rewardDisplay.gameObject.activeSelf);
		Assert.Equal("+10xp", tree.rewardDisplay.xpText.text);
		Assert.Equal("+2", tree.rewardDisplay.harmonyText.text);
		Assert.Equal("dlg_steven_happy", Face(tree.leftCharacter));
		Assert.Contains("Sound: sfx_choice_correct", Engine.log);

		host.Run("wait 3");
		// The XP reward is applied only after the reward display's wait.
		Assert.Equal(10, garnet.level.xp);
		Assert.Equal(new[] { "Pearl: Well done, Steven!" }, Bubbles());
		Assert.Equal("Pearl", tree.rightCharacter.character);
		Assert.Equal("dlg_pearl_body", tree.rightCharacter.body.CurrentSprite.name);

		host.Run("touch 500 300", "wait 2");
		Assert.Empty(Bubbles());
		Assert.False(tree.gameObject.activeSelf);
		Assert.True(game.isEnabled);
		Assert.True(PlayerGameState.instance.IsRoomEventCompleted("TalkRoom/TalkEvent"));
		// The wrong branch's line must never reach the log on the right answer.
		Assert.DoesNotContain("That is not how we do things.", string.Join("\n", Engine.log));

		// Sets a baseline of bubble sounds; leaving and re-entering must add none, showing the
		// talk plays once.
		int lines = Count("Sound: sfx_bubble_appear");
		host.Run(fromTalk, "wait 3", toTalk, "wait 3");
		Assert.Equal("TalkRoom", game.curRoom.name);
		Assert.Equal(lines, Count("Sound: sfx_bubble_appear"));
		Assert.Empty(Bubbles());
	}

	[Fact]
	public void WrongAnswerGoesToItsOwnLineWithoutRewardAndTheTalkStaysDoneInTheNextVisit()
	{
		string path;
		GameHost host = StartLevel1(out path);
		// The two touches move past both opening lines to the choice.
		host.Run(toTalk, "wait 3", "touch 500 300", "wait 2", "touch 500 300", "wait 2");
		DialogueTree tree = Object.FindObjectOfType<DialogueTree>();
		TapChoice(host, "Run away");
		host.Run("wait 3");
		Assert.Equal(new[] { "Garnet: That is not how we do things." }, Bubbles());
		Assert.Equal("Garnet", tree.rightCharacter.character);
		Assert.Equal("dlg_steven_sad", Face(tree.leftCharacter));
		Assert.Equal("dlg_garnet_stern", Face(tree.rightCharacter));
		Assert.False(tree.rewardDisplay.gameObject.activeSelf);
		Assert.Contains("Sound: sfx_choice_wrong", Engine.log);
		Assert.DoesNotContain("Sound: sfx_choice_correct", Engine.log);
		Assert.Equal(0, GameController.instance.playerCharacterDict[Character.Garnet].level.xp);
		host.Run("touch 500 300", "wait 2");
		Assert.True(GameController.instance.isEnabled);

		// Restarts on the same save folder, so only the saved completion keeps the talk from
		// playing.
		host = LevelStart.Start("Level1", path);
		host.Run(toTalk, "wait 3");
		Assert.Equal("TalkRoom", GameController.instance.curRoom.name);
		Assert.Empty(Bubbles());
		// The restarted run logs no bubble sound, so the talk did not start.
		Assert.DoesNotContain("Sound: sfx_bubble_appear", Engine.log);
		Assert.True(GameController.instance.isEnabled);
	}

	[Fact]
	public void BadgeTutorialWalksThroughEquippingTheFirstBadgeFoundAndFinishes()
	{
		string path;
		// The talk event is completed up front so the talk room is passed through without
		// dialogue.
		GameHost host = StartLevel1(out path, "TalkRoom/TalkEvent");
		GameController game = GameController.instance;
		PauseScreen pause = GUICamera.instance.pauseScreen;
		Badge badge = LevelItems.Get<Badge>("Shield Badge");

		host.Run(toTalk, "wait 3");
		Assert.Equal("TalkRoom", game.curRoom.name);
		// A second southward swipe reaches BadgeRoom, and the long wait covers the badge pickup
		// and Garnet's line.
		host.Run(toTalk, "wait 8");
		Assert.Equal("BadgeRoom", game.curRoom.name);
		Assert.Contains(badge, PlayerGameState.instance.activeInventory.badges);
		Assert.Equal(new[] { "Garnet: A badge. Let me show you how to wear it." }, Bubbles());
		// The item shown next (the pool's last, the badge's, taken here as a pickup does) is back on its own layer.
		GameObject next = ObjectPool.instance.GetObjectForType("TreasureChest_Item", true, default(Vector3), false);
		Assert.Equal(0, next.layer);
		ObjectPool.PoolObject2(next);

		host.Run("touch 500 300", "wait 2");
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_1"), Labels());
		// The seenBadges save value is set once the tutorial's first label shows.
		Assert.Equal(1, SaveUtility.GetInt("seenBadges"));

		host.Run("tap PauseButton", "wait 1");
		Assert.True(PauseManager.instance.isPaused);
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_2"), Labels());
		// On this step Resume and the badge entry are hidden, so the player can only touch to go
		// on.
		Assert.Null(GameHost.FindItem("Resume"));
		Assert.Null(GameHost.FindItem("Badge0"));

		host.Run("touch 500 300", "wait 1");
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_3"), Labels());
		host.Run("tap Badge0", "wait 1");
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_3B"), Labels());
		Assert.Equal("Shield Badge", pause.badgeCollectionGUI.speechBubble.titleText.text);
		Assert.Null(GameHost.FindItem("Badge0"));

		host.Run("touch 500 300", "wait 1");
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_4"), Labels());
		// Only Pearl's first slot is offered, and GarnetSlot1 is tapped to equip the badge.
		Assert.NotNull(GameHost.FindItem("PearlSlot1"));
		Assert.Null(GameHost.FindItem("PearlSlot2"));
		host.Run("tap GarnetSlot1", "wait 3");
		Assert.Equal(badge, game.playerCharacterDict[Character.Garnet].battleChar.badges.GetBadgeBySlot(0));
		Assert.Null(GameHost.FindItem("PearlSlot1"));
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_5"), Labels());

		host.Run("touch 500 300", "wait 1");
		Assert.Equal(TestHost.Texts("TUTORIAL_BADGE_6"), Labels());
		Assert.NotNull(GameHost.FindItem("Resume"));
		// Exit stays hidden until the tutorial ends; the final pause shows Exit and the second
		// slots again.
		Assert.Null(GameHost.FindItem("Exit"));
		host.Run("tap Resume", "wait 2");
		Assert.False(PauseManager.instance.isPaused);
		Assert.Empty(Labels());
		Assert.False(TutorialHighlighter.instance.gameObject.activeSelf);
		Assert.True(game.isEnabled);

		host.Run("tap PauseButton", "wait 1");
		Assert.NotNull(GameHost.FindItem("Exit"));
		Assert.NotNull(GameHost.FindItem("PearlSlot2"));
	}
}
