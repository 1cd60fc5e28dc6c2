using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Summons a pooled decoy in battle and makes enemies aggro on it. Outside battle only the backpack
/// animation plays.
/// </summary>
public class BagelSandwichItemEffect : ItemActionEffect
{
	public Vector3 roomOffset = Vector3.zero;
	public int threatOnAdd = 1000;
	
	public override IEnumerator Play()
	{
		yield return StartCoroutine(base.Play());

		if(_battleController == null)
		{
			yield return StartCoroutine(PlayOutOfBattle());
		}
		else
		{
			yield return StartCoroutine(PlayInBattle());
		}
		
		yield return StartCoroutine(CloseBackpack());
	}

	private IEnumerator PlayInBattle()
	{
		itemSprite.gameObject.SetActive(false);

		// Get the item being used and its BC.
		BagelSandwichBC bagelSandwich = ObjectPool.instance.GetObjectByComponent<BagelSandwichBC>("BagelSandwich");
		// The decoy spawns 20 units ahead of the leader along its facing and 32 units up. A leader
		// with direction x = -1 spawns it 20 units to the left.
		bagelSandwich.transform.position = GameController.instance.leader.transform.position + new Vector3(20.0f * GameController.instance.leader.battleChar.direction.directionVector.x, 32.0f, 0.0f);
		bagelSandwich.direction.direction = _battleController.players[0].direction.direction;
		bagelSandwich.gameObject.SetActive(true);

		// Move item to the center of the room.
		Tweener tween = HOTween.To(bagelSandwich.transform, 1.383f, new TweenParms().Prop("position", GameController.instance.curRoom.transform.position + roomOffset).Ease(EaseType.EaseOutSine));

		// Add the item to the battle party.
		_battleController.AddSecondaryPlayer(bagelSandwich);

		// All enemies get aggro on it.
		int len = _battleController.enemies.Count;
		// Threat is added while the tween is still running. Enemies without a threat meter are
		// skipped.
		for(int i = 0; i < len; ++i)
		{
			if(_battleController.enemies[i].threatMeter != null)
			{
				_battleController.enemies[i].threatMeter.AddThreat(bagelSandwich, threatOnAdd);
			}
		}

		// Wait for the tween to finish.
		yield return StartCoroutine(tween.WaitForCompletion());
	}

	private IEnumerator PlayOutOfBattle()
	{
		yield break;
	}
}
