using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's turn: a cursor bobs over each hero who may still act (grey over those who may
/// not), tapping one opens its actions, and an action is taken on to target selection. The end
/// turn button hands the turn to the enemies; the turn also ends once no hero can act.
/// </summary>
public class SelectingActionState : IBattleState
{
#region Fields

	protected BattleController _controller;
	protected List<TargetCursor> cursors = new List<TargetCursor>();

#endregion

#region Properties

	/// <summary>
	/// The hero whose selector is open, or null.
	/// </summary>
	protected PlayerCharacter selectedCharacter { get { return PlayerActionSelector.selectedCharacter; } }

#endregion

#region Custom Methods

	public virtual void Enter(BattleController controller, params object[] args)
	{
		_controller = controller;

		bool anyCanAct = false;
		List<PlayerCharacter> party = _controller.party;
		for (int i = 0; i < party.Count; i++)
		{
			BattleCharacter bc = party[i].battleChar;
			if (bc.stats.isDead || !bc.gameObject.activeInHierarchy)
			{
				continue;
			}

			// Every living hero can be tapped; one who cannot act has its selector closed again.
			bool canAct = _controller.CanAct(bc);
			anyCanAct |= canAct;
			bc.uiItemEnabled = true;

			TargetCursor cursor = ObjectPool.instance.GetObjectForType("TargetCursor", false, default(Vector3), true).GetComponent<TargetCursor>();
			cursor.transform.position = bc.top;
			cursor.transform.parent = party[i].transform;
			cursor.isEnabled = canAct;
			cursors.Add(cursor);
		}

		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(true);
		GUICamera.instance.battleGUI.endTurnButton.OnClick += OnEndTurnHandler;

		PlayerActionSelector.CharacterSelected += OnCharacterSelected;
		PlayerActionSelector.ActionSelected += OnActionSelectedHandler;
		PlayerActionSelector.Deselected += OnDeselectHandler;
		PlayerActionSelector.isEnabled = true;

		// Nobody left to act: the turn passes on its own.
		if (!anyCanAct)
		{
			_controller.StartCoroutine(EndTurnNextFrame());
		}
	}

	public virtual void Exit()
	{
		PlayerActionSelector.CharacterSelected -= OnCharacterSelected;
		PlayerActionSelector.ActionSelected -= OnActionSelectedHandler;
		PlayerActionSelector.Deselected -= OnDeselectHandler;
		PlayerActionSelector.isEnabled = false;

		if (_controller == null)
		{
			return;
		}

		GUICamera.instance.battleGUI.endTurnButton.OnClick -= OnEndTurnHandler;
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);

		RemoveCursors();
	}

	/// <summary>
	/// A hero was tapped and its selector opened. A hero who cannot act closes it again.
	/// </summary>
	protected virtual void OnCharacterSelected(PlayerCharacter character)
	{
		if (!_controller.CanAct(character.battleChar))
		{
			PlayerActionSelector.ForceClose();
		}
	}

	/// <summary>
	/// An action was picked: unless the party lacks the stars for it, target selection begins.
	/// </summary>
	protected virtual void OnActionSelectedHandler(PlayerCharacter playerCharacter, IAction action)
	{
		if (!ActionSelector.ignoreStarCost && _controller.GetStarCost(playerCharacter, action) > _controller.starCount)
		{
			GUICamera.instance.battleGUI.stevenGUI.BounceStarCounter(2);
			return;
		}

		PlayerActionSelector.Deselect();
		_controller.ChangeState(BattleState.SelectingTargets, playerCharacter, action);
	}

	/// <summary>
	/// The player closed the selector.
	/// </summary>
	protected virtual void OnDeselectHandler()
	{
	}

	/// <summary>
	/// The end turn button was tapped.
	/// </summary>
	protected virtual void OnEndTurnHandler()
	{
		if (_controller.stateType != BattleState.SelectingAction)
		{
			return;
		}
		_controller.EndPlayerTurn();
	}

	/// <summary>
	/// Returns every cursor to the pool.
	/// </summary>
	protected void RemoveCursors()
	{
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

	private System.Collections.IEnumerator EndTurnNextFrame()
	{
		yield return null;
		if (_controller.stateType == BattleState.SelectingAction)
		{
			OnEndTurnHandler();
		}
	}

#endregion
}
