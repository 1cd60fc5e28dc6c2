using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies' turn: each standing enemy in turn picks one of its abilities and targets, and
/// plays it, or comes back from what it did before (a broken shield whose count has run out is
/// rebuilt, a faded-out thief comes back). The round then ends, unless one side has fallen.
/// </summary>
public class WaitingForEnemyTurnState : IBattleState
{
#region Fields

	protected BattleController _controller;

	/// <summary>
	/// The targets of the enemy action being played.
	/// </summary>
	protected List<BattleCharacter> targets = new List<BattleCharacter>();

#endregion

#region Custom Methods

	public virtual void Enter(BattleController controller, params object[] args)
	{
		_controller = controller;
		_controller.StartCoroutine(PerformEnemyAttacks());
	}

	public virtual void Exit()
	{
	}

	/// <summary>
	/// Plays every enemy's action one after another, then checks for the battle's end.
	/// </summary>
	protected virtual IEnumerator PerformEnemyAttacks()
	{
		yield return new WaitForSeconds(_controller.enemyTurnStartDelay);

		List<BattleCharacter> enemies = new List<BattleCharacter>(_controller.enemies);
		for (int i = 0; i < enemies.Count; i++)
		{
			BattleCharacter enemy = enemies[i];
			if (!CanAct(enemy))
			{
				continue;
			}

			// Coming back is the enemy's action for the turn.
			if (PlayComeBack(enemy))
			{
				yield return _controller.StartCoroutine(enemy.WaitForCurrentSequence());
				yield return new WaitForSeconds(0.5f);
				continue;
			}

			AIResult result = ChooseAction(enemy);
			if (result == null)
			{
				continue;
			}

			ActionEffect effect = ObjectPool.instance.GetObjectForType(result.action.effect.name, false).GetComponent<ActionEffect>();
			targets = result.targets;
			effect.Init(enemy, targets, _controller, result.action);

			yield return _controller.StartCoroutine(PlayEnemyActionEffect(effect));

			targets.Clear();
			yield return new WaitForSeconds(0.5f);

			if (_controller.battleFinished)
			{
				break;
			}
		}

		_controller.CheckForBattleComplete(BattleState.EndRound);
	}

	/// <summary>
	/// Plays one enemy action and returns its effect to the pool.
	/// </summary>
	protected virtual IEnumerator PlayEnemyActionEffect(ActionEffect effect)
	{
		effect.gameObject.SetActive(true);
		yield return _controller.StartCoroutine(effect.Play());
		effect.Done();
		ObjectPool.PoolObject2(effect.gameObject, false);
		yield return _controller.StartCoroutine(ActionEffect.WaitForActiveActions());
	}

	/// <summary>
	/// Starts the enemy's coming back from what it did before, if it has one: a shielded enemy whose
	/// shield broke and whose count of rounds has run out rebuilds it, and a thief that faded out on
	/// its last turn comes back. False when there is none to play.
	/// </summary>
	private static bool PlayComeBack(BattleCharacter enemy)
	{
		ShieldedBC shielded = enemy as ShieldedBC;
		if (shielded != null && !shielded.isShielded && shielded.unshieldedCounter <= 0)
		{
			shielded.PlayShieldRebuild();
			return true;
		}

		ThiefBC thief = enemy as ThiefBC;
		if (thief != null && thief.properties.isStealthed)
		{
			thief.PlayStealthDeactivate();
			return true;
		}
		return false;
	}

	/// <summary>
	/// A standing, unparalyzed enemy with at least one ability acts.
	/// </summary>
	protected bool CanAct(BattleCharacter enemy)
	{
		return enemy != null && enemy.gameObject.activeInHierarchy && !enemy.stats.isDead &&
			!enemy.properties.isParalyzed && !enemy.properties.isKnockedOut && enemy.abilities.Count > 0;
	}

	/// <summary>
	/// Picks one of the enemy's abilities at random and its targets: the party for an attack, the
	/// other enemies for a helping ability, itself for a self ability.
	/// </summary>
	protected virtual AIResult ChooseAction(BattleCharacter enemy)
	{
		Ability ability = enemy.abilities[Random.Range(0, enemy.abilities.Count)];

		List<BattleCharacter> pool = new List<BattleCharacter>();
		if (ability.targetType == TargetType.Self)
		{
			pool.Add(enemy);
		}
		else
		{
			List<BattleCharacter> side = (ability.targetType == TargetType.Enemy) ? _controller.players : _controller.enemies;
			for (int i = 0; i < side.Count; i++)
			{
				BattleCharacter bc = side[i];
				if (bc == null || !bc.gameObject.activeInHierarchy || bc.stats.isDead || !bc.properties.isTargetable)
				{
					continue;
				}
				if (ability.targetType == TargetType.Ally && bc == enemy)
				{
					continue;
				}
				pool.Add(bc);
			}
		}

		if (pool.Count == 0)
		{
			return null;
		}

		if (ability.targetType != TargetType.Self && ability.targetCount != TargetCount.All)
		{
			BattleCharacter target = enemy.threatMeter != null ? enemy.threatMeter.PickTarget(pool) : null;
			if (target == null)
			{
				target = pool[Random.Range(0, pool.Count)];
			}
			pool.Clear();
			pool.Add(target);
		}

		return new AIResult(ability, pool);
	}

#endregion
}
