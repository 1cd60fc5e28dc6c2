using System.Collections;
using UnityEngine;

/// <summary>
/// Preparation for an ambush: the enemies appear in a flash around the party, and they act
/// first.
/// </summary>
public class PreparingForAmbushState : PreparingForBattleState
{
	public PreparingForAmbushState()
	{
	}

	protected override IEnumerator Prepare()
	{
		// The enemies jump in before the party has lined up.
		ShowEnemies();
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, Color.white, true);
		GameCamera.instance.screenShaker.StartShaking(new Vector3(4f, 4f, 0f), true);

		yield return _controller.StartCoroutine(base.Prepare());
	}

	/// <summary>
	/// The enemies take the first turn.
	/// </summary>
	protected override void Begin()
	{
		_controller.EndPlayerTurn();
	}
}
