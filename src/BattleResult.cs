/// <summary>
/// How a battle ended: not yet, won, lost or escaped.
/// </summary>
public enum BattleResult
{
	None,
	Victory,
	Loss,
	Escape
}
