/*
 * Shows or hides a small animated marker, picking a sprite for English and a text mesh for other
 * languages on each enable. Hide plays Outro and deactivates the marker after 0.2 seconds; calling
 * Show during that wait cancels the hide and replays Intro instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WatchCN : MonoBehaviour {
	public Animator animator;
	public tk2dSprite sprite;
	public tk2dTextMesh textMesh;

	private IEnumerator hideSequence;

	void OnEnable() {
		if(Language.CurrentLanguage() == LanguageCode.EN) {
			sprite.gameObject.SetActive(true);
			textMesh.gameObject.SetActive(false);
		}
		else {
			sprite.gameObject.SetActive(false);
			textMesh.gameObject.SetActive(true);
		}
	}

	public void Show() {
		if(hideSequence != null) {
			StopCoroutine(hideSequence);
			hideSequence = null;

			animator.Play("Intro");
		}
		else if(gameObject.activeSelf == false) {
			gameObject.SetActive(true);
		}
	}

	public void Hide() {
		// Ignored while already hiding or inactive, so repeated calls do not stack sequences.
		if(hideSequence != null || gameObject.activeSelf == false) {
			return;
		}

		hideSequence = PlayHide();
		StartCoroutine(hideSequence);
	}

	private IEnumerator PlayHide() {
		animator.Play("Outro");
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActive(false);
		hideSequence = null;
	}
}
