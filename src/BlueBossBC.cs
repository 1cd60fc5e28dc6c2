using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Whether the whale's mouth is shut or gaping.
/// </summary>
public enum BlueBossState
{
	MouthClosed,
	MouthOpen
}

/// <summary>
/// The Blue boss, a whale that spits fish and water balls. Fish the party deflects come back to it and wait at
/// fishPositions (in fishList, in the order they came) until it sucks them up. With its mouth open it idles and
/// flinches with the open-mouth clips, its defense drops by mouthOpenDefensePenalty, and its abilities are
/// mouthOpenAbilities (sucking the fish up); with its mouth closed it has its own abilities again.
/// </summary>
public class BlueBossBC : BattleCharacter
{
	#region Fields

	/// <summary>
	/// Where deflected fish wait, one per fish, filled from index 0.
	/// </summary>
	public List<Transform> fishPositions = new List<Transform>();
	public List<Ability> mouthOpenAbilities = new List<Ability>();
	public float mouthOpenDefensePenalty = 0.5f;
	public string mouthOpenIdle = "mouthOpen_idle";
	public string mouthOpenHit = "mouthOpen_hit";
	public string mouthOpenClip = "mouthOpen";
	public string mouthCloseClip = "mouthClose";

	private List<BlueBossProjectile> _fishList = new List<BlueBossProjectile>();
	private BlueBossState _state = BlueBossState.MouthClosed;

	#endregion

	#region Properties

	/// <summary>
	/// The deflected fish held by the whale. The suck-up empties it.
	/// </summary>
	public List<BlueBossProjectile> fishList
	{
		get { return _fishList; }
	}

	public BlueBossState state
	{
		get { return _state; }
	}

	#endregion

	#region Custom Methods

	/// <summary>
	/// Keeps a deflected fish. Its slot is its index in fishList.
	/// </summary>
	public void AddFish(BlueBossProjectile fish)
	{
		if(!_fishList.Contains(fish))
		{
			_fishList.Add(fish);
		}
	}

	/// <summary>
	/// Opens or closes the mouth: clips, defense and abilities. With playAnimation the opening or closing clip
	/// plays too; otherwise the caller plays it.
	/// </summary>
	public void SetState(BlueBossState newState, bool playAnimation)
	{
		if(newState == _state)
		{
			return;
		}

		_state = newState;

		if(_state == BlueBossState.MouthOpen)
		{
			EnterStance(mouthOpenIdle, mouthOpenHit, mouthOpenAbilities);
			stats.defenseModifier -= mouthOpenDefensePenalty;
		}
		else
		{
			LeaveStance();
			stats.defenseModifier += mouthOpenDefensePenalty;
		}

		UpdateIdleState();

		if(playAnimation)
		{
			animator.Play(_state == BlueBossState.MouthOpen ? mouthOpenClip : mouthCloseClip, true, true, false);
		}
	}

	/// <summary>
	/// Sends the fish still held back to the pool.
	/// </summary>
	private void ReleaseFish()
	{
		while(_fishList.Count > 0)
		{
			BlueBossProjectile fish = _fishList[_fishList.Count - 1];
			_fishList.RemoveAt(_fishList.Count - 1);

			if(fish == null)
			{
				continue;
			}

			if(BattleController.instance != null)
			{
				BattleController.instance.sortManager.sortList.Remove(fish.sortable);
			}

			ObjectPool.PoolObject2(fish.gameObject, false);
		}
	}

	protected override void FinishDeath()
	{
		ReleaseFish();

		base.FinishDeath();
	}

	/// <summary>
	/// A reset whale holds no fish and has its mouth shut.
	/// </summary>
	public override void Reset()
	{
		ReleaseFish();

		SetState(BlueBossState.MouthClosed, false);

		base.Reset();
	}

	#endregion
}
