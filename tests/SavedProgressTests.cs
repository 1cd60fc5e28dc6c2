/*
 * Checks that progress written with the save flag set survives a restart of the host on the same
 * data path, and that changes not written are lost. Each test makes a fresh data path and starts
 * the host. It changes the inventory, level state, statistics or a character through their own
 * calls, then starts the host again on that path and reads the values back.
 */
using UnityEngine;
using Xunit;

/// <summary>Job: what the jobs change is saved through SaveUtility and comes back when the game starts again.</summary>
public class SavedProgressTests
{
	[Fact]
	public void ProgressIsSavedAndComesBackOnTheNextStart()
	{
		string data = TestHost.NewDataPath();
		GameHost host = TestHost.Start(data, 2);
		// A fresh data path starts with an empty inventory and a wallet of 100.
		Assert.EndsWith("currency: 0/100\ninventory:", host.Execute("look"));
		Level level1 = GameData.levels["Level1"], level2 = GameData.levels["Level2"];
		Assert.True(PlayerGameState.instance.IsLevelUnlocked(level1));
		Assert.False(PlayerGameState.instance.IsLevelUnlocked(level2));

		PlayerInventory inventory = PlayerInventory.instance;
		inventory.AddItem(GameData.items["Heal Potion"], 2, true);
		inventory.AddItem(GameData.items["Lion Badge"], 1, true);
		inventory.SetMaxCurrency(200, true);
		inventory.AddCurrency(150, true);
		PlayerGameState state = PlayerGameState.instance;
		state.StartLevel(level1, true);
		state.OpenChest("chest-1", true);
		state.CompleteRoomEvent("event-1", true);
		state.FinishLevel(level1, true);
		state.UnlockLevel("Level2", true);
		GameStatistics.numPrismCreaturesKilled = 4;
		PlayerCharacter steven = Steven();
		// The level, stats and badge data are set directly on the data objects, and SaveCharacter
		// writes all of them in one call.
		steven.level.data.level = 3;
		steven.level.data.xp = 120;
		steven.battleChar.stats.data.attack = 5;
		steven.battleChar.badges.data.badges.Add(68);
		SaveUtility.SaveCharacter(steven, true);

		host = TestHost.Start(data, 2);
		Assert.Contains("currency: 150/200\ninventory: Heal Potion x2, Lion Badge x1", host.Execute("look"));
		state = PlayerGameState.instance;
		Assert.True(state.IsLevelUnlocked(level2));
		Assert.True(state.GetPlayerLevelData(level1).isComplete);
		// The chest and the room event were recorded after StartLevel(level1), so Level1 is made
		// the active level before they are queried.
		state.SetActiveLevel(level1);
		Assert.True(state.IsChestOpen("chest-1"));
		Assert.True(state.IsRoomEventCompleted("event-1"));
		Assert.False(state.IsChestOpen("chest-2"));
		Assert.Equal(4, GameStatistics.numPrismCreaturesKilled);
		Assert.Equal(3, SaveUtility.LoadCharacterLevelData(Character.Steven).level);
		Assert.Equal(120, SaveUtility.LoadCharacterLevelData(Character.Steven).xp);
		Assert.Equal(5, SaveUtility.LoadCharacterStatsData(Character.Steven).attack);
		Assert.Equal(new[] { 68 }, SaveUtility.LoadCharacterBadgesData(Character.Steven).badges);
		// Garnet was never saved, so no level data is loaded for him.
		Assert.Null(SaveUtility.LoadCharacterLevelData(Character.Garnet));
	}

	[Fact]
	public void OnlyWhatIsWrittenToDiskSurvivesAndUsedUpItemsStayGone()
	{
		string data = TestHost.NewDataPath();
		TestHost.Start(data, 2);
		Item potion = GameData.items["Heal Potion"];
		PlayerInventory.instance.AddItem(potion, 2, true);
		// Removing 5 of the 2 potions held leaves a count of 0, not a negative one.
		PlayerInventory.instance.RemoveItem(potion, 5, true);
		// Passed false, this currency is never written, so the restart shows 0.
		PlayerInventory.instance.AddCurrency(30, false);

		GameHost host = TestHost.Start(data, 2);
		Assert.EndsWith("currency: 0/100\ninventory:", host.Execute("look"));
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(potion));
	}

	/// <summary>A party member with a level, stats and badge slots, as the levels' scenes hold it (asleep).</summary>
	static PlayerCharacter Steven()
	{
		GameObject go = new GameObject("Steven");
		// Deactivating the object before adding components keeps Unity from running their Awake
		// and Start.
		go.SetActive(false);
		PlayerCharacter pc = go.AddComponent<PlayerCharacter>();
		pc.character = Character.Steven;
		pc.level = go.AddComponent<CharacterLevel>();
		pc.battleChar = go.AddComponent<BattleCharacter>();
		pc.battleChar.stats = go.AddComponent<CharacterStats>();
		pc.battleChar.badges = go.AddComponent<CharacterBadges>();
		return pc;
	}
}
