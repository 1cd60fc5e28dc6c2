/*
 * Drives one pooled rocket-fist effect made of a fist sprite, a fire sprite and smoke particles
 * under an Animation. Miss plays the miss clip, waits until it stops, then runs HideAndRemove.
 * HideAndRemove makes both sprites transparent, stops smoke emission, waits for the remaining
 * particles to die and returns the object to the pool. OnDisable restores the transform, colours
 * and emission so a reused instance starts visible. FlipH mirrors the whole rig.
 */
using UnityEngine;
using System.Collections;

public class GarnetRocketFist : MonoBehaviour {
	
	public Animation animator;
	
	public tk2dSprite fistSprite;
	public tk2dSpriteAnimator fireSprite;
	public ParticleSorter smokeParticles;
	
	public string missAnim = string.Empty;
	
	private bool _flipH = false;
	
	void OnDisable() {
		animator.transform.localPosition = Vector3.zero;
		animator.transform.localRotation = Quaternion.identity;
		
		fistSprite.color = Color.white;
		fireSprite.Sprite.color = Color.white;
		smokeParticles.particleSystem.enableEmission = true;
	}
	
	public IEnumerator Miss() {
		animator.Play(missAnim);
		while( animator.isPlaying ) {
			yield return null;
		}
		yield return StartCoroutine(HideAndRemove());
	}
	
	public IEnumerator HideAndRemove() {
		fistSprite.color = Color.clear;
		fireSprite.Sprite.color = Color.clear;
		smokeParticles.particleSystem.enableEmission = false;
		// Waiting on the live particle count rather than a fixed time lets smoke already in the
		// air fade out before the object is pooled.
		while (smokeParticles.particleSystem.particleCount > 0) {
			yield return null;
		}
		ObjectPool.PoolObject2(gameObject);
	}
	
	public bool FlipH {
		set {
			// The guard matters because each real change negates the z offsets again, so
			// reapplying the same value would flip the depths without turning the rig.
			if (value == _flipH) {
				return;
			}
			
			_flipH = value;
			
			// flip the whole thing on y axis
			if (_flipH) {
				transform.localRotation = Quaternion.Euler(0, 180, 0);
			} else {
				transform.localRotation = Quaternion.Euler(0, 0, 0);
	
			}
			
			// flip the fist and star
			Vector3 localPos = fistSprite.transform.localPosition;
			// After the 180-degree y turn, local z maps to the opposite world z, so negating it
			// keeps each part's depth. For example, a fist at local z -1 would land at world +1
			// after the turn; set to +1, it stays at -1.
			localPos.z = -localPos.z;
			fistSprite.transform.localPosition = localPos;
			
			localPos = fireSprite.transform.localPosition;
			localPos.z = -localPos.z;
			fireSprite.transform.localPosition = localPos;
			
			// flip the smoke particles
			localPos = smokeParticles.transform.localPosition;
			localPos.z = -localPos.z;
			smokeParticles.transform.localPosition = localPos;
		}
		get {
			return _flipH;
		}
	}
}
