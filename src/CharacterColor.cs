/// <summary>
/// The colour of a character or an enemy. Badge effects and colour bonuses key on it, and each
/// colour from Orange to Violet is also a light that a boss grants to the player's game state.
/// </summary>
public enum CharacterColor
{
	None,
	Red,
	Orange,
	Yellow,
	Green,
	Blue,
	Indigo,
	Violet
}
