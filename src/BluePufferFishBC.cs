using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The puffer fish's two forms.
/// </summary>
public enum BluePufferFishState
{
	Default,
	PuffedUp
}

/// <summary>
/// Puffer fish that puffs up on one turn and fires its spike on the next. Puffed up, it idles and flinches with
/// the puff clips, its defense gets puffedUpDefenseBonus, and its abilities are puffedUpAbilities (the attack);
/// back to Default it has its own abilities and clips again.
/// </summary>
public class BluePufferFishBC : BattleCharacter
{
	#region Fields

	public List<Ability> puffedUpAbilities = new List<Ability>();
	public float puffedUpDefenseBonus = 0.5f;
	public string puffedUpIdle = "puff_idle";
	public string puffedUpHit = "puff_hit";

	private BluePufferFishState _state = BluePufferFishState.Default;

	#endregion

	#region Properties

	public BluePufferFishState state
	{
		get { return _state; }
	}

	#endregion

	#region Custom Methods

	/// <summary>
	/// Switches form: clips, defense and abilities. The caller plays the transition clip.
	/// </summary>
	public void SetState(BluePufferFishState newState)
	{
		if(newState == _state)
		{
			return;
		}

		_state = newState;

		if(_state == BluePufferFishState.PuffedUp)
		{
			EnterStance(puffedUpIdle, puffedUpHit, puffedUpAbilities);
			stats.defenseModifier += puffedUpDefenseBonus;
		}
		else
		{
			LeaveStance();
			stats.defenseModifier -= puffedUpDefenseBonus;
		}

		UpdateIdleState();
	}

	/// <summary>
	/// A reset fish is deflated.
	/// </summary>
	public override void Reset()
	{
		SetState(BluePufferFishState.Default);

		base.Reset();
	}

	#endregion
}
