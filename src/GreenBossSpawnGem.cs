/*
 * Does nothing of its own: Play only starts the base Play coroutine and ends at once, and Init and
 * Reset just call the base.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenBossSpawnGem : ActionEffect
{
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		yield break;
	}

	protected override void Reset()
	{
		base.Reset();
	}
}
