/*
 * Dims the screen with a tint sprite and cuts highlight windows over chosen targets using pooled
 * mask objects. Show fades the tint in, and Hide stops the fade and deactivates the highlighter.
 * AddHighlight takes a mask from the pool and sizes it over a target, and RemoveAllHighlights
 * deactivates every active mask and returns it to the pool. The template mask is the pool's first
 * entry, and new masks are cloned from it only when the pool is empty. The last instance to wake
 * becomes the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TutorialHighlighter : MonoBehaviour {
	public tk2dSprite tintSprite;
	public tk2dUIMask mask;

	static private TutorialHighlighter _instance;

	private List<tk2dUIMask> _maskPool = new List<tk2dUIMask>();
	private List<tk2dUIMask> _activeMasks = new List<tk2dUIMask>();

	private void Awake () {
		_instance = this;
		mask.gameObject.SetActive(false);
		// The template starts hidden and is reused as the first pooled mask.
		_maskPool.Add(mask);
	}

	public void Show (float alpha = 0.75f) {
		// Keeps the sprite's RGB, starts from alpha 0 and tweens to alpha (0.75 by default) over
		// 0.25 seconds, independent of time scale so it runs while the game is paused.
		Color c = tintSprite.color;

		c.a = 0f;
		tintSprite.color = c;

		Color targetColor = c;
		targetColor.a = alpha;

		tintSprite.gameObject.SetActive(true);
		gameObject.SetActive(true);
		HOTween.To(tintSprite, 0.25f, new TweenParms().Prop("color", targetColor).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

	public void Hide () {
		HOTween.Kill(tintSprite);
		gameObject.SetActive(false);
	}

	public void AddHighlight (Transform target, tk2dBaseSprite.Anchor anchor, float width, float height) {
		tk2dUIMask newMask = GetMaskFromPool();
		_activeMasks.Add(newMask);
		newMask.gameObject.SetActive(true);
		newMask.anchor = anchor;
		// Only x and y follow the target; the mask keeps its own z.
		Vector3 pos = newMask.transform.position;
		pos.x = target.position.x;
		pos.y = target.position.y;
		newMask.transform.position = pos;
		newMask.size.x = width;
		newMask.size.y = height;
		newMask.Build();
	}

	public void RemoveAllHighlights () {
		// Walks backwards so RemoveAt never shifts an entry not yet visited.
		for (int i = _activeMasks.Count-1; i >= 0; i--) {
			ReturnMaskToPool(_activeMasks[i]);
			_activeMasks.RemoveAt(i);
		}
	}

	private tk2dUIMask GetMaskFromPool() {
		tk2dUIMask returnMask = null;

		if (_maskPool.Count == 0) {
			// Clones are parented to the highlighter's parent and take the template's z.
			returnMask = (Object.Instantiate(mask.gameObject) as GameObject).GetComponent<tk2dUIMask>();
			returnMask.transform.parent = transform.parent;
			Vector3 pos = returnMask.transform.position;
			pos.z = mask.transform.position.z;
			returnMask.transform.position = pos;
		}
		else {
			returnMask = _maskPool[0];
			_maskPool.RemoveAt(0);
		}

		return returnMask;
	}

	private void ReturnMaskToPool(tk2dUIMask returnMask) {
		returnMask.gameObject.SetActive(false);
		_maskPool.Add(returnMask);
	}

	static public TutorialHighlighter instance { get { return _instance; } }
}
