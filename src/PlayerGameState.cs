using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's progress through the game: levels unlocked, started and finished, chapters
/// unlocked, lights gained, and per level the chests, events, doors, glints, triggers and
/// keys. Guid checks and changes apply to the active level. Each change is written
/// to the save data, and to disk when the call's save argument is true.
/// </summary>
public class PlayerGameState
{

#region Fields

	/// <summary>
	/// Raised after every change of the game state.
	/// </summary>
	public event System.Action Updated;

	/// <summary>
	/// Raised when a level is finished, after it is marked complete.
	/// </summary>
	public event System.Action<Level> LevelFinished;

	/// <summary>
	/// The lights that the bosses grant. Having them all is having all light.
	/// </summary>
	private static readonly CharacterColor[] _allLights = new CharacterColor[]
	{
		CharacterColor.Orange,
		CharacterColor.Yellow,
		CharacterColor.Green,
		CharacterColor.Blue,
		CharacterColor.Indigo,
		CharacterColor.Violet
	};

	private PlayerGameStateData _data = new PlayerGameStateData();
	private Level _activeLevel;
	private PlayerInventory _activeInventory;

	private static PlayerGameState _instance;

#endregion

#region Properties

	/// <summary>
	/// The game state, made on first use.
	/// </summary>
	public static PlayerGameState instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerGameState();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The level being played, or the one picked on the map to play next; null if none.
	/// </summary>
	public Level activeLevel
	{
		get
		{
			return _activeLevel;
		}
	}

	/// <summary>
	/// The saved progress of the active level, or null when there is no active level.
	/// </summary>
	public PlayerGameStateLevel activeLevelPlayerData
	{
		get
		{
			return GetPlayerLevelData(_activeLevel);
		}
	}

