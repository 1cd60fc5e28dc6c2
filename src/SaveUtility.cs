using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The game's save data: keyed int and string values held in memory and stored through
/// PlayerPrefs as one GameSaveData record. Set* calls change the values in memory and, when their
/// save argument is true, write them to disk at once; Save writes everything. Characters' level,
/// stats and badges and the player's game state are kept as keyed values too.
/// </summary>
public class SaveUtility : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The record written to PlayerPrefs: the version it was saved with and every keyed value.
	/// </summary>
	[System.Serializable]
	public class GameSaveData
	{
		/// <summary>
		/// The version of the save format that this build writes. Older saves are upgraded when
		/// loaded.
		/// </summary>
		public const int saveVersion = 1;

		public int version = saveVersion;
		public List<IntValue> ints = new List<IntValue>();
		public List<StringValue> strings = new List<StringValue>();
	}

	[System.Serializable]
	public class IntValue
	{
		public string key;
		public int value;
	}

	[System.Serializable]
	public class StringValue
	{
		public string key;
		public string value;
	}

	/// <summary>
	/// The PlayerPrefs key the GameSaveData record is stored under.
	/// </summary>
	public const string SAVE_KEY = "GameSaveData";

	private static Dictionary<string, int> _ints = new Dictionary<string, int>();
	private static Dictionary<string, string> _strings = new Dictionary<string, string>();
	private static bool _isLoaded = false;

	private static SaveUtility _instance;

#endregion

#region Properties

	/// <summary>
	/// The object that runs the save coroutines, made on first use and kept across scenes.
	/// </summary>
	public static SaveUtility instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("SaveUtility");
				_instance = go.AddComponent<SaveUtility>();
			}
			return _instance;
		}
	}

#endregion

#region Custom Methods

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Reads the save data from PlayerPrefs, upgrading an older version, and ends the frame after.
	/// </summary>
	public IEnumerator LoadGame()
	{
		Load();
		yield return null;
	}

	public static bool HasKey(string key)
	{
		EnsureLoaded();
		return _ints.ContainsKey(key) || _strings.ContainsKey(key);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		EnsureLoaded();
		int value;
		return _ints.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value, bool save = false)
	{
		EnsureLoaded();
		_ints[key] = value;
		if (save)
		{
			Save();
		}
	}

	public static string GetString(string key, string defaultValue = "")
	{
		EnsureLoaded();
		string value;
		return _strings.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static void SetString(string key, string value, bool save = false)
	{
		EnsureLoaded();
		_strings[key] = value;
		if (save)
		{
			Save();
		}
	}

	/// <summary>
	/// Clears every value, in memory and in PlayerPrefs (so other PlayerPrefs keys go too).
	/// </summary>
	public static void DeleteAll()
	{
		_ints.Clear();
		_strings.Clear();
		_isLoaded = true;
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Writes every value to PlayerPrefs, and PlayerPrefs to disk.
	/// </summary>
	public static void Save()
	{
		EnsureLoaded();

		GameSaveData data = new GameSaveData();
		foreach (KeyValuePair<string, int> pair in _ints)
		{
			IntValue entry = new IntValue();
			entry.key = pair.Key;
			entry.value = pair.Value;
			data.ints.Add(entry);
		}
		foreach (KeyValuePair<string, string> pair in _strings)
		{
			StringValue entry = new StringValue();
			entry.key = pair.Key;
			entry.value = pair.Value;
			data.strings.Add(entry);
		}

		PlayerPrefs.SetString(SAVE_KEY, ToXml(data));
		PlayerPrefs.Save();
	}

	public static CharacterLevelData LoadCharacterLevelData(Character character)
	{
		return FromXml<CharacterLevelData>(GetString(CharacterKey(character, "level"), null));
	}

	/// <summary>
	/// The saved stats, or null when none are saved yet.
	/// </summary>
	public static CharacterStatsData LoadCharacterStatsData(Character character)
	{
		return FromXml<CharacterStatsData>(GetString(CharacterKey(character, "stats"), null));
	}

	public static CharacterBadgesData LoadCharacterBadgesData(Character character)
	{
		return FromXml<CharacterBadgesData>(GetString(CharacterKey(character, "badges"), null));
	}

	/// <summary>
	/// Keeps the character's level, stats and badges.
	/// </summary>
	public static void SaveCharacter(PlayerCharacter playerCharacter, bool save)
	{
		SaveCharacterLevel(playerCharacter, false);
		SaveCharacterStats(playerCharacter, false);
		SaveCharacterBadges(playerCharacter, false);
		if (save)
		{
			Save();
		}
	}

	public static void SaveCharacterLevel(PlayerCharacter playerCharacter, bool save)
	{
		SetString(CharacterKey(playerCharacter.character, "level"), ToXml(playerCharacter.level.data), save);
	}

	public static void SaveCharacterStats(PlayerCharacter playerCharacter, bool save)
	{
		SetString(CharacterKey(playerCharacter.character, "stats"), ToXml(playerCharacter.battleChar.stats.data), save);
	}

	public static void SaveCharacterBadges(PlayerCharacter playerCharacter, bool save)
	{
		SetString(CharacterKey(playerCharacter.character, "badges"), ToXml(playerCharacter.battleChar.badges.data), save);
	}

	/// <summary>
	/// The saved game state, or null for a new game.
	/// </summary>
	public static PlayerGameStateData LoadPlayerGameStateData()
	{
		return FromXml<PlayerGameStateData>(GetString("playerGameState", null));
	}

	public static void SavePlayerGameStateData(PlayerGameStateData data, bool save)
	{
		SetString("playerGameState", ToXml(data), save);
	}

	private static string CharacterKey(Character character, string part)
	{
		return "character_" + character + "_" + part;
	}

	private static void EnsureLoaded()
	{
		if (!_isLoaded)
		{
			Load();
		}
	}

	/// <summary>
	/// Fills the values from the record in PlayerPrefs. A missing or unreadable record gives a
	/// new game; an older version is upgraded to this one.
	/// </summary>
	private static void Load()
	{
		_ints.Clear();
		_strings.Clear();
		_isLoaded = true;

		GameSaveData data = FromXml<GameSaveData>(PlayerPrefs.GetString(SAVE_KEY, string.Empty));
		if (data == null)
		{
			return;
		}

		for (int i = 0, count = data.ints.Count; i < count; i++)
		{
			_ints[data.ints[i].key] = data.ints[i].value;
		}
		for (int i = 0, count = data.strings.Count; i < count; i++)
		{
			_strings[data.strings[i].key] = data.strings[i].value;
		}

		if (data.version < GameSaveData.saveVersion)
		{
			// Version 1 is the first format, so there is nothing to convert yet: the values are
			// kept and written back under the current version.
			Debug.Log("Save data upgraded from version " + data.version + " to " + GameSaveData.saveVersion);
			Save();
		}
		else if (data.version > GameSaveData.saveVersion)
		{
			Debug.LogWarning("Save data version " + data.version + " is newer than " + GameSaveData.saveVersion);
		}
	}

	private static string ToXml<T>(T value)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringWriter writer = new StringWriter())
		{
			serializer.Serialize(writer, value);
			return writer.ToString();
		}
	}

	/// <summary>
	/// Null for an empty or unreadable text.
	/// </summary>
	private static T FromXml<T>(string xml) where T : class
	{
		if (string.IsNullOrEmpty(xml))
		{
			return null;
		}

		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StringReader reader = new StringReader(xml))
			{
				return serializer.Deserialize(reader) as T;
			}
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Could not read saved " + typeof(T).Name + ": " + e.Message);
			return null;
		}
	}

#endregion

}
