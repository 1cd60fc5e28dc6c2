using UnityEngine;
using System.Collections;

/// <summary>
/// An effect of Pearl's that sends a spear flying from a point along an angle, each enemy it touches
/// taking the caster's hit: the spear throw and the aimed shot, each aimed with its own GUI.
/// </summary>
public abstract class PearlThrowEffect : ActionEffect
{
	public float speed = 600f;
	public float damageModifier = 1f;

	private bool _flightDone;

	/// <summary>
	/// Sends the spear from start along angle (radians) and waits until its flight ends.
	/// </summary>
	protected IEnumerator Throw(PearlSpear spear, Vector3 start, float angle)
	{
		_flightDone = false;
		spear.transform.position = start;
		spear.transform.rotation = Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg);

		// Speed is set before the spear is enabled, which works out its life from it.
		spear.angle = angle;
		spear.speed = speed;
		spear.TargetHit += HandleTargetHit;
		spear.Death += HandleDeath;
		spear.gameObject.SetActive(true);
		spear.checkForHits = true;

		while (!_flightDone)
		{
			yield return null;
		}
	}

	private void HandleTargetHit(BattleCharacter target)
	{
		HitTarget(_caster, target, damageModifier);

		if (target.stats.isDead)
		{
			target.MarkAsDead();
		}
	}

	private void HandleDeath(PearlSpear spear)
	{
		spear.TargetHit -= HandleTargetHit;
		spear.Death -= HandleDeath;
		_flightDone = true;
	}
}
