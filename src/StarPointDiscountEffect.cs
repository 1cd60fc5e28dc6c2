/*
 * In battle, sets the next action discount from discountAmount after the casting part; out of
 * battle only the casting and closing steps run.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StarPointDiscountEffect : ItemActionEffect
{
	public int discountAmount = 0;
	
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
		// A discountAmount of 0 stores the negated maxStarCount, e.g. 5 becomes -5.
		_battleController.nextActionDiscount =  discountAmount == 0 ? -(_battleController.maxStarCount) : discountAmount;
		yield break;
	}
	
	private IEnumerator PlayOutOfBattle()
	{
		yield break;
	}
}
