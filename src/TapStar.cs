/*
 * Shows a timed tap prompt over a battle character. Offensive uses the plain sprite and clip,
 * Defensive the red ones, and Defensive is skipped for characters that cannot block. Show
 * subscribes to the effect's BonusTapped event and scales the Animator speed by the given time. A
 * tap flashes the star, spawns a pooled particle and deactivates the star after 0.1 seconds, and
 * OnDisable unhooks the effect and clears state. After enough missed taps, a reminder label and
 * hand appear and game time freezes until the next mouse press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum TapStarType {
	Offensive,
	Defensive
} // tap star

public class TapStar : MonoBehaviour {
	static private Dictionary<TapStarType, string> starSprites = new Dictionary<TapStarType, string>() {
		{TapStarType.Offensive, "gui_star_tap"},
		{TapStarType.Defensive, "gui_star_tap_red"}
	};

	public Animator animator;
	public tk2dSprite sprite;
	public tk2dAnimationAdapter animAdapter;
	public GameObject particlePrefab;
	
	private TapStarType _type;
	private BattleCharacter _battleCharacter;
	private ActionEffect _effect;
	
	void Awake() {
		// The animator stays off until Show has chosen and restarted the clip.
		animator.enabled = false;
	}
	void OnDisable() {
		sprite.scale = Vector3.one;
		_battleCharacter = null;
		if (_effect != null) {
			_effect.BonusTapped -= HandleBonusTapped;
			_effect = null;
		}
	}
	
	public void Show(BattleCharacter battleCharacter, float time, ActionEffect effect, TapStarType type=TapStarType.Offensive) {
	
		if (gameObject.activeSelf) {
			// Deactivating first runs OnDisable, which unhooks any previous effect before a new
			// one is attached, and stops coroutines left from the previous showing.
			gameObject.SetActive(false);
		}
		
		if (type == TapStarType.Defensive && !battleCharacter.properties.canBlock) {
			// Returns with the object inactive, so nothing is shown.
			return;
		}
		
		_battleCharacter = battleCharacter;
		_type = type;
		_effect = effect;
		
		_effect.BonusTapped += HandleBonusTapped;
		
		sprite.SetSprite(starSprites[_type]);
		transform.position = _battleCharacter.center;
		sprite.SortingOrder = _battleCharacter.animator.sortingOrder;
		gameObject.SetActive(true);
		
		// The tint starts at zero alpha, and PlaySuccess sets it to opaque white.
		sprite.renderer.material.SetColor("_TintColor", new Color(1, 1, 1, 0));
		
		animator.Play((_type == TapStarType.Offensive) ? "GUI_StarTap_Anim" : "GUI_StarTap_Red_Anim", -1, 0);
		
		animator.enabled = true;
		// Speed is the constant divided by time. For example, Offensive with a time of 0.416 gives
		// a speed of 0.5.
		animator.speed = (_type == TapStarType.Offensive) ? 
			0.208f/time : // value * animation length
			0.18333334f/time;
		
		// This check reads the parameter type, which equals _type at this point.
		if (type == TapStarType.Defensive && ActionEffect.noTapAttemptsDefense >= GameSettings.instance.numMissedDefenseTaps) {
			StartCoroutine(ReminderMessage(Language.Get("TAP_THE_STAR", "TUTORIALS"), 0.15f));
		} else if ((_type == TapStarType.Offensive) && ActionEffect.noTapAttemptsOffense >= GameSettings.instance.numMissedOffenseTaps) {
			StartCoroutine(ReminderMessage(Language.Get("TUTORIAL_BATTLE_5", "TUTORIALS"), 0.05f));
		}
	}
	private IEnumerator ReminderMessage(string message, float delay) {

		yield return new WaitForSeconds(delay);
		
		// The star counts as still up while its animator is enabled. PlaySuccess disables the
		// animator on a tap, which cancels the reminder.
		if (!animator.enabled) {
			yield break;
		}
	
		// woops, missed it
		GUILabelManager.instance.ShowLabel(message, TextAnchor.LowerCenter, 
				new Vector3(0, 10, 0), -1, false, "UI");
		
		// Add hand
		GUILabelManager.instance.ShowHand(TutorialHandType.Tap,
			new Vector3(-45, 65, 0), GUICamera.instance.anchorLowerRight, 
			TutorialHandDirection.Left, "UI");
			
		// With timeScale at 0, scaled waits would stall, but yield null still resumes every frame,
		// so the loop polls for a left mouse press.
		Time.timeScale = 0;
		while (true) {
			yield return null;
			if (Input.GetMouseButtonDown(0)) {
				break;
			}
		}
		Time.timeScale = 1;
		
		GUILabelManager.instance.RemoveLabel(message);
		GUILabelManager.instance.RemoveHand();
	}
	
	// EVENT HANDLERS ///////////////////////////////////////////////////////////////
	private void HandleBonusTapped() {
		// Unhooks at once so further taps on the same effect do not restart the success animation.
		_effect.BonusTapped -= HandleBonusTapped;
		StartCoroutine(PlaySuccess());
	}
	
	// PRIVATE METHODS ///////////////////////////////////////////// PRIVATE METHODS //
	private IEnumerator PlaySuccess() {
		animator.enabled = false;
		sprite.renderer.material.SetColor("_TintColor", Color.white);
		animAdapter.scale = new Vector3(1.75f, 1.75f, 1.75f);
		animAdapter.color = Color.white;
		// Spawns the particle from the pool by prefab name at the character's centre.
		ObjectPool.instance.GetObjectForType(particlePrefab.name, false, _battleCharacter.center, true);
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
} // TapStar
