using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pearl's aimed shot. The aim gauge shows at the caster and turns with the player's drag; at the
/// release the shot flies along the gauge's angle and each enemy on that line takes the caster's hit.
/// </summary>
public class PearlFBall : PearlThrowEffect
{
	PearlFBallGUI aimGUI;
	PearlSpear shot;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		aimGUI = ObjectPool.instance.GetObjectByComponent<PearlFBallGUI>("PearlFBallGUI", false);
		shot = ObjectPool.instance.GetObjectByComponent<PearlSpear>("PearlFBallShot", false);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		aimGUI.transform.position = _caster.center;
		aimGUI.flipped = _caster.direction.direction == Direction.West;
		yield return StartCoroutine(aimGUI.Show());

		// Aimed while the finger is down, fired as it lifts.
		while (!aimGUI.isDown)
		{
			yield return null;
		}
		while (aimGUI.isDown)
		{
			yield return null;
		}

		// The flipped gauge points the other way at the same rotation.
		float angle = aimGUI.transform.eulerAngles.z * Mathf.Deg2Rad + (aimGUI.flipped ? Mathf.PI : 0f);
		Vector3 start = aimGUI.transform.position;
		yield return StartCoroutine(aimGUI.Hide());

		yield return StartCoroutine(Throw(shot, start, angle));
	}

	protected override void Reset()
	{
		base.Reset();

		ObjectPool.PoolObject2(aimGUI.gameObject, false);
		aimGUI = null;

		ObjectPool.PoolObject2(shot.gameObject, false);
		shot = null;
	}
}
