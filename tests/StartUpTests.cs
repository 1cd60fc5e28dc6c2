using UnityEngine;
using Xunit;

/// <summary>Job: scene 0 loads the save, restores the progress, and only then lets the title scene in.</summary>
public class StartUpTests
{
	[Fact]
	public void LoadsTheSaveRestoresProgressThenLetsTheTitleIn()
	{
		string data = TestHost.NewDataPath();
		TestHost.Start(data, 2);
		SaveUtility.SetInt("item_1", 3);
		SaveUtility.SetInt("maxCurrency", 150);
		SaveUtility.SetInt("currency", 120);
		SaveUtility.SetInt("GameStatistics_numPrismCreaturesKilled", 7);
		PlayerGameStateData state = new PlayerGameStateData();
		state.levels.Add(new PlayerGameStateLevel { levelId = "Level2", isUnlocked = true });
		state.lights.Add(CharacterColor.Red);
		SaveUtility.SavePlayerGameStateData(state, true);

		GameHost host = TestHost.Start(data, 0.5f);
		Assert.StartsWith("scene: 0 GamePreparation", host.Execute("look"));
		Assert.Null(Object.FindObjectOfType<TitleScreenController>());
		Assert.Equal(0, PlayerInventory.instance.currency);

		host.Wait(1);
		Assert.StartsWith("scene: 1 TitleScreen", host.Execute("look"));
		Assert.Equal(3, PlayerInventory.instance.GetNumItems(GameData.items["Heal Potion"]));
		Assert.Equal(120, PlayerInventory.instance.currency);
		Assert.Equal(150, PlayerInventory.instance.maxCurrency);
		Assert.Equal(7, GameStatistics.numPrismCreaturesKilled);
		Assert.True(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level2"]));
		// The title read the restored state when it started: the red light shows.
		Assert.True(Object.FindObjectOfType<TitleScreenController>().redLight.activeSelf);
		Assert.Contains("Upsight.requestAppOpen", TestHost.Log());
	}

	[Fact]
	public void SavesItCannotTakeAsTheyAreAreMendedOrDropped()
	{
		string data = TestHost.NewDataPath();
		TestHost.Start(data, 0);
		PlayerPrefs.SetString("GameSaveData", "not a save");

		TestHost.Start(data, 2);
		Assert.Contains("Warning: Could not read saved GameSaveData", TestHost.Log());
		Assert.Equal(0, PlayerInventory.instance.currency);
		Assert.Equal(100, PlayerInventory.instance.maxCurrency);

		// An older record keeps its values and is written back under the current version; an item saved at 0 stays
		// out of the inventory, and a currency above the wallet is cut to it.
		PlayerPrefs.SetString("GameSaveData", "<GameSaveData><version>0</version><ints>"
			+ "<IntValue><key>item_1</key><value>0</value></IntValue><IntValue><key>item_2</key><value>1</value></IntValue>"
			+ "<IntValue><key>maxCurrency</key><value>50</value></IntValue><IntValue><key>currency</key><value>80</value></IntValue>"
			+ "</ints><strings /></GameSaveData>");
		GameHost host = TestHost.Start(data, 2);
		Assert.Contains("Save data upgraded from version 0 to 1", TestHost.Log());
		Assert.Contains("<version>1</version>", PlayerPrefs.GetString("GameSaveData"));
		Assert.EndsWith("inventory: Power Badge x1", host.Execute("look"));
		Assert.Equal(50, PlayerInventory.instance.currency);
	}
}
