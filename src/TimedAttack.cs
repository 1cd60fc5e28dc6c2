/*
 * Serializable settings for one timed attack: animation and sounds with their frames, bonus
 * window, shake and damage modifier.
 */
using UnityEngine;

[System.Serializable]
public class TimedAttack
{	
	public string animationName;
	public AudioClip animationSound;
	public int animationSoundFrame;
	public AudioClip hitSound;
	public int hitFrame;
	public float bonusTime;
	public float shakeTime;
	public Vector3 shakeIntensity;
	public float damageModifier = 1f;
}
