/*
 * The boss swallows the fish parked in its fishList. The caster and every fish play suckUp, with
 * particles spawned at each fish. After the caster's clip ends, all fish are pooled and their
 * sortables removed, then the state becomes MouthClosed and mouthClose plays through.
 * returnToDefault is off during suckUp and turned back on before mouthClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlueBossSuckUp : ActionEffect
{
	public AudioClip suckSound;
	public float suckSoundDelay;
	
	private BlueBossBC blueBossBC;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		blueBossBC = _caster as BlueBossBC;
	}
	
	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		
		_caster.animator.returnToDefault = false;
		_caster.animator.Play("suckUp");
		
		GFAudioManager.instance.PlayClip(suckSound, 1, false, suckSoundDelay, 128, GFAudioManager.SFX_GROUP);

		// Fish count is read once; fishList is not changed during this loop.
		int len = blueBossBC.fishList.Count;
		for (int i = 0; i < len; ++i) {
			blueBossBC.fishList[i].animator.Play("suckUp");
			ObjectPool.instance.GetObjectForType("BlueBoss_FishSuckup_ParticleSystem", false, blueBossBC.fishList[i].transform.position);
		}

		AEAnimationTk2d anim = _caster.animator.currentAnim;
		
		while (anim.isPlaying) {
			yield return null;
		}

		// Empties fishList from the end, taking each fish's sortable out of the sort list before
		// returning it to the pool.
		while (blueBossBC.fishList.Count > 0) {
			_battleController.sortManager.sortList.Remove(blueBossBC.fishList[blueBossBC.fishList.Count-1].sortable);
			ObjectPool.PoolObject2(blueBossBC.fishList[blueBossBC.fishList.Count-1].gameObject, false);
			blueBossBC.fishList.RemoveAt(blueBossBC.fishList.Count-1);
		}

		blueBossBC.SetState(BlueBossState.MouthClosed, false);
		_caster.animator.returnToDefault = true;
		_caster.animator.Play("mouthClose");
		
		anim = _caster.animator.currentAnim;
		
		while (anim.isPlaying) {
			yield return null;
		}
	}
}
