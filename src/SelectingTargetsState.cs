using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target selection for the picked action. Self and all-target actions choose at once; otherwise
/// a cursor marks each possible target and tapping one plays the action. Tapping elsewhere goes
/// back to action selection.
/// </summary>
public class SelectingTargetsState : IBattleState
{
#region Fields

	protected BattleController _controller;
	protected PlayerCharacter _caster;
	protected IAction _action;
	protected List<TargetCursor> cursors = new List<TargetCursor>();
	protected List<BattleCharacter> candidates = new List<BattleCharacter>();

#endregion

#region Custom Methods

	/// <summary>
	/// args holds the casting PlayerCharacter and the IAction.
	/// </summary>
	public virtual void Enter(BattleController controller, params object[] args)
	{
		_controller = controller;
		_caster = args[0] as PlayerCharacter;
		_action = args[1] as IAction;

		candidates.Clear();
		if (_action.targetType == TargetType.Self)
		{
			candidates.Add(_caster.battleChar);
		}
		else
		{
			List<BattleCharacter> pool = (_action.targetType == TargetType.Enemy) ? _controller.enemies : _controller.players;
			for (int i = 0; i < pool.Count; i++)
			{
				BattleCharacter bc = pool[i];
				if (bc == null || !bc.gameObject.activeInHierarchy || !bc.properties.isTargetable)
				{
					continue;
				}
				if (_action.targetType == TargetType.Enemy && bc.stats.isDead)
				{
					continue;
				}
				if (_action.targetType == TargetType.Ally && bc == _caster.battleChar)
				{
					continue;
				}
				candidates.Add(bc);
			}
		}

		if (_action.targetType == TargetType.Self || _action.targetCount == TargetCount.All)
		{
			_controller.StartCoroutine(SelectAllNextFrame());
			return;
		}

		for (int i = 0; i < candidates.Count; i++)
		{
			BattleCharacter bc = candidates[i];
			bc.uiItem.OnDownUIItem += OnTargetEnemyHandler;
			bc.uiItemEnabled = true;

			TargetCursor cursor = ObjectPool.instance.GetObjectForType("TargetCursor", false, default(Vector3), true).GetComponent<TargetCursor>();
			cursor.transform.position = bc.top;
			cursor.transform.parent = bc.transform;
			cursors.Add(cursor);
		}

		GameCamera.instance.screenTouch.OnDown += OnDeselectTargetHandler;
	}

	public virtual void Exit()
	{
		if (_controller == null)
		{
			return;
		}

		GameCamera.instance.screenTouch.OnDown -= OnDeselectTargetHandler;

		for (int i = 0; i < candidates.Count; i++)
		{
			if (candidates[i] == null)
			{
				continue;
			}
			candidates[i].uiItem.OnDownUIItem -= OnTargetEnemyHandler;
			candidates[i].uiItemEnabled = false;
		}
		candidates.Clear();

		for (int i = 0; i < cursors.Count; i++)
		{
			if (cursors[i] == null)
			{
				continue;
			}
			cursors[i].isEnabled = true;
			ObjectPool.PoolObject2(cursors[i].gameObject, false);
		}
		cursors.Clear();
	}

	/// <summary>
	/// A marked character was tapped: the action plays on it.
	/// </summary>
	protected virtual void OnTargetEnemyHandler(tk2dUIItem obj)
	{
		BattleCharacter target = obj.GetComponentInParent<BattleCharacter>();
		if (target == null || !candidates.Contains(target))
		{
			return;
		}

		TargetsSelected(new List<BattleCharacter>() { target });
	}

	/// <summary>
	/// The player tapped elsewhere: back to picking an action.
	/// </summary>
	protected virtual void OnDeselectTargetHandler()
	{
		_controller.ChangeState(BattleState.SelectingAction);
	}

	/// <summary>
	/// Hands the action and its targets to the controller.
	/// </summary>
	protected void TargetsSelected(List<BattleCharacter> targets)
	{
		_controller.PerformAction(_caster, targets, _action);
	}

	private System.Collections.IEnumerator SelectAllNextFrame()
	{
		yield return null;
		TargetsSelected(new List<BattleCharacter>(candidates));
	}

#endregion
}
