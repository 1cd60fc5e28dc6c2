using UnityEngine;
using Xunit;

/// <summary>Job: SocialWatcher unlocks the achievements its handlers check, and the banner shows each one unlocked.</summary>
public class AchievementsTests
{
	[Fact]
	public void GettingTheLionBadgeUnlocksLionsLootAndTheBannerShowsIt()
	{
		GameHost host = TestHost.Start(null, 2);
		PlayerInventory.instance.AddItem(GameData.items["Lion Badge"], 1, true);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_lionloot"));
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk"));
		Assert.Contains("text AchievementTitle: \"SUATL_lionloot\"", host.Execute("look"));

		host.Run("wait 3.5");
		Assert.DoesNotContain("AchievementTitle", host.Execute("look"));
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
}
