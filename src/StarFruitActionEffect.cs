/*
 * After the casting part, flies the item sprite onto the star display in the battle GUI, adds
 * numStars to the battle stars, pauses one second and closes the backpack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class StarFruitActionEffect : ItemActionEffect
{
	public int numStars = 2;

	public override IEnumerator Play()
	{
		yield return StartCoroutine(base.Play());

		tk2dSprite starSprite = GUICamera.instance.battleGUI.stevenGUI.starSprite;
		// One above the star sprite keeps the item drawn over it.
		itemSprite.SortingOrder = starSprite.SortingOrder + 1;
		Tweener tweener = HOTween.To(itemSprite.transform, 0.25f, new TweenParms().Prop ("position", starSprite.transform.position).Ease(EaseType.EaseInCirc));
		while(!tweener.isComplete)
		{
			yield return null;
		}

		itemSprite.gameObject.SetActive(false);
		_battleController.AddStars(numStars);

		yield return new WaitForSeconds(1.0f);

		yield return StartCoroutine(CloseBackpack());
	}
}
