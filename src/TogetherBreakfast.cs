/*
 * Heals every target with one item, by healAmount or, at -1, up to calculated hit points, playing
 * each target's heal animation and a given-item sound. In battle only targets below full health
 * are healed. Out of battle every target is healed, and each target's gem health display is shown
 * before the heal and hidden 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TogetherBreakfast : ItemActionEffect
{
	public int healAmount = -1;
	public GameObject gemGUIPrefab;

	public override IEnumerator Play()
	{
		yield return StartCoroutine(base.Play());

		yield return StartCoroutine( (_battleController == null) ? PlayOutOfBattle() : PlayInBattle() );		

		yield return StartCoroutine(CloseBackpack());
	}

	private IEnumerator PlayInBattle()
	{
		// Hide the item sprite.
		itemSprite.gameObject.SetActive(false);
	
		int len = _targets.Count;
		for(int i = 0; i < len; ++i)
		{
			// Targets already at calculated hit points are skipped and get no heal animation or
			// sound.
			if(_targets[i].stats.hitPoints != _targets[i].stats.calculatedHitPoints)
			{
				if(healAmount == -1)
				{
					_targets[i].Heal(_targets[i].stats.calculatedHitPoints - _targets[i].stats.hitPoints);
				}
				else
				{
					_targets[i].Heal(healAmount);
				}
				_targets[i].PlayHeal();

				var audio = (_targets[i] as GemBC).givenItemSounds;
				GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);
			}
		}
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator PlayOutOfBattle()
	{
		int len = _targets.Count;
		{
			for(int i = 0; i < len; ++i)
			{
				_targets[i].GetComponent<PlayerCharacter>().gemHealthTap.Show();
			}
		}
		// The health displays are shown a quarter second before the sprite hides and healing
		// starts.
		yield return new WaitForSeconds(0.25f);
		itemSprite.gameObject.SetActive(false);

		{
			for(int i = 0; i < len; ++i)
			{
				if(healAmount == -1)
					_targets[i].Heal(_targets[i].stats.calculatedHitPoints - _targets[i].stats.hitPoints);
				else
					_targets[i].Heal(healAmount);
				_targets[i].PlayHeal();

				var audio = (_targets[i] as GemBC).givenItemSounds;
				GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);
			}
		}

		yield return new WaitForSeconds(1.5f);

		{
			for(int i = 0; i < len; ++i)
			{
				_targets[i].GetComponent<PlayerCharacter>().gemHealthTap.Hide();
			}
		}
	}
}
