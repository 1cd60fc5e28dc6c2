/*
 * Plays the backpack casting part, then in battle flies the item sprite to the first target, plays
 * one of its given-item sounds, strips debuffs from every target and plays their "healed"
 * animation. Out of battle nothing happens between the shared opening and the backpack closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class CureItemEffect : ItemActionEffect
{
	private BattleCharacter _target;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		// Only this first target receives the flying sprite and the sound; the debuff loop still
		// covers the whole target list.
		_target = targets[0];
	}
	
	public override IEnumerator Play()
	{
		yield return StartCoroutine(base.Play());

		if(_battleController == null)
		{
			yield return StartCoroutine(PlayOutOfBattle());
		}
		else
		{
			yield return StartCoroutine(PlayInBattle());
		}

		yield return StartCoroutine(CloseBackpack());
	}
	
	private IEnumerator PlayInBattle()
	{
		// Move item to target.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		itemSprite.gameObject.SetActive(false);

		var audio = (_target as GemBC).givenItemSounds;
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);

		// Play AEs on the target.
		float waitTime = 0.0f;
		int len = _targets.Count;
		for(int i = 0; i < len; ++i)
		{
			_targets[i].RemoveStatusEffectsByType(StatusEffectType.Debuff);
			_targets[i].animator.Play("healed");

			// Waits for the longest "healed" animation, e.g. durations of 0.8 and 1.2 seconds give
			// a 1.2 second wait.
			if(_targets[i].animator.currentAnim.actualDuration > waitTime)
			{
				waitTime = _targets[i].animator.currentAnim.actualDuration;
			}
		}
		yield return new WaitForSeconds(waitTime);
	}

	private IEnumerator PlayOutOfBattle()
	{
		yield break;
	}
}
