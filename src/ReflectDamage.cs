using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends part of the damage the character takes back to its attackers (who are interrupted);
/// the character takes the rest.
/// </summary>
public class ReflectDamage : StatusEffect
{

#region Fields

	/// <summary>
	/// The share of each hit sent back.
	/// </summary>
	public float reflectPercent = 0.5f;

#endregion

#region Properties

	protected override string defaultIconSpriteName
	{
		get
		{
			return "gui_reflect_icon";
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Hits each attacker with its share of the amount and returns what the character still
	/// takes.
	/// </summary>
	public int Reflect(int amount, List<BattleCharacter> from)
	{
		int reflected = Mathf.CeilToInt(amount * reflectPercent);
		if (reflected <= 0 || from == null)
		{
			return amount;
		}
		for (int i = 0; i < from.Count; i++)
		{
			if (from[i] != null && from[i] != _target && !from[i].stats.isDead)
			{
				from[i].DoDamage(new DamageResult(reflected), false);
			}
		}
		return amount - reflected;
	}

#endregion

}
