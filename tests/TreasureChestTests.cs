using UnityEngine;
using Xunit;

/// <summary>Job: a chest opens on a tap and its loot goes to the inventory once; its key opens the light door.</summary>
public class TreasureChestTests
{
	const string toChestRoom = "drag 800 400 200 400";

	static GameHost ToChestRoom(string data = null)
	{
		GameHost host = LevelStart.Start("Level1", data);
		host.Run(toChestRoom, "wait 7", toChestRoom, "wait 2");
		Assert.Equal("ChestRoom", GameController.instance.curRoom.name);
		return host;
	}

	[Fact]
	public void ChestOpensOnATapItsItemsAndKeyGoToTheInventoryAndTheKeyOpensTheLightDoor()
	{
		GameHost host = ToChestRoom();
		PlayerInventory inventory = PlayerInventory.instance;
		// The chest room's event waits for the chest, so the party cannot leave yet.
		host.Run(toChestRoom, "wait 2");
		Assert.Equal("ChestRoom", GameController.instance.curRoom.name);

		host.Run("tap Chest", "wait 10");
		Assert.Contains("Sound: sfx_chest_open", TestHost.Log());
		Assert.Equal(2, inventory.GetNumItems(GameData.items["Heal Potion"]));
		Assert.Equal(1, inventory.GetNumKeys(KeyType.Light));
		Assert.True(PlayerGameState.instance.IsChestOpen("ChestRoom/Chest"));
		Assert.StartsWith("no such item", host.Execute("tap Chest"));

		// The light door keeps the east exit shut until the key opens it.
		host.Run(toChestRoom, "wait 2", toChestRoom, "wait 2");
		Assert.Equal("DoorRoom", GameController.instance.curRoom.name);
		host.Run("tap LightDoor", "wait 2");
		Assert.Equal(0, inventory.GetNumKeys(KeyType.Light));
		Assert.True(PlayerGameState.instance.IsLightDoorUnlocked("DoorRoom/LightDoor"));
		host.Run(toChestRoom, "wait 3");
		Assert.Equal("EndRoom", GameController.instance.curRoom.name);
	}

	[Fact]
	public void AnOpenedChestStaysOpenAndGivesNothingTwiceAndADoorWithoutAKeyStaysShut()
	{
		string data = TestHost.NewDataPath();
		GameHost host = ToChestRoom(data);
		host.Run("tap Chest", "wait 10");

		// Played again: the chest is open, its items are not given again, and the key it gave is owed again.
		host = ToChestRoom(data);
		TreasureChest chest = Object.FindObjectOfType<TreasureChest>();
		Assert.True(chest.isOpen);
		host.Run("tap Chest", "wait 10");
		Assert.Equal(2, PlayerInventory.instance.GetNumItems(GameData.items["Heal Potion"]));
		Assert.Equal(1, PlayerInventory.instance.GetNumKeys(KeyType.Light));

		// Without a key, tapping the door only makes Steven shrug.
		PlayerInventory.instance.RemoveKey(KeyType.Light, 1, false);
		host.Run(toChestRoom, "wait 2", "tap LightDoor");
		Assert.Equal("shrug", GameController.instance.leader.animator.currentClip.name);
		Assert.False(PlayerGameState.instance.IsLightDoorUnlocked("DoorRoom/LightDoor"));
		host.Run(toChestRoom, "wait 3");
		Assert.Equal("DoorRoom", GameController.instance.curRoom.name);
	}
}
