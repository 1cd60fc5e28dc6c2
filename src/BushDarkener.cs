/*
 * Tints a sprite darker the further it sits below the camera on the y axis, and leaves alpha
 * untouched. Start resolves the camera and sprite and applies the tint once. A per-frame coroutine
 * then reapplies it only when the camera's y has moved, and enabling or disabling the component
 * starts or stops that coroutine.
 */
using UnityEngine;
using System.Collections;

public class BushDarkener : MonoBehaviour {
	public Transform mainCamera;
	public tk2dSprite sprite;

	public float minDarkenDistance = -20;
	public float maxDarkenDistance = -150;
	public float maxDarkenAmount = 0.4f;

	private Vector3 prevCameraPosition;

	private IEnumerator loopCheck;

	public Transform cachedTransform {
		get {
			if(_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}
	private Transform _cachedTransform;

	void Start() {
		if(mainCamera == null) {
			mainCamera = GameCamera.instance.transform;
		}

		if(sprite == null) {
			sprite = GetComponent<tk2dSprite>();
		}

		prevCameraPosition = mainCamera.position;
		UpdateDarkness();

		if(loopCheck == null) {
			loopCheck = LoopCheck();
			StartCoroutine(loopCheck);
		}
	}

	private IEnumerator LoopCheck() {
		while(true) {
			if(prevCameraPosition.y != mainCamera.position.y) {
				UpdateDarkness();
			}

			prevCameraPosition = mainCamera.position;

			yield return null;
		}
	}

	void OnEnable() {
		// When mainCamera is not assigned in the inspector, the first OnEnable runs before Start
		// fills it in, so Start launches the coroutine instead; checking loopCheck keeps a second
		// copy from starting.
		if(mainCamera != null && loopCheck == null) {
			loopCheck = LoopCheck();
			StartCoroutine(loopCheck);
		}
	}

	void OnDisable() {
		if(loopCheck != null) {
			StopCoroutine(loopCheck);
			loopCheck = null;
		}
	}

	private void UpdateDarkness() {
		float distanceFromCamera = cachedTransform.position.y - mainCamera.position.y;

		Color color = sprite.color;

		if(distanceFromCamera >= minDarkenDistance) {
			color.b = color.g = color.r = 1;
		}
		else if(distanceFromCamera <= maxDarkenDistance) {
			color.b = color.g = color.r = 1 - maxDarkenAmount;
		}
		else {
			// Linear between the two thresholds: at -85 the fraction is (-85 + 20) / (-150 + 20) =
			// 0.5, so darkening is 0.2 and the colour channels become 0.8.
			float zOffset = (distanceFromCamera - minDarkenDistance) / (maxDarkenDistance - minDarkenDistance);
			float darkenAmount = maxDarkenAmount * zOffset;
			color.b = color.g = color.r = 1 - darkenAmount;
		}

		sprite.color = color;
	}
}
