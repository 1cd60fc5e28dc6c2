/*
 * Shows and hides a pooled target marker. Hide plays Outro and pools the object after one second.
 * A Show during that wait cancels it and replays Intro.
 */
using UnityEngine;
using System.Collections;

public class ProjectileTarget : MonoBehaviour
{
	public Animator animator;
	
	private IEnumerator hideSequence;
	
	public void Show()
	{
		if(hideSequence != null)
		{
			StopCoroutine(hideSequence);
			hideSequence = null;
			animator.Play("Intro");
		}
		else if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}
	
	public void Hide()
	{
		// Ignores repeat calls while hiding or when already inactive.
		if(hideSequence != null || !gameObject.activeSelf)
		{
			return;
		}
		
		hideSequence = PlayHide();
		StartCoroutine(hideSequence);
	}
	
	private IEnumerator PlayHide()
	{
		animator.Play("Outro");
		
		yield return new WaitForSeconds(1f);
		
		hideSequence = null;
		ObjectPool.PoolObject2(gameObject, false);
	}
}
