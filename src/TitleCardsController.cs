/*
 * Loads the TitleScreen scene in the background with activation held back, fades the sprite in,
 * holds, then fades it out before letting the scene switch.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TitleCardsController : MonoBehaviour {
	
	public tk2dSprite mirenix;
	
	public float fadeTime = 1;
	public float delayTime = 1;

	// Use this for initialization
	IEnumerator Start () {
	
		var loader = Application.LoadLevelAsync("TitleScreen");
		// Holding activation back stops TitleScreen replacing this scene before the fades finish,
		// which takes about 2 × fadeTime + delayTime, or 3 seconds at the defaults.
		loader.allowSceneActivation = false;
		
		// fade in grumpy face
		Tweener tween = HOTween.To(mirenix, fadeTime, new TweenParms().Prop("color", Color.white).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());

		// delay
		yield return new WaitForSeconds(delayTime);

		// fade out grumpy face
		tween = HOTween.To(mirenix, fadeTime, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());
	
		loader.allowSceneActivation = true;
	}

}
