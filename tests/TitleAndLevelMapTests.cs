/*
 * Drives the game as a player would, by feeding text commands to the host: taps on named items,
 * timed waits and "look", which reports the scene and what can be tapped. The first test starts
 * from an empty save and checks that only the first chapter and its first level can be reached,
 * and that picking that level sets the active level and moves to the loading screen. The second
 * test writes progress into the shared player state before opening the map, then checks the marks
 * the map shows and that it closes back to the title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: the title opens the level map, which shows the progress and loads an unlocked level through the loading screen.</summary>
public class TitleAndLevelMapTests
{
	[Fact]
	public void TheMapLoadsAnUnlockedLevelThroughTheLoadingScreenAndNotALockedOne()
	{
		// A null path gives a new empty save folder, so no progress carries over from other tests.
		GameHost host = TestHost.Start(null, 2);
		host.Run("tap TapToStart", "wait 1.1");
		string look = host.Execute("look");
		Assert.Contains("ChapterA", look);
		Assert.Null(GameHost.FindItem("ChapterB"));
		Assert.DoesNotContain("TapToStart", look);
		LevelMap map = Object.FindObjectOfType<TitleScreenController>().levelMap;
		// Index 1 is the second chapter: a black sprite and hidden progress text are what a locked
		// chapter shows.
		Assert.Equal(Color.black, map.chapterButtons[1].sprite.color);
		Assert.False(map.chapterButtons[1].progressText.gameObject.activeSelf);

		host.Run("tap ChapterA", "wait 1");
		LevelSelectButton level2 = map.chapterButtons[0].levelSelectPage.levelButtons[1];
		Assert.Equal("levelselect_locked_levelbutton_2", level2.frontSprite.CurrentSprite.name);
		// A locked level is not tappable: the host answers "no such item", and the scene and
		// active level stay unchanged.
		Assert.StartsWith("no such item", host.Execute("tap Level2"));
		Assert.StartsWith("scene: 1 TitleScreen", host.Execute("look"));
		Assert.Null(PlayerGameState.instance.activeLevel);

		host.Run("tap Level1");
		// Checked right after the tap, before any wait: the active level is set as the loading
		// screen comes up, and its log line follows after 0.2 seconds.
		Assert.StartsWith("scene: 2 LoadingScreen", host.Execute("look"));
		Assert.Equal(GameData.levels["Level1"], PlayerGameState.instance.activeLevel);
		host.Run("wait 0.2");
		Assert.Contains("Loading Level1", TestHost.Log());
	}

	[Fact]
	public void TheMapShowsCompletionNewContentAndTheLevelBeingPlayedAndClosesBackToTheTitle()
	{
		GameHost host = TestHost.Start(null, 2);
		PlayerGameState state = PlayerGameState.instance;
		Level level1 = GameData.levels["Level1"];
		// The progress is written before the title is tapped, so the map is built from it when it
		// opens.
		state.StartLevel(level1, false);
		state.OpenChest("Chest", false);
		state.SolvePuzzleDoor("PuzzleDoor", false);
		state.SolvePuzzleDoor("GemDoor", false);
		state.CompleteEnvironmentGlint("BlueGem", false);
		state.CompleteEnvironmentGlint("OrangeGem", false);
		state.FinishLevel(level1, false);
		state.UnlockLevel("Level2", false);
		state.UnlockChapter(LevelChapter.BlueSeaSpire, false);
		SocialSystem.UnlockAchievementId("SUATL_perfectporkchop");

		host.Run("tap TapToStart", "wait 1.1");
		LevelMap map = Object.FindObjectOfType<TitleScreenController>().levelMap;
		Assert.NotNull(GameHost.FindItem("ChapterB"));
		Assert.Equal("50%", map.chapterButtons[0].progressText.text);
		Assert.NotNull(map.chapterButtons[0].GetComponentInChildren<ExclamationMark>());
		Assert.Null(map.chapterButtons[1].GetComponentInChildren<ExclamationMark>());
		Assert.NotEqual(Color.white, map.stevenSketchTint.tintColor);

		host.Run("tap ChapterA", "wait 1");
		// The same button objects are kept to check them again after the map reopens.
		LevelSelectButton[] buttons = map.chapterButtons[0].levelSelectPage.levelButtons.ToArray();
		Assert.True(buttons[0].iconSprite.gameObject.activeSelf);
		Assert.Null(buttons[0].GetComponentInChildren<ExclamationMark>());
		Assert.NotNull(buttons[0].GetComponentInChildren<LevelMapStevenHead>());
		Assert.False(buttons[1].iconSprite.gameObject.activeSelf);
		Assert.NotNull(buttons[1].GetComponentInChildren<ExclamationMark>());
		Assert.Contains("Level2", host.Execute("look"));

		// Back to the chapters, then home: the map closes after its outro and the title takes taps again.
		host.Run("tap StageBackButton", "tap HomeButton", "wait 1.1");
		Assert.False(map.gameObject.activeSelf);
		Assert.Contains("TapToStart", host.Execute("look"));
		Assert.StartsWith("scene: 1 TitleScreen", host.Execute("look"));
		// Opened again, the page shows one head.
		host.Run("tap TapToStart", "wait 1.1", "tap ChapterA", "wait 1");
		// Only active heads are counted: reopening the page must not leave a second one on the
		// played level.
		Assert.Single(buttons[0].GetComponentsInChildren<LevelMapStevenHead>(false));
		// Leaving by the chapter back button must also return the title to taking taps.
		host.Run("tap StageBackButton", "tap ChapterBackButton", "wait 1.1");
		Assert.Contains("TapToStart", host.Execute("look"));
	}
}
