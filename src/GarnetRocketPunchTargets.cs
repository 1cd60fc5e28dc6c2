/*
 * Holds two target sprites and their highlights for the rocket punch, recording each target's
 * local position once in Awake so OnDisable can restore colour, position and hidden highlights
 * before the object is reused.
 */
using UnityEngine;
public class GarnetRocketPunchTargets : MonoBehaviour {
	public Animation animator;
	
	public tk2dSprite target1;
	public tk2dSprite target2;
	public tk2dSprite targetHighlight1;
	public tk2dSprite targetHighlight2;
	
	public Vector3 offset = new Vector3(7, 4, 0);
	
	private Vector3 target1Origin;
	private Vector3 target2Origin;
	
	void Awake() {
		if (animator == null) {
			animator = animation;
		}
		target1Origin = target1.transform.localPosition;
		target2Origin = target2.transform.localPosition;
	}
	void OnDisable() {
		target1.color = Color.white;
		target2.color = Color.white;
		
		target1.transform.localPosition = target1Origin;
		target2.transform.localPosition = target2Origin;
		
		targetHighlight1.gameObject.SetActive(false);
		targetHighlight2.gameObject.SetActive(false);
	}
}
