using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The green beetle's two stances.
/// </summary>
public enum GreenBeetleState
{
	Idle,
	Charging
}

/// <summary>
/// Beetle that charges up on one turn and dashes into a target on the next. While Charging it idles with the
/// charge loop and its abilities are chargingAbilities (the dash); back to Idle it has its own abilities again.
/// </summary>
public class GreenBeetle : BattleCharacter
{
	#region Fields

	public List<Ability> chargingAbilities = new List<Ability>();
	public string chargingIdle = "charge_loop";

	private GreenBeetleState _state = GreenBeetleState.Idle;

	#endregion

	#region Properties

	public GreenBeetleState state
	{
		get { return _state; }
	}

	#endregion

	#region Custom Methods

	/// <summary>
	/// Switches stance: idle clips and abilities. The caller plays the transition clip.
	/// </summary>
	public void SetState(GreenBeetleState newState)
	{
		if(newState == _state)
		{
			return;
		}

		_state = newState;

		if(_state == GreenBeetleState.Charging)
		{
			EnterStance(chargingIdle, null, chargingAbilities);
		}
		else
		{
			LeaveStance();
		}

		UpdateIdleState();
	}

	/// <summary>
	/// A reset beetle stands idle.
	/// </summary>
	public override void Reset()
	{
		SetState(GreenBeetleState.Idle);

		base.Reset();
	}

	#endregion
}
