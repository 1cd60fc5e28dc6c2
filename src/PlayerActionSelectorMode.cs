/// <summary>
/// Explore opens only the leader's backpack; Battle opens the tapped hero's abilities.
/// </summary>
public enum PlayerActionSelectorMode
{
	Explore,
	Battle
}
