using UnityEngine;
using Xunit;

/// <summary>Job: a badge worn in a character's slot changes what the character does, and is kept in the save.</summary>
public class BadgeTests
{
	[Fact]
	public void EquippingABadgeRaisesTheWearersDefenseIsSavedAndUnequippingTakesItBack()
	{
		string data = TestHost.NewDataPath();
		GameHost host = LevelStart.Start("Level1", data);
		Badge badge = LevelItems.Get<Badge>("Shield Badge");
		PlayerInventory.instance.AddItem(badge, 1, true);
		BattleCharacter garnet = GameController.instance.party[1].battleChar;
		Assert.Equal(2, garnet.stats.calculatedDefense);

		host.Run("tap PauseButton", "tap Badge0");
		Assert.Contains("BadgeTitle: \"Shield Badge\"", host.Execute("look"));
		host.Run("tap GarnetSlot1");
		Assert.Equal(badge, garnet.badges.GetBadgeBySlot(0));
		Assert.Equal(4, garnet.stats.calculatedDefense);
		Assert.Contains("GarnetDefense: \"4\"", host.Execute("look"));
		Assert.Equal(70, SaveUtility.LoadCharacterBadgesData(Character.Garnet).badges[0]);

		// Played again, Garnet still wears it.
		host = LevelStart.Start("Level1", data);
		garnet = GameController.instance.party[1].battleChar;
		Assert.Equal(70, garnet.badges.GetBadgeBySlot(0).uid);
		Assert.Equal(4, garnet.stats.calculatedDefense);

		// Moved to Amethyst, it leaves Garnet; both panels show the change.
		BattleCharacter amethyst = GameController.instance.party[2].battleChar;
		host.Run("tap PauseButton", "tap Badge0", "tap AmethystSlot1", "wait 0.1");
		Assert.Null(garnet.badges.GetBadgeBySlot(0));
		Assert.Equal(2, amethyst.stats.calculatedDefense);
		string look = host.Execute("look");
		Assert.Contains("GarnetDefense: \"2\"", look);
		Assert.Contains("AmethystDefense: \"2\"", look);

		// With no badge selected, tapping the slot takes the badge off; the panel shows it once its effect is undone.
		host.Run("tap AmethystSlot1", "wait 0.1");
		Assert.Null(amethyst.badges.GetBadgeBySlot(0));
		Assert.Equal(1, amethyst.stats.calculatedDefense);
		Assert.Contains("AmethystDefense: \"1\"", host.Execute("look"));
		Assert.Equal(-1, SaveUtility.LoadCharacterBadgesData(Character.Amethyst).badges[0]);
	}
}
