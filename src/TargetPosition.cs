/// <summary>
/// Where a target must stand for an action to reach it.
/// </summary>
public enum TargetPosition
{
	Both,
	Ground,
	Air
}
