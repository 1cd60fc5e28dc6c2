/*
 * Animated tutorial hand that demonstrates a tap, drag, point or slice gesture in one of several
 * directions. Changing type or direction replays the matching intro animation and re-orients the
 * hand. Changing the sorting layer pushes it to the trail and all three hand sprites. Both happen
 * again on every enable. FadeOut tweens every sprite and the trail to transparent, then returns
 * the hand to the pool.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TutorialHand : MonoBehaviour {
	public Animator animator;
	public TrailRenderer trailRenderer;
	public TrailRendererSorter trailRendererSorter;

	public tk2dSprite palmSprite;
	public tk2dSprite indexSprite;
	public tk2dSprite thumbSprite;

	/// <summary>
	/// Setting the same value is ignored, so the intro animation is not restarted; the other two
	/// setters behave alike.
	/// </summary>
	public TutorialHandType type { 
		get { return _type; } 
		set { 
			if (value == _type) {
				return;
			}
			_type = value;
			Refresh();
		} 
	}

	public TutorialHandDirection direction {
		get { return _direction; }
		set {
			if (value == _direction) {
				return;
			}
			_direction = value;
			Refresh();
		}
	}

	public string sortingLayerName {
		get { return _sortingLayerName; }
		set {
			if (value == _sortingLayerName) {
				return;
			}
			_sortingLayerName = value;
			RefreshSortingLayer();
		}
	}

	/// <summary>
	/// The type defaults to Tap and the sorting layer defaults to Default.
	/// </summary>
	private TutorialHandType _type = TutorialHandType.Tap;
	private TutorialHandDirection _direction;
	private string _sortingLayerName = "Default";
	/// <summary>
	/// Both handles stay set for the whole fade, and FadeOut uses the coroutine handle to refuse a
	/// second fade.
	/// </summary>
	private IEnumerator fadeOutSequence;
	private Sequence fadeOutTween;

	private void OnEnable () {
		Refresh();
		RefreshSortingLayer();
	}

	private void OnDisable () {
		// A fade cut short by disabling is stopped, its tweens too, and the colours and animator it
		// changed are restored, so a reused hand starts fully visible.
		if (fadeOutSequence != null) {
			StopCoroutine(fadeOutSequence);
			fadeOutSequence = null;
			fadeOutTween.Kill();
		}

		palmSprite.color = Color.white;
		indexSprite.color = Color.white;
		thumbSprite.color = Color.white;

		animator.enabled = true;
	}

	private void Refresh () {
		switch (_type) {
			case TutorialHandType.Drag:
				trailRenderer.gameObject.SetActive(true);
				// The trail colour is reset to white because an earlier fade leaves it
				// transparent.
				trailRenderer.material.color = Color.white;
				animator.Play("Drag_Intro");
				break;
			case TutorialHandType.Point:
				trailRenderer.gameObject.SetActive(false);
				animator.Play("Point_Intro");
				break;
			case TutorialHandType.Tap:
				trailRenderer.gameObject.SetActive(false);
				animator.Play("Tap_Intro");
				break;
			case TutorialHandType.Slice:
				trailRenderer.gameObject.SetActive(true);
				// Slice starts straight in its loop, and its trail colour is not reset here.
				animator.Play("Slice_Loop");
				break;
		}

		//Rotate the hand to the appropriate direction
		transform.localRotation = Quaternion.identity;
		// Rotation and scale are cleared first so a previous direction does not carry over; a
		// direction without a case keeps this identity pose.
		transform.localScale = Vector3.one;
		
		switch (_direction) {
			case TutorialHandDirection.Down:
				transform.localRotation = Quaternion.Euler(0, 0, 90);
				break;

			case TutorialHandDirection.Right:
				// Right is a horizontal mirror rather than a rotation.
				transform.localScale = new Vector3(-1, 1, 1);
				break;

			case TutorialHandDirection.Up:
				transform.localRotation = Quaternion.Euler(0, 0, -90);
				break;
		}
	}

	private void RefreshSortingLayer () {
		trailRendererSorter.sortingLayerName = _sortingLayerName;
		// Sprites without a renderer are skipped.
		if (palmSprite.renderer != null) {
			palmSprite.renderer.sortingLayerName = _sortingLayerName;
		}
		if (indexSprite.renderer != null) {
			indexSprite.renderer.sortingLayerName = _sortingLayerName;
		}
		if (thumbSprite.renderer != null) {
			thumbSprite.renderer.sortingLayerName = _sortingLayerName;
		}
	}

	public void FadeOut(float time) {
		// Ignored while the object is inactive, since a coroutine cannot start there, and while a
		// fade is already running.
		if (gameObject.activeSelf == false || fadeOutSequence != null) {
			return;
		}
		fadeOutSequence = PlayFadeOut(time);
		StartCoroutine(fadeOutSequence);
	}

	private IEnumerator PlayFadeOut(float time) {
		// The animator is switched off for the fade; OnDisable turns it back on.
		animator.enabled = false;
		Sequence seq = fadeOutTween = new Sequence();
		// All four tweens are inserted at time 0, so they run in parallel and reach alpha 0
		// linearly after time seconds.
		seq.Insert(0, HOTween.To(palmSprite, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		seq.Insert(0, HOTween.To(indexSprite, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		seq.Insert(0, HOTween.To(thumbSprite, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		seq.Insert(0, HOTween.To(trailRenderer.material, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));

		seq.Play();
		yield return StartCoroutine(seq.WaitForCompletion());
		// Cleared before pooling so that OnDisable does not treat the finished fade as unfinished.
		fadeOutSequence = null;
		ObjectPool.PoolObject2(gameObject, false);
	}
}
