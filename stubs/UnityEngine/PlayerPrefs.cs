// Stand-in for the engine's (UnityEngine's) PlayerPrefs: keyed ints and strings kept in a JSON file in
// Application.persistentDataPath, read when first used (and again when that folder changes) and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps ints and strings in memory, and each SetInt, SetString and DeleteAll writes the whole
	/// file at once, unlike the engine, which holds changes until Save or quit.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";

		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store _store;
		static string _loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Store Data
		{
			get
			{
				if (_store == null || _loadedFrom != Application.persistentDataPath)
				{
					_loadedFrom = Application.persistentDataPath;
					_store = null;
					try { if (File.Exists(FilePath)) _store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)); }
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
					if (_store == null) _store = new Store();
				}
				return _store;
			}
		}

		/// <summary>Writes every key to the file.</summary>
		public static void Save()
		{
			Store data = Data;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}

		static void Remove(string key) { Data.ints.Remove(key); Data.strings.Remove(key); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
		public static void DeleteAll() { _store = new Store(); _loadedFrom = Application.persistentDataPath; Save(); }
	}
}
