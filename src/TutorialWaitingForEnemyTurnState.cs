/*
 * Scripted enemy turn. After the controller's start delay, the first enemy, if it has any ability,
 * uses the ability given to the constructor on Pearl alone. Its effect is played and awaited
 * before the round-end check runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class TutorialWaitingForEnemyTurnState : WaitingForEnemyTurnState
{
	protected Ability _ability;
	
	public TutorialWaitingForEnemyTurnState(Ability ability)
	{
		_ability = ability;
	}
	
	protected override IEnumerator PerformEnemyAttacks ()
	{
		yield return new WaitForSeconds(_controller.enemyTurnStartDelay);
		
		BattleCharacter enemy = _controller.enemies[0];
		// The count only gates the attack; this method never chooses from the enemy's own
		// abilities.
		if ( enemy.abilities.Count > 0 )
		{
			// Always use the passed-in ability
			AIResult result = new AIResult(_ability, new List<BattleCharacter>( new BattleCharacter[]{ _controller.GetPlayerCharacter(Character.Pearl).battleChar } ) );
			
			ActionEffect effect = ObjectPool.instance.GetObjectForType(result.action.effect.name, false).GetComponent<ActionEffect>();
			targets = result.targets;
			effect.Init(enemy, targets, _controller, result.action);
			
			yield return _controller.StartCoroutine(PlayEnemyActionEffect(effect));
			
			// Clear selected target
			targets.Clear();
			yield return new WaitForSeconds(0.5f);
		}
		
		// Check for battle complete
		_controller.CheckForBattleComplete(BattleState.EndRound);
	}
}
