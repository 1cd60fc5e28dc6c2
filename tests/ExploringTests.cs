using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Job: the level starts with the party in the start room, whose tutorial shows how to swipe until the first swipe;
/// swipes take it from room to room.
/// </summary>
public class ExploringTests
{
	[Fact]
	public void PartyStartsInTheStartRoomAndSwipesToARoomWhoseEventsPlayWithInputOff()
	{
		GameHost host = LevelStart.Start();
		GameController game = GameController.instance;
		Assert.Equal("StartRoom", game.curRoom.name);
		Assert.True(game.party.All(p => p.gameObject.activeSelf));
		Assert.Contains("text GUILabel: \"" + TestHost.Text("TUTORIAL_BATTLE_1") + "\"", host.Execute("look"));
		Assert.Contains(Object.FindObjectsOfType<TutorialHand>(), h => h.gameObject.activeInHierarchy && h.type == TutorialHandType.Drag);
		Assert.False(game.isEnabled);

		// The first swipe ends the tutorial and still takes the party on.
		host.Run("drag 800 400 200 400", "wait 1.5");
		Assert.Equal("SoundRoom", game.curRoom.name);
		Assert.DoesNotContain(TestHost.Text("TUTORIAL_BATTLE_1"), host.Execute("look"));
		Assert.Equal(game.curRoom.transform.position.x, GameCamera.instance.position.x, 1);
		Assert.Contains("Sound: sfx_room_sound", TestHost.Log());
		// The collect event plays: input is off, so a swipe back does nothing.
		Assert.False(game.isEnabled);
		host.Run("drag 200 400 800 400", "wait 1");
		Assert.Equal("SoundRoom", game.curRoom.name);

		host.Wait(5);
		Assert.True(game.isEnabled);
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(LevelItems.Get<Item>("Star Fruit")));
		Assert.False(game.prevRoom.gameObject.activeSelf);
		for (int i = 1; i < 4; i++)
			Assert.True(Vector3.Distance(game.party[i].transform.position, game.party[i - 1].transform.position) < 70);

		// Back west and east again: the room's events are complete and do not play twice.
		host.Run("drag 200 400 800 400", "wait 2");
		Assert.Equal("StartRoom", game.curRoom.name);
		Assert.DoesNotContain(TestHost.Text("TUTORIAL_BATTLE_1"), host.Execute("look"));
		// No room lies north of the start room: a swipe that way leaves the party where it is.
		host.Run("drag 500 600 500 200", "wait 2");
		Assert.Equal("StartRoom", game.curRoom.name);
		host.Run("drag 800 400 200 400", "wait 2");
		Assert.Equal("SoundRoom", game.curRoom.name);
		Assert.Single(Regex.Matches(TestHost.Log(), "sfx_room_sound"));
		Assert.True(game.isEnabled);
	}
}

/// <summary>Job: a test event shows, on entering its room, the level-up popup of the next party member.</summary>
public class TestEventTests
{
	[Fact]
	public void TheTestRoomShowsGarnetsLevelUpRewardsAndTheOnePickedRaisesHerStat()
	{
		GameHost host = LevelStart.Start();
		CharacterLevel garnet = GameController.instance.party[1].level;
		// The swipe ends the start room's tutorial (whose end checks for level-ups) before Garnet's level comes.
		host.Run("drag 200 400 800 400");
		garnet.AddXP(100);
		int attack = garnet.GetComponent<CharacterStats>().calculatedAttack;
		host.Run("wait 4");
		Assert.Equal("TestRoom", GameController.instance.curRoom.name);
		LevelUpPopup popup = Object.FindObjectsOfType<LevelUpPopup>().Single(p => p.gameObject.activeInHierarchy);
		Assert.Equal(Character.Garnet, popup.playerCharacter.character);
		Assert.False(GameController.instance.isEnabled);

		host.Run("tap Reward1", "wait 4");
		Assert.Equal(attack + 1, garnet.GetComponent<CharacterStats>().calculatedAttack);
		Assert.False(popup.gameObject.activeInHierarchy);
		Assert.True(GameController.instance.isEnabled);
	}
}
