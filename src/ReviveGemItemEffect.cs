/*
 * Revives the first target, always taking the battle path. After the casting part the item sprite
 * flies to the target, which is treated as a GemBC. Its revive animation starts, and the coroutine
 * polls each frame until the ReviveComplete event sets _isRevived. It then clears the fallen flag,
 * makes the target targetable again, heals it by healAmount (-1 for full, or a percentage with
 * isPercent) and waits for the "healed" animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ReviveGemItemEffect : ItemActionEffect
{
	public int healAmount = -1;
	public bool isPercent = false;
	
	private BattleCharacter _target;
	private bool _isRevived;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		_target = targets[0];
	}
	
	public override IEnumerator Play()
	{
		// First we play the casting portion of the action.
		yield return StartCoroutine(base.Play());
		yield return StartCoroutine(PlayInBattle());
		yield return StartCoroutine(CloseBackpack());
	}
	
	private IEnumerator PlayInBattle()
	{
		// Move item to gust.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		itemSprite.gameObject.SetActive(false);
		_isRevived = false;
		GemBC gem = _target as GemBC;
		// The handler removes itself on the first event, so each use adds and removes one
		// subscription.
		gem.ReviveComplete += HandleReviveComplete;
		gem.PlayRevive();

		while(!_isRevived)
		{
			yield return null;
		}

		// Play the item's healing
		_target.properties.isFallen = false;
		_target.properties.isTargetable = true;
		if(healAmount == -1)
			_target.Heal(_target.stats.calculatedHitPoints - _target.stats.hitPoints);
		else
			if(isPercent) _target.Heal(Mathf.FloorToInt(_target.stats.calculatedHitPoints * (healAmount / 100.0f)));
			else _target.Heal(healAmount);
		_target.animator.Play("healed");

		AEAnimationTk2d anim = _target.animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
	}

	protected void HandleReviveComplete(GemBC gem)
	{
		gem.ReviveComplete -= HandleReviveComplete;
		_isRevived = true;
	}
}
