/*
 * Ukulele variant calling Heal(-1) on each target, then playing the heal effect and adding
 * AttackUp for numTurns.
 */
using UnityEngine;

public class StevenUkuleleGetBeefy : StevenUkulele
{
	public int numTurns = 2;
	
	protected override void DoIt()
	{
		int targetCount = _targets.Count;
		
		for(int i=0; i<targetCount; i++)
		{
			_targets[i].Heal(-1);
			_targets[i].PlayHeal();
			_targets[i].AddStatusEffect(typeof(AttackUp), numTurns);
		}
	}
}
