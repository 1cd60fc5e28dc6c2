using System.Collections.Generic;

/// <summary>
/// One level of a character's level table: the total XP that reaches it and the rewards it
/// offers. When fillWithStats is set, empty reward places are filled with stat bonuses.
/// </summary>
[System.Serializable]
public class LevelData
{

#region Fields

	/// <summary>
	/// The total XP needed to reach this level.
	/// </summary>
	public int xpRequired;

	public List<LevelUpReward> rewards = new List<LevelUpReward>();

	public bool fillWithStats = true;

#endregion

}
