/*
 * Sizes an experience bar's fill to the character level's progress and hides the fill at max
 * level. It refreshes when the level raises Updated, when the width changes, and when the bar
 * starts or is enabled.
 */
using UnityEngine;

public class XPBar : MonoBehaviour {
	public tk2dSlicedSpriteHelper backing;
	public tk2dSlicedSpriteHelper fill;

	public AudioClip fillSound;

	private float _width;
	private CharacterLevel _level;

	void Awake() {
		_width = backing.slicedSprite.dimensions.x;
	}

	void Start() {
		if(_level != null) {
			HandleOnStatsChange();
		}
	}

	void OnEnable() {
		if(_level != null) {
			HandleOnStatsChange();
		}
	}

	private void HandleOnStatsChange() {
		if(_level == null) {
			return;
		}

		if(_level.isMaxLevel) {
			fill.gameObject.SetActive(false);
		}
		else {
			fill.gameObject.SetActive(true);
			// The fill scales with the backing width: a 200-wide bar at 0.35 progress gets a
			// 70-wide fill.
			fill.Width = _width * _level.progress;
		}
	}

	public float width {
		get {
			return _width;
		}
		set {
			if(value == _width) {
				return;
			}

			_width = value;
			backing.Width = _width;

			HandleOnStatsChange();
		}
	}

	public CharacterLevel level {
		get {
			return _level;
		}
		set {
			if(value == _level) {
				return;
			}

			// The handler moves from the old level to the new one, so only the current level can
			// refresh the bar.
			if(_level != null) {
				_level.Updated -= HandleOnStatsChange;
			}

			_level = value;

			if(_level != null) {
				_level.Updated += HandleOnStatsChange;
				HandleOnStatsChange();
			}
		}
	}
}
