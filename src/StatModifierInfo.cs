/*
 * Record of one stat change: affected stat, amount and remaining rounds.
 */
using UnityEngine;

public class StatModifierInfo
{
	public CharacterStatsType type;
	public float value;
	public int rounds;		// Use -1 for forever
	
	public tk2dSprite sprite;
}
