using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character with shrug, hold-up-item and close-backpack sequences, plus a queue of item-drop name
/// labels shown one at a time.
/// </summary>
public class StevenBC : BattleCharacter
{
	public List<string> confusedSounds;
	public Vector3 questionMarkOffset = new Vector3(-2f, 42f, 0f);

	private IEnumerator itemDescriptionSequence;
	private List<Item> itemDescriptionQueue = new List<Item>();

	private Transform questionMark;

	private Item holdingItem;
	private tk2dSprite itemSprite;

	public void PlayShrug()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);

		curSequence = PlayShrugSequence();
		finishSequence = new FinishSequence(FinishShrug);

		BattleController.instance.StartCoroutine(curSequence);
	}

	//Shrug Sequence.
	protected IEnumerator PlayShrugSequence()
	{
		//Play the shrug animation.
		animator.Play("shrug");

		//Play the confused sound.
		if(confusedSounds.Count > 0 && !GFAudioManager.instance.IsPlaying("stevenConfused"))
		{
			// Tagged "stevenConfused" so the IsPlaying check above skips new clips while one still
			// plays. The int Random.Range excludes its upper bound, so every index is valid.
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + confusedSounds[Random.Range(0, confusedSounds.Count)], GFAudioManager.SFX_GROUP, "stevenConfused");
		}

		//Wait a second...
		AEAnimationTk2d anim = animator.currentAnim;
		// The question mark appears from frame 4 of the shrug.
		while(anim.currentFrame < 4)
		{
			yield return null;
		}

		//Show the question mark effect!
		questionMark = ObjectPool.instance.GetObjectForType("Steven_QuestionMark", false, new Vector3(), true).transform;
		// With the default offset (-2, 42, 0) it sits above the character and slightly left.
		questionMark.position = transform.position + questionMarkOffset;

		//Wait until the shrug animation is done.
		while(anim.isPlaying)
		{
			yield return null;
		}

		StopCurrentSequence(true);
	}

	private void FinishShrug()
	{
		//Let's remove the question mark.
		if(questionMark != null)
		{
			ObjectPool.PoolObject2(questionMark.gameObject, false);
			questionMark = null;
		}

		//Let's make sure we play the default anim.
		animator.PlayDefault(true);
	}

	public void PlayHoldUpItem(Item item)
	{
		if(ignoreSequences)
		{
			return;
		}

		holdingItem = item;
		
		StopCurrentSequence(true);
		
		curSequence = PlayHoldUpItemSequence();
		finishSequence = new FinishSequence(FinishHoldUpItem);
		
		BattleController.instance.StartCoroutine(curSequence);
	}
	
	//Hold up item sequence.
	protected IEnumerator PlayHoldUpItemSequence()
	{
		//Play the hold up item animation.
		animator.returnToDefault = false;
		// returnToDefault is off so the raised pose holds after the clip ends.
		animator.Play("cbbp_itemSelect");

		//Wait until we are at the right frame of the animation.
		AfterEffectAnimation anim = animator.currentAnim;
		// The item appears from frame 6.
		while(anim.currentFrame < 6)
		{
			yield return null;
		}

		//Let's show the item to hold up.
		itemSprite = ObjectPool.instance.GetObjectByComponent<tk2dSprite>("GameSpriteSprite", false);

		//Renderer.
		itemSprite.renderer.sortingLayerName = "UI";
		
		//Sprite.
		itemSprite.SetSprite(holdingItem.spriteName);
		
		//Scale it down.
		itemSprite.scale = new Vector3(0.75f, 0.75f, 1f);

		//Position it.
		Vector3 offset = new Vector3(20f, 47f, 0f);
		// Mirrored when the character faces the other way, so an x of 20 becomes -20.
		offset.x *= (animator.zIndexFactor < 0 ? -1 : 1);
		itemSprite.transform.position = transform.position + offset;

		//Show it.
		itemSprite.gameObject.SetActive(true);

		//Keep holding until the sequence is stopped.
		while(true)
		{
			// Never ends on its own. Only StopCurrentSequence ends it, which runs FinishHoldUpItem
			// and pools the sprite.
			yield return null;
		}
	}
	
	private void FinishHoldUpItem()
	{
		//Let's remove the item sprite.
		if(itemSprite != null)
		{
			ObjectPool.PoolObject2(itemSprite.gameObject, false);
			itemSprite = null;
		}
		
		holdingItem = null;
	}

	public void PlayCloseBackpack()
	{
		if(ignoreSequences)
		{
			return;
		}

		StopCurrentSequence(true);
		
		curSequence = PlayCloseBackpackSequence();
		finishSequence = new FinishSequence(FinishCloseBackpack);
		
		BattleController.instance.StartCoroutine(curSequence);
	}

	public void QueueItemDrop(Item item)
	{
		itemDescriptionQueue.Add(item);
		
		// If the drain coroutine is running it will pick up the new item, so one is started only
		// when none is active.
		if(itemDescriptionSequence == null)
		{
			itemDescriptionSequence = CheckItemDescriptionQueue();
			StartCoroutine(itemDescriptionSequence);
		}
	}
	
	//Checks the queue of items to drop, if there's any.
	private IEnumerator CheckItemDescriptionQueue()
	{
		//Only drop while the queue is not empty.
		while(itemDescriptionQueue.Count > 0)
		{
			//Get the current item.
			Item curItem = itemDescriptionQueue[0];
			// Items are shown first in, first out.
			itemDescriptionQueue.RemoveAt(0);
			
			//Get a text object.
			ItemDropDescription itemDescription = ObjectPool.instance.GetObjectByComponent<ItemDropDescription>("ItemDrop_Description", true);
			itemDescription.nameText.text = Language.Get(curItem.itemNameKey, "ITEMS,ABILITIES,ACHIEVEMENTS");

			//Place it over the sprite.
			itemDescription.transform.position = center;
			// Parented so the label follows the character.
			itemDescription.transform.parent = this.transform;

			//Wait until the text object has finished its animation.
			while(itemDescription.gameObject.activeSelf)
			{
				// Each label deactivates itself when done, so labels never overlap.
				yield return null;
			}
		}
		
		//All objects have dropped. Reset the sequence.
		itemDescriptionSequence = null;
	}

	protected IEnumerator PlayCloseBackpackSequence()
	{
		// Unlike the hold-up pose, the outro returns to the default animation afterwards.
		animator.returnToDefault = true;
		animator.Play("cbbp_outro");
		AfterEffectAnimation anim = animator.currentClip.anim;

		while(anim.isPlaying)
		{
			yield return null;
		}

		StopCurrentSequence(true);
	}
	
	private void FinishCloseBackpack()
	{
		animator.PlayDefault(false);
	}
}