	/// <summary>
	/// The inventory in use: the main one, or a gauntlet's own. It is the main inventory until
	/// another is set.
	/// </summary>
	public PlayerInventory activeInventory
	{
		get
		{
			if (_activeInventory == null)
			{
				_activeInventory = PlayerInventory.instance;
			}
			return _activeInventory;
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Replaces the game state with loaded data (a null gives a new game's state).
	/// </summary>
	public void SetData(PlayerGameStateData data, bool save)
	{
		_data = data != null ? data : new PlayerGameStateData();
		Changed(save);
	}

	/// <summary>
	/// Back to a new game's state, with no active level. The save data is not touched; the caller
	/// clears it.
	/// </summary>
	public void ResetData()
	{
		_data = new PlayerGameStateData();
		_activeLevel = null;
		OnUpdated();
	}

	public void SetActiveInventory(PlayerInventory inventory)
	{
		_activeInventory = inventory;
	}

	public void SetActiveLevel(Level level)
	{
		_activeLevel = level;
	}

	/// <summary>
	/// Makes the level active and counts a start of it.
	/// </summary>
	public void StartLevel(Level level, bool save)
	{
		_activeLevel = level;
		PlayerGameStateLevel levelData = GetPlayerLevelData(level);
		if (levelData == null)
		{
			return;
		}

		levelData.isUnlocked = true;
		levelData.timesStarted++;
		Changed(save);
	}

	/// <summary>
	/// Marks the level complete and raises LevelFinished.
	/// </summary>
	public void FinishLevel(Level level, bool save)
	{
		PlayerGameStateLevel levelData = GetPlayerLevelData(level);
		if (levelData == null)
		{
			return;
		}

		levelData.isComplete = true;
		levelData.timesFinished++;
		Changed(save);

		if (LevelFinished != null)
		{
			LevelFinished(level);
		}
	}

	/// <summary>
	/// Unlocks the level of the database with that name.
	/// </summary>
	public void UnlockLevel(string levelName, bool save)
	{
		UnlockLevel(LevelDatabase.instance.levels.Find(l => l.name == levelName || l.levelName == levelName), save);
	}

	public void UnlockLevel(Level level, bool save)
	{
		PlayerGameStateLevel levelData = GetPlayerLevelData(level);
		if (levelData == null || levelData.isUnlocked)
		{
			return;
		}

		levelData.isUnlocked = true;
		Changed(save);
	}

	/// <summary>
	/// Levels unlocked by default are always unlocked; others once UnlockLevel (or StartLevel)
	/// has run for them.
	/// </summary>
	public bool IsLevelUnlocked(Level level)
	{
		if (level == null)
		{
			return false;
		}

		if (level.unlockedByDefault)
		{
			return true;
		}

		PlayerGameStateLevel levelData = FindLevelData(level.id);
		return levelData != null && levelData.isUnlocked;
	}

	public void UnlockChapter(LevelChapter chapter, bool save)
	{
		if (chapter == LevelChapter.None || IsChapterUnlocked(chapter))
		{
			return;
		}

		_data.unlockedChapters.Add(chapter);
		Changed(save);
	}

	/// <summary>
	/// The first chapter, A, is always unlocked; None never is.
	/// </summary>
	public bool IsChapterUnlocked(LevelChapter chapter)
	{
		if (chapter == LevelChapter.None)
		{
			return false;
		}
		return chapter == LevelChapter.A || _data.unlockedChapters.Contains(chapter);
	}

	/// <summary>
	/// The saved progress of a level, made when first asked for; null for a null level.
	/// </summary>
	public PlayerGameStateLevel GetPlayerLevelData(Level level)
	{
		if (level == null)
		{
			return null;
		}
		return GetOrAddLevelData(level.id);
	}

	/// <summary>
	/// The share of the level done, from 0 to 1: chests opened, secrets found (glints, hidden
	/// rooms, puzzle doors and unique items) and the level's completion, over the level's chests,
	/// secrets and 1. For example 3 of 4 chests, 1 of 2 secrets and complete gives 5/7.
	/// </summary>
	public float GetPlayerLevelProgress(Level level)
	{
		if (level == null)
		{
			return 0f;
		}

		PlayerGameStateLevel levelData = FindLevelData(level.id);
		if (levelData == null)
		{
			return 0f;
		}

		int secretsFound = levelData.environmentGlintsComplete.Count + levelData.hiddenRoomsEntered.Count + levelData.puzzleDoorsSolved.Count;
		for (int i = 0, count = level.uniqueItemGUIDs.Count; i < count; i++)
		{
			if (levelData.otherTriggers.Contains(level.uniqueItemGUIDs[i]))
			{
				secretsFound++;
			}
		}

		int found = levelData.chestsOpened.Count + secretsFound + (levelData.isComplete ? 1 : 0);
		int total = level.chestCount + level.hiddenRoomCount + level.otherSecretsCount + 1;

		return Mathf.Clamp01((float)found / total);
	}

	public void AddLight(CharacterColor color, bool save)
	{
		if (_data.lights.Contains(color))
		{
			return;
		}

		_data.lights.Add(color);
		Changed(save);
	}

	public bool HasLight(CharacterColor color)
	{
		return _data.lights.Contains(color);
	}

	/// <summary>
	/// True once every boss light, Orange to Violet, has been gained.
	/// </summary>
	public bool HasAllLight()
	{
		for (int i = 0; i < _allLights.Length; i++)
		{
			if (!_data.lights.Contains(_allLights[i]))
			{
				return false;
			}
		}
		return true;
	}

	public void OpenChest(string guid, bool save)
	{
		AddGuid(ActiveLevelData().chestsOpened, guid, save);
	}

	public bool IsChestOpen(string guid)
	{
		return ActiveLevelData().chestsOpened.Contains(guid);
	}

	public void CompleteRoomEvent(string guid, bool save)
	{
		AddGuid(ActiveLevelData().roomEventsCompleted, guid, save);
	}

	public bool IsRoomEventCompleted(string guid)
	{
		return ActiveLevelData().roomEventsCompleted.Contains(guid);
	}

	public void UnlockLightDoor(string guid, bool save)
	{
		AddGuid(ActiveLevelData().lightDoorsUnlocked, guid, save);
	}

	public bool IsLightDoorUnlocked(string guid)
	{
		return ActiveLevelData().lightDoorsUnlocked.Contains(guid);
	}

	public void SolvePuzzleDoor(string guid, bool save)
	{
		AddGuid(ActiveLevelData().puzzleDoorsSolved, guid, save);
	}

	public bool IsPuzzleDoorSolved(string guid)
	{
		return ActiveLevelData().puzzleDoorsSolved.Contains(guid);
	}

	public void CompleteEnvironmentGlint(string guid, bool save)
	{
		AddGuid(ActiveLevelData().environmentGlintsComplete, guid, save);
	}

	public bool IsEnvironmentGlintComplete(string guid)
	{
		return ActiveLevelData().environmentGlintsComplete.Contains(guid);
	}

	public void SetTrigger(string guid, bool save)
	{
		AddGuid(ActiveLevelData().otherTriggers, guid, save);
	}

	public bool IsTriggerSet(string guid)
	{
		return ActiveLevelData().otherTriggers.Contains(guid);
	}

	/// <summary>
	/// The key counts saved for the active level.
	/// </summary>
	public Dictionary<KeyType, int> GetKeys()
	{
		Dictionary<KeyType, int> keys = new Dictionary<KeyType, int>();
		List<int> saved = ActiveLevelData().keys;
		for (int i = 0, count = saved.Count; i < count; i++)
		{
			if (saved[i] > 0)
			{
				keys[(KeyType)i] = saved[i];
			}
		}
		return keys;
	}

	/// <summary>
	/// Saves the key counts for the active level.
	/// </summary>
	public void SetKeys(Dictionary<KeyType, int> keys, bool save)
	{
		List<int> saved = ActiveLevelData().keys;
		saved.Clear();
		foreach (KeyValuePair<KeyType, int> pair in keys)
		{
			int index = (int)pair.Key;
			while (saved.Count <= index)
			{
				saved.Add(0);
			}
			saved[index] = pair.Value;
		}
		Changed(save);
	}

	/// <summary>
	/// The data the guid checks use: the active level's, or, with no active level, the entry
	/// with an empty id.
	/// </summary>
	private PlayerGameStateLevel ActiveLevelData()
	{
		return GetOrAddLevelData(_activeLevel != null ? _activeLevel.id : string.Empty);
	}

	private PlayerGameStateLevel FindLevelData(string levelId)
	{
		for (int i = 0, count = _data.levels.Count; i < count; i++)
		{
			if (_data.levels[i].levelId == levelId)
			{
				return _data.levels[i];
			}
		}
		return null;
	}

	private PlayerGameStateLevel GetOrAddLevelData(string levelId)
	{
		PlayerGameStateLevel levelData = FindLevelData(levelId);
		if (levelData == null)
		{
			levelData = new PlayerGameStateLevel();
			levelData.levelId = levelId;
			_data.levels.Add(levelData);
		}
		return levelData;
	}

	private void AddGuid(List<string> list, string guid, bool save)
	{
		if (string.IsNullOrEmpty(guid) || list.Contains(guid))
		{
			return;
		}

		list.Add(guid);
		Changed(save);
	}

	/// <summary>
	/// Writes the state into the save data (to disk when save is true) and raises Updated.
	/// </summary>
	private void Changed(bool save)
	{
		SaveUtility.SavePlayerGameStateData(_data, save);
		OnUpdated();
	}

	private void OnUpdated()
	{
		if (Updated != null)
		{
			Updated();
		}
	}

#endregion

}
