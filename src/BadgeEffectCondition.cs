/// <summary>
/// When a badge effect applies. Permanent effects apply while the badge is worn; the others run
/// on the named battle event.
/// </summary>
public enum BadgeEffectCondition
{
	Permanent,
	OnAttack,
	OnDefend,
	OnBlock,
	OnDefeat,
	OnBattleStart,
	OnTurnStart
}
