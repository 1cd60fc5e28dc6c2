using System.Collections.Generic;

/// <summary>
/// The saved progress of one level: whether it is unlocked and complete, and the guids of what
/// has been opened, solved, found or set in it. Keys hold the key count per KeyType (by index).
/// </summary>
[System.Serializable]
public class PlayerGameStateLevel
{

#region Fields

	/// <summary>
	/// The level's id (its asset name).
	/// </summary>
	public string levelId = string.Empty;

	public bool isUnlocked;
	public bool isComplete;
	public int timesStarted;
	public int timesFinished;

	public List<string> chestsOpened = new List<string>();
	public List<string> roomEventsCompleted = new List<string>();
	public List<string> lightDoorsUnlocked = new List<string>();
	public List<string> puzzleDoorsSolved = new List<string>();
	public List<string> environmentGlintsComplete = new List<string>();
	public List<string> hiddenRoomsEntered = new List<string>();

	/// <summary>
	/// Any other one-time triggers, such as unique shop items bought or puzzle arms set.
	/// </summary>
	public List<string> otherTriggers = new List<string>();

	public List<int> keys = new List<int>();

#endregion

}
