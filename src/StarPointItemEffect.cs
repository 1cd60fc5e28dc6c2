using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Flies the item icon from this object's position to the star counter, then adds starPoints. It
/// neither calls base.Play nor CloseBackpack, so no backpack animation plays.
/// </summary>
public class StarPointItemEffect : ItemActionEffect
{
	public int starPoints = 1;
	
	public override IEnumerator Play()
	{
		// Show the item icon.
		itemSprite = ObjectPool.instance.GetObjectForType("GameSpriteSprite", false, transform.position, true).GetComponent<tk2dSprite>();
		itemSprite.renderer.sortingLayerName = "UI";
		itemSprite.SetSprite(_item.spriteName);
		itemSprite.gameObject.layer = 9;

		// Move the item icon to the star gui.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", GUICamera.instance.battleGUI.stevenGUI.starSprite.transform.position).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());

		// Remove the icon.
		itemSprite.gameObject.SetActive(false);
		
		// Add stars to the total count.
		_battleController.AddStars(starPoints);
	}
}
