/// <summary>
/// Whether an action is close (melee) or reaches from afar.
/// </summary>
public enum TargetDistance
{
	Melee,
	Ranged
}
