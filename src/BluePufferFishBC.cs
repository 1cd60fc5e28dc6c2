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

	private List<Ability> _defaultAbilities;
	private string _defaultIdle;
	private string _defaultIdleHurt;
	private string _defaultHit;

	#endregion

	#region Properties

	public BluePufferFishState state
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
		_defaultHit = animations.hit;
	}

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
			// The own abilities are kept aside until the state ends.
			_defaultAbilities = new List<Ability>(abilities);
			abilities.Clear();
			animations.idleBattle = animations.idleBattleParalyzed = animations.idleHurt = puffedUpIdle;
			animations.hit = animations.hitParalyzed = puffedUpHit;
			stats.defenseModifier += puffedUpDefenseBonus;
			abilities.AddRange(puffedUpAbilities.Count > 0 ? puffedUpAbilities : _defaultAbilities);
		}
		else
		{
			animations.idleBattle = animations.idleBattleParalyzed = _defaultIdle;
			animations.idleHurt = _defaultIdleHurt;
			animations.hit = animations.hitParalyzed = _defaultHit;
			stats.defenseModifier -= puffedUpDefenseBonus;
			abilities.Clear();
			if(_defaultAbilities != null)
			{
				abilities.AddRange(_defaultAbilities);
			}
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
