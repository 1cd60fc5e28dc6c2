using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Arrow over the current target. It bobs only while enabled and is grey while disabled.
/// </summary>
public class TargetCursor : MonoBehaviour {
	public tk2dSprite sprite;
	public Vector3 bounceOffset = new Vector3(0, 6, 0);
	public float bounceTime = 0.3f;
	
	private bool _isEnabled = true;
	private Tweener tween;
	
	private static string ENABLED_SPRITE = "gui_select_arrow";
	private static string DISABLED_SPRITE = "gui_select_arrow_grey";
	
	
	void Awake() {
		if (sprite == null) {
			sprite = GetComponentInChildren<tk2dSprite>();				
		}
	}
	void OnEnable() {
		// A disabled cursor gets no tween, so the grey arrow stays still.
		if (isEnabled) {
			tween = HOTween.To (sprite.transform, bounceTime, new TweenParms().Prop(
				"localPosition", bounceOffset).Loops (-1,LoopType.Yoyo).Ease(EaseType.EaseOutSine));
		}
	}
	void OnDisable() {
		if (tween != null ) {
			tween.Kill();
			tween = null;
		}
		// Clear the bob offset so the next tween starts from rest.
		sprite.transform.localPosition = Vector3.zero;
	}
	
	public bool isEnabled {
		get {
			return _isEnabled;
		}
		set {
			if (value == _isEnabled) {
				return;
			}
			_isEnabled = value;
				
			// update sprite
			sprite.SetSprite(_isEnabled ? ENABLED_SPRITE : DISABLED_SPRITE);
			
			// Starts or stops the bob without deactivating the object. An inactive cursor has no bob
			// to stop, and OnEnable starts it when the cursor is activated.
			if (!gameObject.activeInHierarchy) {
				return;
			}
			if (_isEnabled) {
				OnEnable();
			}
			else {
				OnDisable ();
			}
		}
	}
}
