using Xunit;

/// <summary>Job: the puzzle door opens when its platforms are tapped in the key's order, and stays shut otherwise.</summary>
public class PuzzleDoorTests
{
	/// <summary>A swipe that takes the party to the room north (the finger moves down).</summary>
	public const string north = "drag 500 600 500 200";

	/// <summary>Starts level 1 and goes to the puzzle door's room.</summary>
	public static GameHost ToPuzzleRoom()
	{
		GameHost host = LevelStart.Start();
		host.Run("drag 800 400 200 400", "wait 7", north, "wait 2");
		Assert.Equal("PuzzleRoom", GameController.instance.curRoom.name);
		return host;
	}

	[Fact]
	public void DoorStaysShutOnAWrongOrderAndOpensWhenThePlatformsFollowTheKey()
	{
		GameHost host = ToPuzzleRoom();
		host.Run(north, "wait 2");
		Assert.Equal("PuzzleRoom", GameController.instance.curRoom.name);

		host.Run("tap Platform2", "tap Platform1", "tap Platform3", "wait 2");
		Assert.Contains("Sound: sfx_stage_puzzledoor_wrong", TestHost.Log());
		Assert.False(PlayerGameState.instance.IsPuzzleDoorSolved("PuzzleRoom/PuzzleDoor"));
		host.Run(north, "wait 2");
		Assert.Equal("PuzzleRoom", GameController.instance.curRoom.name);

		host.Run("tap Platform1", "tap Platform2", "tap Platform3", "wait 6");
		Assert.Contains("Sound: sfx_stage_puzzledoor_solved", TestHost.Log());
		Assert.True(PlayerGameState.instance.IsPuzzleDoorSolved("PuzzleRoom/PuzzleDoor"));
		host.Run(north, "wait 2");
		Assert.Equal("PoolRoom", GameController.instance.curRoom.name);
	}
}
