/*
 * Pooled popup offering terms of use and privacy policy buttons plus an accept button. Show takes
 * it from the object pool and activates it, and OnEnable attaches it to a GUI camera and
 * subscribes the buttons. The two link buttons only raise events for the caller to handle.
 * Accepting plays the outro, raises Closed and returns the popup to the pool.
 */
using UnityEngine;
using System.Collections;

public class ToUPPPopup : MonoBehaviour {
	public event System.Action TermsOfUse;
	public event System.Action PrivacyPolicy;
	public event System.Action Closed;

	public tk2dUIItem touchBlocker;
	public tk2dSlicedSprite backing;
	public tk2dUIItem termsOfUseButton;
	public tk2dUIItem privacyPolicyButton;
	public tk2dUIItem acceptButton;
	public Animator animator;

	public tk2dCameraAnchor anchor;

    private void OnEnable() {
		// Anchors to the first camera whose culling includes the GUI layer and parents the popup
		// under it; if none matches, the anchor stays as it was.
		for (int i = 0, icount = Camera.allCameras.Length; i < icount; i++) {
			if (Camera.allCameras[i].LayerCullingIncludes("GUI")) {
				anchor.AnchorCamera = Camera.allCameras[i];
				transform.parent = anchor.AnchorCamera.transform;
				break;
			}
		}

		termsOfUseButton.OnClick += HandleOnTermsOfUse;
		privacyPolicyButton.OnClick += HandleOnPrivacyPolicy;
		acceptButton.OnClick += HandleOnAccept;
	}

    private void OnDisable() {
		termsOfUseButton.OnClick -= HandleOnTermsOfUse;
		privacyPolicyButton.OnClick -= HandleOnPrivacyPolicy;
		acceptButton.OnClick -= HandleOnAccept;
	}

	public void Close() {
		StartCoroutine(CloseSequence());
	}

	private void HandleOnTermsOfUse() {
		if (TermsOfUse != null) {
			TermsOfUse();
		}
	}

	private void HandleOnPrivacyPolicy() {
		if (PrivacyPolicy != null) {
			PrivacyPolicy();
		}
	}

	private void HandleOnAccept() {
		Close();
	}

	private IEnumerator CloseSequence() {
		// Handlers come off before the outro, so clicks during the 0.167 second animation do
		// nothing.
		termsOfUseButton.OnClick -= HandleOnTermsOfUse;
		privacyPolicyButton.OnClick -= HandleOnPrivacyPolicy;
		acceptButton.OnClick -= HandleOnAccept;

		animator.Play("Outro");
		yield return new WaitForSeconds(0.167f);

		if (Closed != null) {
			Closed();
		}

		ObjectPool.PoolObject2(gameObject, false);
	}

	public static ToUPPPopup Show () {
		// Fetched by its pool name; activating it runs OnEnable, which does the camera hookup.
		ToUPPPopup popup = ObjectPool.instance.GetObjectByComponent<ToUPPPopup>("ToU_PP_Popup", false);
		popup.gameObject.SetActive(true);

		return popup;
	}
}
