using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pearl's spear throw. The slingshot aim shows at the caster; once the player has pulled and let
/// go, the spear flies along the aimed line and each enemy it touches takes the caster's hit.
/// </summary>
public class PearlSpearThrow : PearlThrowEffect
{
	/// <summary>
	/// The aim's angle above the caster's facing when it shows. The player's pull lowers it by the
	/// GUI's angleDiff.
	/// </summary>
	public float initialAngle = 22.5f;

	PearlSpearThrowGUI throwGUI;
	PearlSpear spear;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		throwGUI = ObjectPool.instance.GetObjectByComponent<PearlSpearThrowGUI>("PearlSpearThrowGUI", false);
		spear = ObjectPool.instance.GetObjectByComponent<PearlSpear>("PearlSpear", false);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		// The aim is mirrored for a caster facing west.
		throwGUI.transform.position = _caster.center;
		throwGUI.flipped = _caster.direction.direction == Direction.West;
		yield return StartCoroutine(throwGUI.Show(initialAngle));

		while (throwGUI.isAiming)
		{
			yield return null;
		}

		// angleDiff is the same for the same tilt on either side, so the facing only turns the
		// line round.
		float aim = (initialAngle - throwGUI.angleDiff) * Mathf.Deg2Rad;
		float angle = Mathf.Atan2(Mathf.Sin(aim), Mathf.Cos(aim) * _caster.direction.directionVector.x);
		Vector3 start = throwGUI.transform.position;
		ObjectPool.PoolObject2(throwGUI.gameObject, false);

		yield return StartCoroutine(Throw(spear, start, angle));
	}

	protected override void Reset()
	{
		base.Reset();

		ObjectPool.PoolObject2(throwGUI.gameObject, false);
		throwGUI = null;

		ObjectPool.PoolObject2(spear.gameObject, false);
		spear = null;
	}
}
