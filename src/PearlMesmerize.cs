using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pearl's mesmerize. The wheel shows at the caster and spins until the player taps; the chosen
/// enemy is then mesmerized for as many turns as the slice the wheel stopped on gives.
/// </summary>
public class PearlMesmerize : ActionEffect
{
	PearlMesmerizeGUI wheel;
	BattleCharacter target;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		wheel = ObjectPool.instance.GetObjectByComponent<PearlMesmerizeGUI>("PearlMesmerizeGUI", false);
		// The upgraded wheel has its own slices.
		wheel.upgradeLevel = _caster.GetAbilityUpgradeLevel(_action);
		target = _targets[0];
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		wheel.transform.position = _caster.center;
		wheel.Show();
		yield return StartCoroutine(wheel.Spin());

		target.AddStatusEffect(typeof(Mesmerized), wheel.numTurns);
	}

	protected override void Reset()
	{
		base.Reset();

		ObjectPool.PoolObject2(wheel.gameObject, false);
		wheel = null;
	}
}
