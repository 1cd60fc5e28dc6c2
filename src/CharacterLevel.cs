using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character's level and XP, read against its level table. Reaching a level raises Leveled and
/// queues that level's ordinary rewards; the level-up popup then offers rewards until
/// data.lastRewardLevel catches up with the level, and SelectReward applies the one picked.
/// </summary>
public class CharacterLevel : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised with the character and its new level, once for each level gained.
	/// </summary>
	public event System.Action<BattleCharacter, int> Leveled;

	/// <summary>
	/// Raised after the level, XP or rewards change.
	/// </summary>
	public event System.Action Updated;

	public CharacterLevelTable levelTable;

	/// <summary>
	/// Multiplier of XP rewards; badges add to it (0.1 is +10%).
	/// </summary>
	public float xpBonus = 1f;

	[SerializeField]
	private CharacterLevelData _data = new CharacterLevelData();

#endregion

#region Properties

	/// <summary>
	/// The saved record: level, XP, the rewards taken and queued, and the stat bonus tiers.
	/// </summary>
	public CharacterLevelData data
	{
		get
		{
			return _data;
		}
	}

	public int level
	{
		get
		{
			return _data.level;
		}
	}

	/// <summary>
	/// The total XP earned.
	/// </summary>
	public int xp
	{
		get
		{
			return _data.xp;
		}
	}

	/// <summary>
	/// The total XP that reaches the next level (the current XP at max level).
	/// </summary>
	public int xpToNextLevel
	{
		get
		{
			LevelData next = levelTable != null ? levelTable.GetDataForLevel(_data.level + 1) : null;
			return next != null ? next.xpRequired : _data.xp;
		}
	}

	/// <summary>
	/// How far the XP is from this level's start to the next level's, from 0 to 1.
	/// </summary>
	public float progress
	{
		get
		{
			if (isMaxLevel)
			{
				return 1f;
			}

			LevelData current = levelTable.GetDataForLevel(_data.level);
			int start = current != null ? current.xpRequired : 0;
			int range = xpToNextLevel - start;
			return range > 0 ? Mathf.Clamp01((float)(_data.xp - start) / range) : 1f;
		}
	}

	/// <summary>
	/// True at the table's last level, or with no table.
	/// </summary>
	public bool isMaxLevel
	{
		get
		{
			return levelTable == null || _data.level >= levelTable.maxLevel;
		}
	}

	public BattleCharacter battleCharacter
	{
		get
		{
			return GetComponent<BattleCharacter>();
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Takes saved level data (a null is ignored) and gives the character back the abilities and
	/// upgrades of the rewards it has taken. Stats, badge slots, items and currency are saved on
	/// their own.
	/// </summary>
	public void SetData(CharacterLevelData data)
	{
		if (data == null)
		{
			return;
		}

		_data = data;

		if (levelTable != null)
		{
			for (int i = 0, count = _data.rewards.Count; i < count; i++)
			{
				LevelUpReward reward = levelTable.GetRewardById(_data.rewards[i]);
				if (reward != null && (reward.type == LevelUpRewardType.Ability || reward.type == LevelUpRewardType.AbilityUpgrade))
				{
					ApplyReward(reward);
				}
			}
		}

		OnUpdated();
	}

	/// <summary>
	/// Puts the character at a level, as enemies are set by their encounter. With resetXP the XP
	/// becomes that level's start. Rewards are neither queued nor due for the levels skipped.
	/// </summary>
	public void SetLevel(int newLevel, bool resetXP = false)
	{
		_data.level = Mathf.Max(1, levelTable != null ? Mathf.Min(newLevel, levelTable.maxLevel) : newLevel);
		_data.lastRewardLevel = Mathf.Max(_data.lastRewardLevel, _data.level);

		LevelData current = levelTable != null ? levelTable.GetDataForLevel(_data.level) : null;
		if (resetXP || (current != null && _data.xp < current.xpRequired))
		{
			_data.xp = current != null ? current.xpRequired : 0;
		}

		OnUpdated();
	}

	/// <summary>
	/// Adds XP and gains each level it reaches. Nothing is added at max level.
	/// </summary>
	public void AddXP(int amount)
	{
		if (amount <= 0 || isMaxLevel)
		{
			return;
		}

		_data.xp += amount;

		while (!isMaxLevel && _data.xp >= xpToNextLevel)
		{
			_data.level++;
			QueueRewards(levelTable.GetDataForLevel(_data.level));
			OnLeveled();
		}

		if (isMaxLevel)
		{
			_data.xp = Mathf.Min(_data.xp, xpToNextLevel);
		}

		OnUpdated();
	}

	/// <summary>
	/// Applies the reward picked on the level-up popup, takes it from the queue and marks the next
	/// level as rewarded.
	/// </summary>
	public void SelectReward(LevelUpReward reward)
	{
		if (reward != null)
		{
			ApplyReward(reward);
			_data.rewards.Add(reward.id);
			_data.queuedRewards.Remove(reward.id);
		}

		_data.lastRewardLevel++;
		OnUpdated();
	}

	/// <summary>
	/// Applies a reward given outside levelling, such as a story ability.
	/// </summary>
	public void AddMiscReward(LevelUpReward reward)
	{
		if (reward == null)
		{
			return;
		}

		ApplyReward(reward);
		if (!_data.rewards.Contains(reward.id))
		{
			_data.rewards.Add(reward.id);
		}
		OnUpdated();
	}

	/// <summary>
	/// True when every ability that the table's levels reward has been taken (and, with
	/// includeUpgrades, every ability upgrade too).
	/// </summary>
	public bool HasAllAbilities(bool includeUpgrades)
	{
		if (levelTable == null)
		{
			return true;
		}

		for (int i = 0, count = levelTable.levels.Count; i < count; i++)
		{
			List<LevelUpReward> rewards = levelTable.levels[i].rewards;
			for (int j = 0, len = rewards.Count; j < len; j++)
			{
				bool isAbility = rewards[j].type == LevelUpRewardType.Ability || (includeUpgrades && rewards[j].type == LevelUpRewardType.AbilityUpgrade);
				if (isAbility && !_data.rewards.Contains(rewards[j].id))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Ordinary rewards (neither forced nor unique) are queued to be offered until picked.
	/// </summary>
	private void QueueRewards(LevelData levelData)
	{
		if (levelData == null)
		{
			return;
		}

		for (int i = 0, count = levelData.rewards.Count; i < count; i++)
		{
			LevelUpReward reward = levelData.rewards[i];
			if (!reward.isForced && !reward.isUnique && !_data.queuedRewards.Contains(reward.id) && !_data.rewards.Contains(reward.id))
			{
				_data.queuedRewards.Add(reward.id);
			}
		}
	}

	private void ApplyReward(LevelUpReward reward)
	{
		BattleCharacter character = battleCharacter;

		switch (reward.type)
		{
			case LevelUpRewardType.Stat:
				character.stats.AddToBaseValue(reward.statType, reward.statValueInt);
				break;
			case LevelUpRewardType.StatBonus:
				character.stats.AddToBaseValue(reward.statType, reward.statValueInt);
				switch (reward.statType)
				{
					case CharacterStatsType.HitPoints:
						_data.harmonyBonusTier++;
						break;
					case CharacterStatsType.Attack:
						_data.attackBonusTier++;
						break;
					case CharacterStatsType.Defense:
						_data.defenseBonusTier++;
						break;
					case CharacterStatsType.Luck:
						_data.luckBonusTier++;
						break;
				}
				break;
			case LevelUpRewardType.Ability:
				if (character.GetAbilityByName(reward.ability.name) == null)
				{
					character.AddAbility(reward.ability);
				}
				break;
			case LevelUpRewardType.AbilityUpgrade:
				if (character.GetAbilityUpgradeLevel(reward.ability) < reward.abilityUpgrade.upgradeLevel)
				{
					character.SetAbilityUpgradeLevel(reward.ability, reward.abilityUpgrade.upgradeLevel);
				}
				break;
			case LevelUpRewardType.Item:
				PlayerInventory.instance.AddItem(reward.item, reward.itemCount, false);
				break;
			case LevelUpRewardType.LightBits:
				PlayerInventory.instance.AddCurrency(reward.amount, false);
				break;
			case LevelUpRewardType.BadgeSlot:
				character.badges.AddBadgeSlot();
				break;
			case LevelUpRewardType.WalletUpgrade:
				PlayerInventory.instance.SetMaxCurrency(PlayerInventory.instance.maxCurrency + reward.amount, false);
				break;
		}
	}

	private void OnLeveled()
	{
		if (Leveled != null)
		{
			Leveled(battleCharacter, _data.level);
		}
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
