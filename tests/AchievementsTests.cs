using UnityEngine;
using Xunit;

/// <summary>Job: SocialWatcher unlocks the achievements its handlers check, and the banner shows each one unlocked.</summary>
public class AchievementsTests
{
	[Fact]
	public void TheBadgesBoughtAndFoundEarnTheirAchievementsWhichAreKeptAcrossStartsAndReportedOnSignIn()
	{
		// Level 1: the shield badge bought in the shop (with light bits as battles give them), then on to Level 2.
		string data = TestHost.NewDataPath();
		GameHost host = LevelStart.Start("Level1", data);
		host.Run("drag 800 400 200 400", "wait 7", "drag 800 400 200 400", "wait 2", "tap Chest", "wait 10", "drag 500 600 500 200", "wait 4");
		PlayerInventory.instance.SetCurrency(40, false);
		host.Run("tap ShopItemRight", "wait 2", "tap Buy", "wait 3");
		// The first badge's tutorial: Garnet shows how to wear it, and she does.
		host.Run(BadgeTutorial);
		host.Run("drag 500 200 500 600", "wait 3", "drag 800 400 200 400", "wait 2",
			"tap LightDoor", "wait 2", "drag 800 400 200 400", "wait 4", "tap Continue", "wait 16");

		// Level 2: the encounter north of the start won, its chest gives the Lion Badge (and its banner), a cure and an
		// XP gem.
		host.Go("north");
		host.Punch("IndigoScorpionTap");
		host.Run("tap EndTurn");
		host.TapStar();
		host.Run("wait 4");
		host.Punch("IndigoScorpionTap");
		host.Run("wait 8", "tap Chest", "wait 1");
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_lionloot"));
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		Assert.Contains("text AchievementTitle: \"SUATL_lionloot\"", host.Execute("look"));
		host.Run("wait 14");
		Assert.Contains("Lion Badge x1, Cure x1, XP Gem x1", host.Execute("look"));

		// West of the start, and north: the shielded scorpion beaten, its chest gives the Power Badge, the last.
		host.Go("south");
		host.Go("west", 3);
		host.Go("north", 6);
		BattleController.instance.enemies[0].stats.hitPoints = 1;
		host.Punch("ShieldedScorpionTap");
		// Each hero is on level 2 and picks a reward first.
		host.Run("wait 8", "tap Reward1", "wait 4", "tap Reward1", "wait 4", "tap Reward1", "wait 4", "tap Reward1", "wait 4", "tap Chest", "wait 12");
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(GameData.items["Star Discount"]));
		Assert.Equal(3, PlayerInventory.instance.badges.Count);

		// The gems wear the badges found, as the shield badge: Amethyst puts on the Lion Badge.
		host.Run("tap PauseButton", "tap Badge1", "tap AmethystSlot1", "tap Resume", "wait 1");
		Assert.Equal(GameData.items["Lion Badge"], GameController.instance.party[2].battleChar.badges.GetBadgeBySlot(0));

		// Started again, the platform still has them: nothing is unlocked or shown again, and a sign-in reports them.
		host = LevelStart.Start("Level1", data);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		Assert.DoesNotContain("Achievement unlocked", TestHost.Log());
		host.Run("signin");
		Assert.Contains("Achievements reported: SUATL_lionloot, SUATL_magictreasurejunk", TestHost.Log());
	}

	[Fact]
	public void EachHandlerUnlocksOnlyWhenItsWholeConditionHolds()
	{
		GameHost host = TestHost.Start(null, 2);
		PlayerInventory.instance.AddItem(GameData.items["Power Badge"], 1, true);
		PlayerInventory.instance.AddItem(LevelItems.Get<Item>("Shield Badge"), 1, true);
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		PlayerInventory.instance.AddItem(GameData.items["Lion Badge"], 1, true);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		// The second waits behind the first on the banner.
		Assert.Contains("text AchievementTitle: \"SUATL_lionloot\"", host.Execute("look"));
		host.Run("wait 3.5");
		Assert.Contains("text AchievementTitle: \"SUATL_magictreasurejunk\"", host.Execute("look"));

		PlayerGameState state = PlayerGameState.instance;
		foreach (CharacterColor color in new[] { CharacterColor.Red, CharacterColor.Orange, CharacterColor.Yellow, CharacterColor.Green, CharacterColor.Blue, CharacterColor.Indigo })
			state.AddLight(color, false);
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_wellalwayssavetheday"));
		state.AddLight(CharacterColor.Violet, false);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_wellalwayssavetheday"));

		// Every active level must be perfected (its chest, its two doors, its two gems and its end); an inactive one does
		// not count.
		state.StartLevel(GameData.levels["Level1"], false);
		state.OpenChest("Chest", false);
		state.SolvePuzzleDoor("PuzzleDoor", false);
		state.SolvePuzzleDoor("GemDoor", false);
		state.CompleteEnvironmentGlint("BlueGem", false);
		state.CompleteEnvironmentGlint("OrangeGem", false);
		state.FinishLevel(GameData.levels["Level1"], false);
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_perfectporkchop"));
		GameData.levels["Level2"].isActive = false;
		state.FinishLevel(GameData.levels["Level1"], false);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_perfectporkchop"));

		SocialSystem.Authenticate(true);
		Assert.Contains("Achievements reported: SUATL_lionloot, SUATL_magictreasurejunk, SUATL_wellalwayssavetheday, SUATL_perfectporkchop", TestHost.Log());
	}

	/// <summary>The taps that the badge tutorial asks for: it has Garnet wear the first badge.</summary>
	static readonly string[] BadgeTutorial =
	{
		"touch 500 300", "wait 2", "tap PauseButton", "wait 1", "touch 500 300", "wait 1", "tap Badge0", "wait 1",
		"touch 500 300", "wait 1", "tap GarnetSlot1", "wait 3", "touch 500 300", "wait 1", "tap Resume", "wait 2"
	};
}
