/*
 * Ukulele variant that plays the heal effect on each target and removes its debuffs.
 */
using UnityEngine;

public class StevenUkuleleCure : StevenUkulele
{
	protected override void DoIt()
	{
		int targetCount = _targets.Count;
		
		for(int i=0; i<targetCount; i++)
		{
			_targets[i].PlayHeal();
			_targets[i].RemoveStatusEffectsByType(StatusEffectType.Debuff);
		}
	}
}
