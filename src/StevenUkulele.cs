/*
 * Plays a ukulele sequence: lowers the battle music, plays a random intro sound and the caster's
 * intro animation, starts songClip, then runs the pooled notes through intro, numLoops loops and
 * outro. DoIt runs between the loops and the outro and is where subclasses act on the targets.
 * Afterwards the music returns to 1, the intro animation plays in reverse, and Reset returns the
 * notes to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StevenUkulele : ActionEffect
{
	private static List<string> introSounds = new List<string>()
	{
		"sfx_steven_ukuleleintro1",
		"sfx_steven_ukuleleintro2",
		"sfx_steven_ukuleleintro3"
	};
	
	public AudioClip songClip;
	
	public int numLoops = 1;
	
	private AEAnimationControllerTk2dNew ukuleleNotes;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		ukuleleNotes = ObjectPool.instance.GetObjectByComponent<AEAnimationControllerTk2dNew>("StevenUkuleleNotes");
	}
	
	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		
		// Keeps the caster from dropping to its default animation between clips; set back to true
		// at the end.
		_caster.animator.returnToDefault = false;
		
		GFAudioManager.instance.FadeTo("battle_music", 0.25f, 0.5f);
		
		if(introSounds.Count > 0)
		{
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+introSounds[UnityEngine.Random.Range(0, introSounds.Count)], GFAudioManager.SFX_GROUP);
		}
		
		_caster.animator.Play("ukulele_intro");
		
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		
		while(anim.isPlaying) yield return null;
		
		GFAudioManager.instance.PlayClip(songClip, 1f, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		_caster.animator.Play("ukulele_idle");
		
		ukuleleNotes.transform.position = _caster.transform.position;
		
		ukuleleNotes.gameObject.SetActive(true);
		
		ukuleleNotes.Play("intro");
		
		anim = ukuleleNotes.currentAnim;
		
		while(anim.isPlaying) yield return null;
		
		// Local counter shadowing the field; a numLoops of zero skips the loop.
		int numLoops = 0;
		
		while(numLoops < this.numLoops)
		{
			ukuleleNotes.Play("loop");
			
			anim = ukuleleNotes.currentAnim;
			
			while(anim.isPlaying) yield return null;
			
			numLoops++;
		}
		
		DoIt();
		
		ukuleleNotes.Play("outro");
		
		anim = ukuleleNotes.currentAnim;
		
		while(anim.isPlaying) yield return null;
		
		ukuleleNotes.gameObject.SetActive(false);
		
		GFAudioManager.instance.FadeTo("battle_music", 1f, 0.5f);
		
		// play intro ani backwards
		AEClipTemplate clip = _caster.animator.GetClipByName("ukulele_intro");
		clip.anim.PlayBackwards = true;
		_caster.animator.PlayFromFrame(clip.name, clip.anim.lastFrame, true);
		
		anim = _caster.animator.currentAnim;
		while(anim.isPlaying) yield return null;
		// PlayBackwards is set on the clip template itself, so it is turned off again after the
		// reverse play.
		clip.anim.PlayBackwards = false;
		
		_caster.animator.returnToDefault = true;
		_caster.animator.PlayDefault();
	}
	
	protected virtual void DoIt()
	{
		// override for behaviors
	}
	
	protected override void Reset()
	{
		base.Reset();
		
		// Reset is also a Unity editor message, so pooling is skipped outside play mode.
		if(!Application.isPlaying) return;
		
		ObjectPool.PoolObject2(ukuleleNotes.gameObject, false);
		ukuleleNotes = null;
	}
}
