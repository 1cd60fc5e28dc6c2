/// <summary>
/// One step of the battle's state machine. BattleController calls Enter when the step begins and
/// Exit when the battle moves on to another step.
/// </summary>
public interface IBattleState
{
	/// <summary>
	/// Starts the step. args carries what the previous step chose (the caster and the action).
	/// </summary>
	void Enter(BattleController controller, params object[] args);

	/// <summary>
	/// Ends the step and removes whatever it put on screen or listened to.
	/// </summary>
	void Exit();
}
