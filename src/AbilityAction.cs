/*
 * Adds an ability's name, description, unlock level and attack multiplier to Action.
 */
using UnityEngine;

public class AbilityAction : Action
{
	public string abilityName;
	public string abilityDescription;
	
	public int unlocksAtLevel = 1;
	
	public float attackModifier = 1f;
}
