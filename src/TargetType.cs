/// <summary>
/// Which side an action targets: an enemy, an ally (not the user), an ally or the user, or only
/// the user.
/// </summary>
public enum TargetType
{
	Enemy,
	Ally,
	AllyPlusSelf,
	Self
}
