/*
 * Runs the party away for a second, then rolls the escape chance; success hands off to the battle
 * controller's Escape, while failure returns everyone to default, shows an escape message at the
 * party's average position and turns them back.
 */
using UnityEngine;
using System.Collections;

public class StevenEscape : ActionEffect
{
	private int _upgradeLevel;
	
	public float escapeChance = 0.5f;
	
	public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		_upgradeLevel = _caster.GetAbilityUpgradeLevel(_action);
	}
	
	public override IEnumerator Play()
	{
		int len = _battleController.party.Count;
		
		for(int i=0; i<len; i++)
		{	
			_battleController.party[i].battleChar.direction.TurnAround(); // make everybody face the same way (away from the enemies) for running
			_battleController.party[i].battleChar.animator.Play("run_side");
		}
		
		yield return new WaitForSeconds(1f);
		
		// An upgrade level of 1 or more adds 0.25, so the default 0.5 chance becomes 0.75; a
		// Random.value equal to the chance still succeeds.
		bool didEscape = Random.value <= (_upgradeLevel >= 1 ? escapeChance + 0.25f : escapeChance);
		
		if(didEscape)
		{
			_battleController.Escape();
		}
		else
		{
			// show failed escape message
			Vector3 averagePosition = new Vector3();
			
			for(int i=0; i<len; i++)
			{
				_battleController.party[i].battleChar.animator.PlayDefault();
				averagePosition += _battleController.party[i].transform.position;
			}
			averagePosition /= len; // get average position of party
			
			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Escape, averagePosition);
			
			yield return new WaitForSeconds(0.5f);
			
			for(int i=0; i<len; i++)
			{
				_battleController.party[i].battleChar.direction.TurnAround(); // have them face the proper direciton again
			}
		}
	}
}
