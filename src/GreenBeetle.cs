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

	private List<Ability> _defaultAbilities;
	private string _defaultIdle;
	private string _defaultIdleHurt;

	#endregion

	#region Properties

	public GreenBeetleState state
	{
		get { return _state; }
	}

	#endregion

	#region Custom Methods

	protected override void Awake()
	{
		base.Awake();

		_defaultIdle = animations.idleBattle;
		_defaultIdleHurt = animations.idleHurt;
	}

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
			// The own abilities are kept aside until the state ends.
			_defaultAbilities = new List<Ability>(abilities);
			abilities.Clear();
			animations.idleBattle = animations.idleBattleParalyzed = animations.idleHurt = chargingIdle;
			abilities.AddRange(chargingAbilities.Count > 0 ? chargingAbilities : _defaultAbilities);
		}
		else
		{
			animations.idleBattle = animations.idleBattleParalyzed = _defaultIdle;
			animations.idleHurt = _defaultIdleHurt;
			abilities.Clear();
			if(_defaultAbilities != null)
			{
				abilities.AddRange(_defaultAbilities);
			}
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
