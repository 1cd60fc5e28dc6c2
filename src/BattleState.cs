/// <summary>
/// The steps of a battle. BattleController.EnterState is raised with one of these each time the
/// battle moves on.
/// </summary>
public enum BattleState
{
	PreparingForBattle,
	SelectingAction,
	SelectingTargets,
	WaitingForAction,
	WaitingForEnemyTurn,
	EndRound,
	Victory,
	Loss,
	Escape
}
