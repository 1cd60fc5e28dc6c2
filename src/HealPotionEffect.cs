/*
 * Heals the first target with the used item, either by the full missing amount, by a percentage of
 * calculated hit points, or by a fixed amount. In battle the item sprite flies to the target, a
 * given-item sound plays, and the heal happens only when the target is below its calculated hit
 * points. Out of battle the same flight and sound run, but the target's gem health display is
 * shown for the heal and hidden after a wait. Both paths end with the shared backpack closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class HealPotionEffect : ItemActionEffect
{
	public int healAmount = -1;
	public bool isPercent = false;
	public GameObject gemGUIPrefab;
	
	private BattleCharacter _target;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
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
		// Move item to gust.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseOutSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		itemSprite.gameObject.SetActive(false);

		var audio = (_target as GemBC).givenItemSounds;
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);

		if(_target.stats.hitPoints < _target.stats.calculatedHitPoints)
		{
			// A healAmount of -1 fills to calculated hit points; with isPercent, 25 on a maximum
			// of 120 heals FloorToInt(120 * 0.25) = 30; otherwise healAmount is used as is.
			if(healAmount == -1)
				_target.Heal(_target.stats.calculatedHitPoints - _target.stats.hitPoints);
			else
				if(isPercent) _target.Heal(Mathf.FloorToInt(_target.stats.calculatedHitPoints * (healAmount / 100.0f)));
				else _target.Heal(healAmount);
			_target.PlayHeal();
		}
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator PlayOutOfBattle()
	{
		// Move item to gust.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseInSine));
		_target.GetComponent<PlayerCharacter>().gemHealthTap.Show();
		yield return StartCoroutine(tween.WaitForCompletion());
		itemSprite.gameObject.SetActive(false);

		var audio = (_target as GemBC).givenItemSounds;
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);

		// This path has no full-health check, so the heal call and its animation run even when the
		// target is already at calculated hit points.
		if(healAmount == -1)
			_target.Heal(_target.stats.calculatedHitPoints - _target.stats.hitPoints);
		else
			if(isPercent) _target.Heal(Mathf.FloorToInt(_target.stats.calculatedHitPoints * (healAmount / 100.0f)));
			else _target.Heal(healAmount);
		_target.PlayHeal();

		yield return new WaitForSeconds(1.5f);
		
		_target.GetComponent<PlayerCharacter>().gemHealthTap.Hide();
		yield return new WaitForSeconds(0.25f);
	}
}
