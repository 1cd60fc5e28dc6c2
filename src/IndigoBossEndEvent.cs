using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Ends the Indigo boss fight: freezes the boss and all three tails, flashes twice, plays the
/// leader's item collect while the boss dies, then returns the leader to idle.
/// </summary>
public class IndigoBossEndEvent : BattleEvent
{
	public IndigoBossEndEvent ()
	{
	}
	
	public override IEnumerator Play (BattleController controller)
	{
		IndigoBossBody body = null;
		// Uses the first IndigoBossBody among the starting enemies; the sequence needs one to be
		// present.
		int len = controller.startingEnemies.Count;
		for (int i = 0; i < len; i++)
		{
			if (controller.startingEnemies[i] is IndigoBossBody)
			{
				body = controller.startingEnemies[i] as IndigoBossBody;
				break;
			}
		}
		
		// stop boss animation
		body.animator.currentAnim.Stop();
		body.tail1.animator.currentAnim.Stop();
		body.tail1.tailAnimator.Stop();
		body.tail2.animator.currentAnim.Stop();
		body.tail2.tailAnimator.Stop();
		body.tail3.animator.currentAnim.Stop();
		body.tail3.tailAnimator.Stop();
		
		// delay a moment
		yield return new WaitForSeconds(1f);
		
		// flash screen initially
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, true);
		
		// wait for flash to end
		yield return new WaitForSeconds(0.25f);
		
		// flash screen again
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, true);
		
		// wait one more moment
		yield return new WaitForSeconds(0.5f);
		
		// play item collect animation for Steven
		PlayerCharacter steven = GameController.instance.leader;
		steven.animator.Play("itemCollect_intro", false, true);
		steven.animator.AddToQueue("itemCollect_hold", false, true);
		
		// Captured once, so the loop waits only on the clip current right after Play, not on the
		// queued hold clip.
		AEAnimationTk2d anim = steven.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// get prism sprite
		tk2dSprite prismSprite = ObjectPool.instance.GetObjectByComponent<tk2dSprite>("GameSpriteSprite");
		prismSprite.transform.position = steven.transform.position + new Vector3(0, 56, 0);
		prismSprite.SetSprite("item_prism");
		prismSprite.renderer.sortingLayerName = "Effects";
		prismSprite.gameObject.SetActive(true);
		
		// start to shake screen
		GameCamera.instance.screenShaker.StartShaking(new Vector3(0.1f, 0.1f, 0f), true);
		// Ramps shake intensity from 0.1 up to 2 over one second while the boss dies.
		HOTween.To(GameCamera.instance.screenShaker, 1f, new TweenParms().
			Prop("positionIntensity", new Vector3(2f, 2f, 0)));
		
		// play death of boss
		body.PlayDeath();
		
		// show death particles
		BossDeathParticles deathParticles = ObjectPool.instance.GetObjectByComponent<BossDeathParticles>
			(body.effects.deathParticlePrefab.name);
		deathParticles.transform.position = body.center;
		deathParticles.gameObject.SetActive(true);
		// Not awaited; completion is detected further down by the particle object deactivating
		// itself.
		controller.StartCoroutine(deathParticles.Play(prismSprite.gameObject, 0.05f, 6f));
		
		anim = body.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// shake again!
		GameCamera.instance.screenShaker.StartShaking(new Vector3(6f, 6f, 0f), true);
		// Starts hard at 6 and eases down to 1 over one second.
		HOTween.To(GameCamera.instance.screenShaker, 1.0f, new TweenParms().
			Prop("positionIntensity", new Vector3(1f, 1f, 0)));
		
		// wait for particles to end
		while (deathParticles.gameObject.activeSelf)
		{
			yield return null;
		}
		
		// stop shake
		GameCamera.instance.screenShaker.StopShake();
		
		// wait half a second more
		yield return new WaitForSeconds(0.5f);
		
		// remove prism
		ObjectPool.PoolObject2(prismSprite.gameObject, false);
		
		// play outro & idle for Steven
		steven.animator.Play("itemCollect_outro", false, true);
		
		anim = steven.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		steven.animator.PlayDefault(true);
	}
}
