/// <summary>
/// Who a badge's status effect goes to: the wearer, or the other side of the event.
/// </summary>
public enum BadgeEffectTargetType
{
	Self,
	Other
}
