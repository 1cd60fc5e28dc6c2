// Stand-in for the platform's achievements and sign-in service: unlocked achievements are kept, as the platform keeps
// them, in a file of the host's data folder (achievements.txt, one id a line), and the player is signed in only when
// the host answers a sign-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>What the platform knows about an achievement.</summary>
public class AchievementData
{
	public string id;
	public string title;
	public string description;
}

/// <summary>The platform's achievements and sign-in.</summary>
public static class SocialSystem
{
	static readonly HashSet<string> _unlocked = new HashSet<string>();

	/// <summary>Raised with the outcome of a sign-in.</summary>
	public static event Action<bool> UserAuthenticated;
	/// <summary>Raised with the id of each achievement as it is unlocked.</summary>
	public static event Action<string> OnUnlockAchievement;

	public static bool isAuthenticated { get; private set; }

	static string file { get { return Path.Combine(Application.persistentDataPath, "achievements.txt"); } }

	/// <summary>Unlocks the achievement once, keeping it, logging it and raising OnUnlockAchievement.</summary>
	public static void UnlockAchievementId(string id)
	{
		if (!_unlocked.Add(id)) return;
		File.AppendAllText(file, id + "\n");
		Debug.Log("Achievement unlocked: " + id);
		if (OnUnlockAchievement != null) OnUnlockAchievement(id);
	}

	public static bool IsAchievementUnlocked(string id) { return _unlocked.Contains(id); }

	/// <summary>Sends the unlocked achievements to the platform, when signed in.</summary>
	public static void ReportAllUnlockedAchievements()
	{
		if (isAuthenticated) Debug.Log("Achievements reported: " + string.Join(", ", _unlocked));
	}

	public static void ResetAchievements()
	{
		_unlocked.Clear();
		File.Delete(file);
	}

	public static AchievementData AchievementDataForId(string id) { return new AchievementData { id = id, title = id }; }

	/// <summary>Host: answers a sign-in, raising UserAuthenticated.</summary>
	public static void Authenticate(bool success)
	{
		isAuthenticated = success;
		if (UserAuthenticated != null) UserAuthenticated(success);
	}

	/// <summary>
	/// Host: forgets sign-in and listeners, as on a fresh start, and reads the achievements kept in the data folder
	/// (Application.persistentDataPath).
	/// </summary>
	public static void Reset()
	{
		_unlocked.Clear();
		if (File.Exists(file)) _unlocked.UnionWith(File.ReadAllLines(file));
		_unlocked.Remove("");
		isAuthenticated = false;
		UserAuthenticated = null;
		OnUnlockAchievement = null;
	}
}
