/// <summary>
/// What a badge effect does.
/// </summary>
public enum BadgeEffectType
{
	StatusEffect,
	StatBonus,
	StarPointBonus,
	XPBonus,
	ColorAttackBonus,
	ColorDefenseBonus,
	ColorLuckBonus,
	RestoreHitPoints,
	StatusEffectTypeResistance,
	StatusEffectResistance
}
