using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy's grudges: threat added against the fighters of the other side. When the enemy picks a single
/// target, it goes for the one with the most threat, with the chance GameSettings.threatMeterChance.
/// </summary>
public class ThreatMeter : MonoBehaviour
{

#region Fields

	private Dictionary<BattleCharacter, int> _threat = new Dictionary<BattleCharacter, int>();

#endregion

#region Custom Methods

	/// <summary>
	/// Adds threat against a fighter.
	/// </summary>
	public void AddThreat(BattleCharacter target, int amount)
	{
		int threat;
		_threat.TryGetValue(target, out threat);
		_threat[target] = threat + amount;
	}

	/// <summary>
	/// The candidate with the most threat, if the roll against the threat meter chance succeeds; else null.
	/// </summary>
	public BattleCharacter PickTarget(List<BattleCharacter> candidates)
	{
		BattleCharacter best = null;
		int bestThreat = 0;
		for (int i = 0; i < candidates.Count; i++)
		{
			int threat;
			if (_threat.TryGetValue(candidates[i], out threat) && threat > bestThreat)
			{
				best = candidates[i];
				bestThreat = threat;
			}
		}
		if (best == null || Random.value > GameSettings.instance.threatMeterChance)
		{
			return null;
		}
		return best;
	}

#endregion

}
