/*
 * Shows a pooled GemGUI panel for a party member when its UI item is pressed or when Show is
 * called. A coroutine slides the panel in, waits while a countdown stays positive, slides it out
 * and returns it to the pool, and _state tracks Intro, Idle, Outro and None along the way. Show
 * and Hide only adjust the countdown or restart the sequence. Presses on the panel itself are
 * forwarded through the Down event.
 */
using UnityEngine;
using System.Collections;

public class GemHealthTap : MonoBehaviour {
	public PlayerCharacter gem;

	public float defaultDuration = 2;
	public float xOffset = 0;

	public bool tapToShow = true;
	public bool onRelease = false;

	public GemGUI gui {
		get {
			return _gui;
		}
	}

	private GemHealthTapState _state;
	private GemGUI _gui;

	private float _duration;

	private IEnumerator _curSequence;

	public event System.Action<GemHealthTap> Down;

	void Awake() {
		if(gem == null) {
			gem = GetComponent<PlayerCharacter>();
		}
	}

	void OnEnable() {
		if(onRelease == true) {
			gem.uiItem.OnClick += HandleOnDown;
		}
		else {
			gem.uiItem.OnDown += HandleOnDown;
		}
	}

	void OnDisable() {
		// Both handlers are removed because OnEnable attached only one of them, chosen by
		// onRelease.
		gem.uiItem.OnClick -= HandleOnDown;
		gem.uiItem.OnDown -= HandleOnDown;

		// Deactivating the object ends ShowSequence, so its GUI is pooled here and Show can start
		// again.
		if(!gameObject.activeInHierarchy && _gui != null) {
			_gui.playerCharacter = null;
			_gui.uiItem.OnDown -= HandleOnDownGemGUI;
			ObjectPool.PoolObject2(_gui.gameObject, false);
			_gui = null;
			_state = GemHealthTapState.None;
			_curSequence = null;
		}
	}

	public void Show() {
		// float.MaxValue keeps the panel up until Hide sets the countdown to zero.
		Show(float.MaxValue);
	}

	public void Show(float duration) {
		_duration = duration;

		// During Intro or Idle only the countdown changes, which extends or shortens the visible
		// time; during Outro the exit is abandoned and its panel pooled so that a fresh intro
		// starts.
		if(_state == GemHealthTapState.None || _state == GemHealthTapState.Outro) {
			if(_curSequence != null) {
				StopCoroutine(_curSequence);

				if(_gui != null) {
					_gui.playerCharacter = null;
					_gui.uiItem.OnDown -= HandleOnDownGemGUI;
					ObjectPool.PoolObject2(_gui.gameObject, false);
					_gui = null;
				}
			}

			_curSequence = ShowSequence();
			StartCoroutine(_curSequence);
		}
	}

	public void Hide() {
		_duration = 0;
	}

	private void HandleOnDown() {
		if(tapToShow) {
			Show(defaultDuration);
		}
	}

	private IEnumerator ShowSequence() {
		_state = GemHealthTapState.Intro;

		_gui = ObjectPool.instance.GetObjectByComponent<GemGUI>("GemGUI", false);
		// A pooled panel may still carry a tween from an earlier use, so that tween is killed
		// before the panel is moved.
		Holoville.HOTween.HOTween.Kill(_gui.transform);

		_gui.playerCharacter = gem;
		_gui.transform.parent = GUICamera.instance.anchorUpperCenter;
		_gui.transform.localPosition = new Vector3(xOffset, 40, 0);
		_gui.uiItem.OnDown += HandleOnDownGemGUI;
		_gui.gameObject.SetActive(true);

		Holoville.HOTween.Tweener tween = Holoville.HOTween.HOTween.To(_gui.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(xOffset, -25, 0)).Ease(Holoville.HOTween.EaseType.EaseOutBack));
		yield return StartCoroutine(tween.WaitForCompletion());

		_state = GemHealthTapState.Idle;

		while(_duration > 0) {
			yield return null;
			_duration -= Time.deltaTime;
		}

		_state = GemHealthTapState.Outro;
		tween = Holoville.HOTween.HOTween.To(_gui.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(xOffset, 50, 0)).Ease(Holoville.HOTween.EaseType.EaseInBack));
		yield return StartCoroutine(tween.WaitForCompletion());

		_state = GemHealthTapState.None;
		_gui.playerCharacter = null;
		_gui.uiItem.OnDown -= HandleOnDownGemGUI;
		ObjectPool.PoolObject2(_gui.gameObject, false);
		_gui = null;

		_curSequence = null;
	}

	private void HandleOnDownGemGUI() {
		if(Down != null) {
			Down(this);
		}
	}
}
