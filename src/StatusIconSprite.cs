/*
 * Shows the icon of one status effect and plays a reactivation animation whenever its rounds
 * change. Init rebinds it to another effect, or to none when given null.
 */
using UnityEngine;

public class StatusIconSprite : MonoBehaviour {
	public tk2dSprite sprite;
	public Animator animator;
	public tk2dAnimationAdapter adapter;

	public StatusEffect effect { get { return _effect; } }

	private StatusEffect _effect;

	/// <summary>
	/// Missing references are filled in from children.
	/// </summary>
	private void Awake () {
		if (sprite == null) {
			sprite = GetComponentInChildren<tk2dSprite>();
		}
		if (animator == null) {
			animator = GetComponentInChildren<Animator>();
		}
		if (adapter == null) {
			adapter = GetComponentInChildren<tk2dAnimationAdapter>();
		}
	}

	public void Init (StatusEffect effect = null) {
		// Unsubscribes from the previous effect first, so an icon reused for a new effect stops
		// reacting to the old one.
		if (_effect != null) {
			_effect.IconUpdated -= HandleIconUpdated;
			_effect.RoundsUpdated -= HandleRoundsUpdated;
		}

		_effect = effect;

		if (_effect != null) {
			_effect.IconUpdated += HandleIconUpdated;
			_effect.RoundsUpdated += HandleRoundsUpdated;
			HandleIconUpdated(effect);
		}
	}

	private void HandleIconUpdated (StatusEffect effect) {
		if (!string.IsNullOrEmpty(_effect.iconSpriteName)) {
			// The sprite is shown only if SetSprite succeeds for that name.
			sprite.gameObject.SetActive(sprite.SetSprite(_effect.iconSpriteName));
		}
		else {
			sprite.gameObject.SetActive(false);
		}
	}

	private void HandleRoundsUpdated (int rounds) {
		// Restarts Reactivate from its beginning on each rounds change, even mid-play.
		animator.Play("Reactivate", -1, 0f);
	}
}
