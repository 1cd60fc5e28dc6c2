/*
 * Checks that a host started on scene zero reports that scene, runs frames on a wait, answers
 * unknown taps and commands, and sets its quit flag.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void StartsSceneZeroRunsFramesAndAnswersCommands()
	{
		GameHost host = TestHost.Start(null, 0);
		Assert.StartsWith("scene: 0 GamePreparation", host.Execute("look"));
		int frame = Time.frameCount;
		Assert.Equal("", host.Execute("wait 1"));
		// A one-second wait runs exactly 30 frames.
		Assert.Equal(frame + 30, Time.frameCount);
		Assert.StartsWith("no such item", host.Execute("tap Nothing"));
		Assert.StartsWith("commands:", host.Execute("jump"));
		host.Execute("quit");
		Assert.True(host.Quit);
	}
}
