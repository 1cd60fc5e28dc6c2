using System.Collections.Generic;

/// <summary>
/// One effect of a badge: what it does (type), when (condition), to whom (target), and with
/// what values. Percentages are whole numbers, so an intValue of 10 on a StatBonus is +0.1.
/// </summary>
[System.Serializable]
public class BadgeEffect
{

#region Fields

	public BadgeEffectType type;
	public BadgeEffectCondition condition;
	public BadgeEffectTargetType target;

	/// <summary>
	/// The chance in percent that a conditional effect fires (100 always, 0 never). Resistances
	/// use it as their amount.
	/// </summary>
	public int probability = 100;

	/// <summary>
	/// The effect's amount: turns of a status, percent of a stat or XP bonus, star points or hit
	/// points.
	/// </summary>
	public int intValue;

	/// <summary>
	/// On an OnAttack effect, true limits it to critical hits.
	/// </summary>
	public bool boolValue;

	public CharacterStatsType characterStatType;

	/// <summary>
	/// For colour bonuses, the colours bonused (with colorBonuses at the same index); for status
	/// effects, the colours the status is not given to.
	/// </summary>
	public List<CharacterColor> colors = new List<CharacterColor>();
	public List<int> colorBonuses = new List<int>();

	/// <summary>
	/// The class name of the status effect, found with System.Type.GetType.
	/// </summary>
	public string statusEffectType = string.Empty;

	public StatusEffectType statusType;

#endregion

}
