using System.Collections;
using UnityEngine;

/// <summary>
/// First step of a battle: the party runs into formation facing the enemies, readies itself, and
/// the first player turn begins.
/// </summary>
public class PreparingForBattleState : IBattleState
{
	protected BattleController _controller;

	public virtual void Enter(BattleController controller, params object[] args)
	{
		_controller = controller;
		_controller.StartCoroutine(Prepare());
	}

	public virtual void Exit()
	{
	}

	/// <summary>
	/// Lines the party up, shows the enemies and starts the first turn.
	/// </summary>
	protected virtual IEnumerator Prepare()
	{
		yield return _controller.StartCoroutine(MoveIntoFormation());

		ShowEnemies();

		for (int i = 0; i < _controller.party.Count; i++)
		{
			_controller.party[i].battleChar.PlayActivate();
		}
		GFAudioManager.instance.PlayClip("sfx_battle_team_activate", 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		Encounter encounter = _controller.encounter;
		if (encounter.drawWeaponVOSounds.Count > 0)
		{
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + encounter.drawWeaponVOSounds[Random.Range(0, encounter.drawWeaponVOSounds.Count)], GFAudioManager.SFX_GROUP, "");
		}

		yield return new WaitForSeconds(0.5f);

		_controller.StartBattle();
		Begin();
	}

	/// <summary>
	/// Hands the first turn to the party.
	/// </summary>
	protected virtual void Begin()
	{
		_controller.StartPlayerTurn();
	}

	/// <summary>
	/// Enemies staged inactive are shown.
	/// </summary>
	protected virtual void ShowEnemies()
	{
		for (int i = 0; i < _controller.enemies.Count; i++)
		{
			_controller.enemies[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The leader stands 180 units from the room centre on the side away from the enemies, 45
	/// below it; the others take the formation's offsets from the leader, mirrored for enemies on
	/// the west.
	/// </summary>
	protected IEnumerator MoveIntoFormation()
	{
		Direction enemySide = _controller.encounter.enemySide;
		Vector3 leaderPosition = GameController.instance.curRoom.transform.position + new Vector3(enemySide == Direction.East ? -180f : 180f, -45f, 0f);
		Vector3 offsetModifier = new Vector3(enemySide == Direction.West ? -1f : 1f, 1f, 1f);

		CoroutineJoin join = new CoroutineJoin();
		for (int i = 0; i < _controller.party.Count; i++)
		{
			BattleCharacter bc = _controller.party[i].battleChar;
			Vector3 position = leaderPosition;
			if (i > 0 && _controller.partyFormation != null)
			{
				position += Vector3.Scale(_controller.partyFormation.offsets[i - 1], offsetModifier);
			}
			bc.movement.CancelRunTo();
			join.Add(bc.movement.RunTo(position, enemySide));
		}
		yield return _controller.StartCoroutine(join.Start(_controller));
	}
}
