using UnityEngine;
using Xunit;

/// <summary>
/// Job: gems found in Level 1's rooms go into the inventory; tapping an arm of the gem door puts the gem of its colour
/// in it (Steven shrugs when he has none), and the door opens once both arms hold theirs.
/// </summary>
public class GemDoorTests
{
	[Fact]
	public void GemsFoundInTheLevelFillTheGemDoorsArmsAndOpenIt()
	{
		GameHost host = LevelStart.Start();
		GameController game = GameController.instance;
		Item blue = LevelItems.Get<Item>("Blue Gem"), orange = LevelItems.Get<Item>("Orange Gem");
		host.Run("drag 800 400 200 400", "wait 7", "tap BlueGem", "wait 6");
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(blue));
		Assert.True(PlayerGameState.instance.IsEnvironmentGlintComplete("SoundRoom/BlueGem"));
		host.Run(PuzzleDoorTests.north, "wait 2", "drag 200 400 800 400", "wait 2");
		Assert.Equal("GemDoorRoom", game.curRoom.name);

		// Without the orange gem, its arm makes Steven shrug; the blue gem goes into its arm.
		host.Run("tap Arm2");
		Assert.Equal("shrug", game.leader.animator.currentClip.name);
		host.Run("wait 2", "tap Arm4", "wait 4");
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(blue));
		Assert.Contains("Sound: sfx_stage_puzzledoor_gemstoneplace", TestHost.Log());
		Assert.False(PlayerGameState.instance.IsPuzzleDoorSolved("GemDoorRoom/GemDoor"));
		host.Run(PuzzleDoorTests.north, "wait 2");
		Assert.Equal("GemDoorRoom", game.curRoom.name);

		// The orange gem lies in the puzzle door's room; used from the backpack there, no arm takes it and it comes back.
		host.Run("drag 800 400 200 400", "wait 2", "tap OrangeGem", "wait 6");
		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("Orange Gem");
		host.TapAction("Orange Gem");
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(orange));
		Assert.Equal("shrug", game.leader.animator.currentClip.name);

		// In its arm it completes the door, which is saved as solved and opens the way north.
		host.Run("wait 3", "drag 200 400 800 400", "wait 2", "tap Arm2", "wait 6");
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(orange));
		Assert.True(PlayerGameState.instance.IsPuzzleDoorSolved("GemDoorRoom/GemDoor"));
		host.Run(PuzzleDoorTests.north, "wait 2");
		Assert.Equal("VaultRoom", game.curRoom.name);
	}
}
