using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stage of the level map: its scene, chapter, and the counts of what can be found in it, which
/// the completion percentage is measured against. The asset's name is the key of the level's
/// saved progress.
/// </summary>
[System.Serializable]
public class Level : ScriptableObject
{

#region Fields

	/// <summary>
	/// The stage's number or title as shown on the end screen, for example "1-2".
	/// </summary>
	public string levelName = string.Empty;

	/// <summary>
	/// The scene loaded for this level.
	/// </summary>
	public string sceneName = string.Empty;

	public LevelChapter chapter = LevelChapter.A;

	/// <summary>
	/// A gauntlet is played with a throwaway inventory that only passes currency and badges on.
	/// </summary>
	public bool isGauntlet;

	/// <summary>
	/// Inactive levels are not playable yet and are left out of the totals.
	/// </summary>
	public bool isActive = true;

	/// <summary>
	/// Unlocked from the start of a new game, without another level unlocking it.
	/// </summary>
	public bool unlockedByDefault;

	public int chestCount;
	public int hiddenRoomCount;

	/// <summary>
	/// Secrets other than hidden rooms, such as environment glints and puzzle doors.
	/// </summary>
	public int otherSecretsCount;

	/// <summary>
	/// The triggers of unique items (such as shop items sold once); each one set counts as a
	/// secret found.
	/// </summary>
	public List<string> uniqueItemGUIDs = new List<string>();

#endregion

#region Properties

	/// <summary>
	/// The key of the level's saved progress.
	/// </summary>
	public string id
	{
		get
		{
			return name;
		}
	}

#endregion

}
