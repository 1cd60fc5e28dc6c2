/// <summary>
/// The playable heroes. A character's name is also the key of its saved level, stats and badges.
/// </summary>
public enum Character
{
	Steven,
	Garnet,
	Amethyst,
	Pearl
}
