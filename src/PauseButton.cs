/*
 * Pauses through PauseManager when clicked, and while PauseManager reports paused it hides its
 * sprite and disables its input, restoring both on unpause.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

	public tk2dUIItem uiItem;
	
	public tk2dSprite buttonSprite;


	private void Awake() {
		if(uiItem == null) {
			uiItem = this.GetComponent<tk2dUIItem>();
		}
	}
	
	private void OnEnable() {
		uiItem.OnClick += HandleOnClick;
		PauseManager.instance.OnPaused += HandleOnPaused;
	}
	
	private void OnDisable() {
		uiItem.OnClick -= HandleOnClick;
		PauseManager.instance.OnPaused -= HandleOnPaused;
	}
	
	void OnDestroy() {
		PauseManager.instance.OnPaused -= HandleOnPaused;
	}
	
	private void HandleOnClick() {
		PauseManager.instance.Pause();
	}
	
	private void HandleOnPaused(bool value) {
		buttonSprite.gameObject.SetActive(!value);
		uiItem.enabled = !value;
	}
}
