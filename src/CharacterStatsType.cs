/// <summary>
/// The stats a character has. HitPoints is the harmony bar.
/// </summary>
public enum CharacterStatsType
{
	HitPoints,
	Attack,
	Defense,
	Luck
}
