/*
 * Base for item effects: Play runs the casting part, with a random select sound and the caster's
 * item-select animation, and at frame 6 takes a pooled sprite showing the item beside the caster.
 * CloseBackpack hides that sprite and plays the caster's outro. Subclasses call base.Play before
 * touching itemSprite and CloseBackpack after their own effect; Done returns the sprite to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ItemActionEffect : ActionEffect
{
	protected static List<string> itemSelectSounds = new List<string>()
	{
		"sfx_gui_backpack_selectitem1",
		"sfx_gui_backpack_selectitem2",
		"sfx_gui_backpack_selectitem3",
		"sfx_gui_backpack_selectitem4",
		"sfx_gui_backpack_selectitem5"
	};
	
	public AudioClip itemSelectSound;
	
	protected Item _item;
	protected tk2dSprite itemSprite;
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		// The action is read as a Consumable; Play later reads spriteName from it.
		_item = _action as Consumable;
	}
	
	public override IEnumerator Play()
	{
		// First we play the casting portion of the action.
		if(itemSelectSounds.Count > 0)
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+itemSelectSounds[Random.Range(0,itemSelectSounds.Count)], GFAudioManager.SFX_GROUP, string.Empty);

		// The caster holds the item-select pose until CloseBackpack sets this back to true and
		// plays the outro.
		_caster.animator.returnToDefault = false;
		_caster.animator.Play("cbbp_itemSelect");

		AfterEffectAnimation anim = _caster.animator.currentAnim;
		while(anim.currentFrame < 6)
		{
			yield return null;
		}

		// Show the item we're using.
		itemSprite = ObjectPool.instance.GetObjectForType("GameSpriteSprite", false, Vector3.zero).GetComponent<tk2dSprite>();
		itemSprite.renderer.sortingLayerName = "UI";
		itemSprite.SetSprite(_item.spriteName);
		itemSprite.scale = new Vector3(0.75f, 0.75f, 1.0f);
		Vector3 offset = new Vector3(20.0f, 47.0f, 0.0f);
		// A negative zIndexFactor mirrors the offset, so x 20 becomes -20 and the item appears on
		// the other side of the caster.
		offset.x *= (_caster.animator.zIndexFactor < 0.0f ? -1.0f : 1.0f);
		itemSprite.transform.position = _caster.transform.position + offset;
		itemSprite.gameObject.SetActive(true);

		// Wait for clip to finish playing.
		while(anim.isPlaying)
		{
			yield return null;
		}
	}

	protected IEnumerator CloseBackpack()
	{
		itemSprite.gameObject.SetActive(false);

		_caster.animator.returnToDefault = true;
		_caster.animator.Play("cbbp_outro");

		AfterEffectAnimation anim = _caster.animator.currentClip.anim;
		while(anim.isPlaying)
		{
			yield return null;
		}
	}

	public override void Done()
	{
		if(itemSprite != null)
		{
			// Play scaled the sprite to 0.75 and effects leave it inactive, so both are reset
			// before it goes back to the pool.
			itemSprite.scale = Vector3.one;
			itemSprite.gameObject.SetActive(true);
			ObjectPool.PoolObject2(itemSprite.gameObject, false);
		}

		base.Done();
	}
}
