/*
 * Item effect that flies the item sprite to its first target and gives that target a status
 * effect, then closes the backpack. Outside battle, marked by a null battle controller, it adds
 * nothing and only closes the backpack.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AddStatusEffectItemEffect : ItemActionEffect
{
	private BattleCharacter _target;
	
	public string statusEffectType = string.Empty;
	public int numTurns = -1;
	public string iconSpriteName = string.Empty;
	
	public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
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
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		
		itemSprite.gameObject.SetActive(false);
		
		// The target must be a GemBC with at least one given-item sound, because the cast and the
		// random pick depend on it.
		System.Collections.Generic.List<string> sounds = ((_target as GemBC)).givenItemSounds;
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+sounds[UnityEngine.Random.Range(0, sounds.Count)], GFAudioManager.SFX_GROUP);
		
		// statusEffectType is resolved by name with Type.GetType, so it must name a type that call
		// can find.
		_target.AddStatusEffect(System.Type.GetType(statusEffectType), numTurns, iconSpriteName);
	}
	
	private IEnumerator PlayOutOfBattle()
	{
		yield break;
	}
}
