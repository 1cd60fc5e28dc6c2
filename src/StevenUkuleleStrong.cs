/*
 * Ukulele variant giving each target the heal effect and AttackUp for numTurns turns.
 */
using UnityEngine;

public class StevenUkuleleStrong : StevenUkulele
{
	public int numTurns = 2;
	
	protected override void DoIt()
	{
		int targetCount = _targets.Count;
		
		for(int i=0; i<targetCount; i++)
		{
			_targets[i].PlayHeal();
			_targets[i].AddStatusEffect(typeof(AttackUp), numTurns);
		}
	}
}
