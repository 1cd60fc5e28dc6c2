/*
 * Heals the first target with a pooled flower effect. Init takes the effect from the pool and
 * hides it. Play starts the caster's attack animation and, at addEffectFrame, shows the effect on
 * the target's center, one sorting order above the target. The heal of healAmount is applied when
 * the effect reaches healFrame, and Play ends when the effect stops playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenFlowerHealerHeal : ActionEffect
{	
	public AudioClip healSound;
	
	public int healAmount = 10;
	public int addEffectFrame = 10;
	public int healFrame = 5;
	
	private BattleCharacter _target;
	private Transform effect;
	private ParticleSorter effectParticles;
	private AEAnimationTk2dNew effectAnimation;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		_target = _targets[0];
		effect = ObjectPool.instance.GetObjectForType("Green_FlowerHealFX", false, Vector3.zero, true).transform;
		effectParticles = effect.GetComponentInChildren<ParticleSorter>();
		effectAnimation = effect.GetComponentInChildren<AEAnimationTk2dNew>();
		effect.gameObject.SetActive(false);
	}

	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());
		_caster.animator.Play("attack", false, true, false);
		GFAudioManager.instance.PlayClip(healSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		AEAnimationTk2d anim = _caster.animator.currentAnim;
		while(anim.currentFrame < addEffectFrame)
		{
			yield return null;
		}
		effect.position = _target.center;
		effectAnimation.SortingOrder = _target.animator.sortingOrder + 1;
		effectParticles.sortingOrder = _target.animator.sortingOrder + 1;
		effect.gameObject.SetActive(true);
		effectAnimation.GoToAndPlay(0);
		// healFrame counts frames of the effect animation, not the caster's, so by default the
		// heal lands 5 effect frames after the effect starts.
		while(effectAnimation.currentFrame < healFrame)
		{
			yield return null;
		}
		_target.Heal(healAmount);
		while(effectAnimation.isPlaying)
		{
			yield return null;
		}
	}
}
