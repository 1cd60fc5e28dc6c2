using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character's levels: levels[0] is level 1, so the table's length is the max level. The bonus
/// lists hold the stat bonus rewards by tier, and miscRewards the rewards given outside
/// levelling, found by name.
/// </summary>
[System.Serializable]
public class CharacterLevelTable : ScriptableObject
{

#region Fields

	/// <summary>
	/// Added to the level numbers shown to the player.
	/// </summary>
	public int levelOffset;

	public List<LevelData> levels = new List<LevelData>();

	public List<LevelUpReward> harmonyBonusRewards = new List<LevelUpReward>();
	public List<LevelUpReward> attackBonusRewards = new List<LevelUpReward>();
	public List<LevelUpReward> defenseBonusRewards = new List<LevelUpReward>();
	public List<LevelUpReward> luckBonusRewards = new List<LevelUpReward>();

	public List<LevelUpReward> miscRewards = new List<LevelUpReward>();

#endregion

#region Properties

	public int maxLevel
	{
		get
		{
			return Mathf.Max(1, levels.Count);
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// The data of a level (1 is the first), or null past the table.
	/// </summary>
	public LevelData GetDataForLevel(int level)
	{
		if (level < 1 || level > levels.Count)
		{
			return null;
		}
		return levels[level - 1];
	}

	/// <summary>
	/// The reward with that id from any list of the table, or null.
	/// </summary>
	public LevelUpReward GetRewardById(int id)
	{
		for (int i = 0, count = levels.Count; i < count; i++)
		{
			LevelUpReward reward = Find(levels[i].rewards, id);
			if (reward != null)
			{
				return reward;
			}
		}

		List<LevelUpReward>[] lists = new List<LevelUpReward>[] { harmonyBonusRewards, attackBonusRewards, defenseBonusRewards, luckBonusRewards, miscRewards };
		for (int i = 0; i < lists.Length; i++)
		{
			LevelUpReward reward = Find(lists[i], id);
			if (reward != null)
			{
				return reward;
			}
		}
		return null;
	}

	/// <summary>
	/// The misc reward of that name, or null.
	/// </summary>
	public LevelUpReward GetMiscReward(string rewardName)
	{
		for (int i = 0, count = miscRewards.Count; i < count; i++)
		{
			if (miscRewards[i].name == rewardName)
			{
				return miscRewards[i];
			}
		}
		return null;
	}

	private LevelUpReward Find(List<LevelUpReward> rewards, int id)
	{
		for (int i = 0, count = rewards.Count; i < count; i++)
		{
			if (rewards[i] != null && rewards[i].id == id)
			{
				return rewards[i];
			}
		}
		return null;
	}

#endregion

}
