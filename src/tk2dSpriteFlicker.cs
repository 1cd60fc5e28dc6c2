/*
 * Alternates a sprite's alpha between alpha1 and alpha2 every delay seconds, restarting at alpha1
 * on each enable.
 */
using UnityEngine;

public class tk2dSpriteFlicker : MonoBehaviour {
	public tk2dBaseSprite sprite;
	public float delay = 0;
	public float alpha1 = 1;
	public float alpha2 = 0.75f;

	private float delayCount;
	private bool isAlpha1;

	void OnEnable() {
		if(sprite == null) {
			sprite = GetComponent<tk2dBaseSprite>();
		}

		delayCount = delay;

		Color color = sprite.color;
		color.a = alpha1;
		sprite.color = color;

		isAlpha1 = true;
	}

	void LateUpdate() {
		if(delayCount <= 0) {
			// Adding delay rather than resetting the counter keeps the period even; with delay 0
			// the alpha flips every frame.
			delayCount += delay;

			Color color = sprite.color;
			color.a = isAlpha1 ? alpha2 : alpha1;
			isAlpha1 = !isAlpha1;

			sprite.color = color;
		}
		else {
			delayCount -= Time.deltaTime;
		}
	}
}
