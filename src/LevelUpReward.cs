/// <summary>
/// A reward that a character can pick on levelling up: a stat, an ability or its upgrade, an
/// item, light bits, a badge slot or a bigger wallet. id is what the level data saves.
/// </summary>
[System.Serializable]
public class LevelUpReward
{

#region Fields

	/// <summary>
	/// Unique within a character's level table.
	/// </summary>
	public int id;

	/// <summary>
	/// The name a misc reward is looked up by, such as "alexandrite".
	/// </summary>
	public string name = string.Empty;

	public LevelUpRewardType type;

	/// <summary>
	/// Offered alone when its level is reached, ahead of every other reward.
	/// </summary>
	public bool isForced;

	/// <summary>
	/// Offered only at its own level. A reward that is neither unique nor forced is queued and
	/// offered at later levels until picked.
	/// </summary>
	public bool isUnique;

	public CharacterStatsType statType;
	public int statValueInt;

	public Ability ability;
	public AbilityUpgrade abilityUpgrade;

	public Item item;
	public int itemCount = 1;

	/// <summary>
	/// The light bits given (LightBits), or the wallet's growth (WalletUpgrade).
	/// </summary>
	public int amount;

#endregion

}
