/// <summary>
/// What a level-up reward gives.
/// </summary>
public enum LevelUpRewardType
{
	Stat,
	StatBonus,
	Ability,
	AbilityUpgrade,
	Item,
	LightBits,
	BadgeSlot,
	WalletUpgrade
}
