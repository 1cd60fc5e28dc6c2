/*
 * Opens the boss's mouth: it sets the MouthOpen state, plays mouthOpen with a sound delayed by
 * openSoundDelay, and finishes when the caster's animation stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlueBossOpenMouth : ActionEffect
{
	public AudioClip openSound;
	public float openSoundDelay;

	private BlueBossBC blueBossBC;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);

		blueBossBC = _caster as BlueBossBC;
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		blueBossBC.SetState(BlueBossState.MouthOpen, false);
		_caster.animator.Play("mouthOpen");
		
		GFAudioManager.instance.PlayClip(openSound, 1, false, openSoundDelay, 128, GFAudioManager.SFX_GROUP);
		
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		
		while (anim.isPlaying) {
			yield return null;
		}
	}
}
