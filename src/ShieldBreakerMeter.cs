/*
 * PlayFlash holds SweetSpot for one second and Remove holds Outro for 0.35 seconds, each then
 * returning to Default. Disabling resets scale and rotation for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShieldBreakerMeter : MonoBehaviour
{
	public AEAnimationControllerTk2dNew animator;
	public Animator animator2;
	public List<int> sweetSpotFrames;
	public List<int> missFrames;
	
	void OnDisable()
	{
		animator2.transform.localScale = Vector3.one;
		transform.rotation = Quaternion.identity;
	}
	
	public IEnumerator PlayFlash()
	{
		animator2.Play("SweetSpot");
		yield return new WaitForSeconds(1f);
		animator2.Play("Default");
	}
	
	public IEnumerator Remove()
	{
		animator2.Play("Outro");
		yield return new WaitForSeconds(0.35f);
		animator2.Play("Default");
	}
}
