using UnityEngine;
using Xunit;

/// <summary>Job: the pause button opens the pause screen: resume, restart, quit to the title, stats and badges.</summary>
public class PauseTests
{
	[Fact]
	public void PauseScreenResumesRestartsTheLevelAndQuitsToTheTitle()
	{
		GameHost host = LevelStart.Start();
		host.Run("tap PauseButton");
		Assert.Equal(0, Time.timeScale);
		string look = host.Execute("look");
		Assert.Contains("Resume", look);
		Assert.Contains("GarnetHP: \"20/20\"", look);
		Assert.Contains("AmethystLevel: \"1\"", look);
		Assert.DoesNotContain("PauseButton", look);

		host.Run("tap Resume", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(GUICamera.instance.pauseScreen.gameObject.activeSelf);
		Assert.Contains("PauseButton", host.Execute("look"));

		host.Run("drag 800 400 200 400", "wait 7");
		Assert.Equal("SoundRoom", GameController.instance.curRoom.name);
		host.Run("tap PauseButton", "tap Retry", "wait 6");
		Assert.Equal(1, Time.timeScale);
		Assert.StartsWith("scene: 3 Level1", host.Execute("look"));
		Assert.Equal("StartRoom", GameController.instance.curRoom.name);
		// The swipe tutorial, done once, is not shown again.
		Assert.DoesNotContain(TestHost.Text("TUTORIAL_BATTLE_1"), host.Execute("look"));

		host.Run("tap PauseButton", "tap Exit", "wait 4");
		Assert.StartsWith("scene: 1 TitleScreen", host.Execute("look"));
		Assert.True(GameController.instance == null);
	}
}
