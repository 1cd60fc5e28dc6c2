using System.Collections.Generic;

/// <summary>
/// An enemy's choice for its turn: the action and the characters it is used on.
/// </summary>
public class AIResult
{

#region Fields

	private IAction _action;
	private List<BattleCharacter> _targets;

#endregion

#region Properties

	public IAction action
	{
		get
		{
			return _action;
		}
	}

	public List<BattleCharacter> targets
	{
		get
		{
			return _targets;
		}
	}

#endregion

#region Custom Methods

	public AIResult(IAction action, List<BattleCharacter> targets)
	{
		_action = action;
		_targets = targets;
	}

#endregion

}
