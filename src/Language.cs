using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's text in the current language. Each language is a text asset at
/// Resources/Languages/CODE (for example Languages/EN) with one line a string: the sheet, the key
/// and the text, separated by tabs ("\n" in a text is a line break). Get looks a key up in the
/// sheets named; a key found nowhere is returned as it is. The language picked is kept in
/// PlayerPrefs.
/// </summary>
public static class Language
{

#region Fields

	private const string PREFS_KEY = "Language";

	private static LanguageCode _current = LanguageCode.EN;
	private static bool _isLoaded = false;

	/// <summary>
	/// Sheet name, then key, to text.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

#endregion

#region Custom Methods

	public static LanguageCode CurrentLanguage()
	{
		EnsureLoaded();
		return _current;
	}

	/// <summary>
	/// Changes the language and loads its strings. The choice is kept for the next start.
	/// </summary>
	public static void SwitchLanguage(LanguageCode code)
	{
		_current = code;
		_isLoaded = true;
		PlayerPrefs.SetString(PREFS_KEY, code.ToString());
		LoadStrings();
	}

	/// <summary>
	/// The text of a key, from the first of the comma-separated sheets that has it, for example
	/// Get("YES_LABEL", "MENUS,GUI"). A missing key gives the key itself.
	/// </summary>
	public static string Get(string key, string sheets)
	{
		EnsureLoaded();

		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		string[] names = (sheets ?? string.Empty).Split(',');
		for (int i = 0; i < names.Length; i++)
		{
			Dictionary<string, string> sheet;
			string text;
			if (_sheets.TryGetValue(names[i].Trim(), out sheet) && sheet.TryGetValue(key, out text))
			{
				return text;
			}
		}
		return key;
	}

	private static void EnsureLoaded()
	{
		if (_isLoaded)
		{
			return;
		}

		_isLoaded = true;
		string saved = PlayerPrefs.GetString(PREFS_KEY, LanguageCode.EN.ToString());
		if (!System.Enum.TryParse<LanguageCode>(saved, out _current))
		{
			_current = LanguageCode.EN;
		}
		LoadStrings();
	}

	private static void LoadStrings()
	{
		_sheets.Clear();

		TextAsset asset = Resources.Load("Languages/" + _current) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}

		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string[] parts = lines[i].TrimEnd('\r').Split('\t');
			if (parts.Length < 3)
			{
				continue;
			}

			Dictionary<string, string> sheet;
			if (!_sheets.TryGetValue(parts[0], out sheet))
			{
				sheet = new Dictionary<string, string>();
				_sheets[parts[0]] = sheet;
			}
			sheet[parts[1]] = parts[2].Replace("\\n", "\n");
		}
	}

#endregion

}
