/*
 * Plays the pickup sequence for an item in a room. Enter runs the leader to the item's spot, marks
 * the room event complete and adds the item to the active inventory before any animation starts.
 * It then hands off to one of three presentation coroutines, chosen by the item's runtime type.
 * Each presentation borrows a pooled TreasureChest_Item, shows it 56 units above the character,
 * drives the character's itemCollect clips and returns the pooled object at the end. The stevenBC
 * reference cached in Start is shared by all of them, and its ignoreSequences flag stays set from
 * the start of Enter until the presentation returns.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class CollectItemEvent : RoomEvent
{
	/// <summary>
	/// Its runtime type picks the presentation: Key first, then Badge, else the generic path. A
	/// null item fails both type checks and reaches CollectItem, which only logs an error.
	/// </summary>
	public Item item;

	public AudioClip collectSound;

	public AudioClip putAwaySound;

	private StevenBC stevenBC;

	/// <summary>
	/// Passed unchanged both to the inventory and to the item shown above the character.
	/// </summary>
	public int itemCount = 1;

	/// <summary>
	/// Added to this event's position to get the spot the character runs to before collecting.
	/// </summary>
	public Vector3 characterOffset = default(Vector3);

	private void Start()
	{
		// The cast uses as, so this holds null when the leader's battleChar is another type.
		stevenBC = GameController.instance.leader.battleChar as StevenBC;
	}

	public override IEnumerator Enter()
	{
		// Any pending run and current sequence are cancelled, and new sequences are blocked, so
		// nothing else drives the character during the run and pickup.
		stevenBC.movement.CancelRunTo();
		stevenBC.StopCurrentSequence(true);
		stevenBC.ignoreSequences = true;
		yield return StartCoroutine(stevenBC.movement.RunTo(base.transform.position + characterOffset));
		// Keeps the animator from falling back to its default clip between the collect clips. Each
		// presentation sets this back to true before its last clip.
		stevenBC.animator.returnToDefault = false;
		// Completion and the inventory add are done before any animation, so the pickup is
		// recorded even if the presentation is cut short.
		PlayerGameState.instance.CompleteRoomEvent(guid, true);
		if (item is Key)
		{
			// Keys are stored through AddKey by their type rather than as an item.
			PlayerGameState.instance.activeInventory.AddKey((item as Key).type, itemCount, true);
			yield return StartCoroutine(CollectKey(item as Key, itemCount));
		}
		else if (item is Badge)
		{
			PlayerGameState.instance.activeInventory.AddItem(item, itemCount, true);
			yield return StartCoroutine(CollectBadge(item as Badge, itemCount));
		}
		else
		{
			PlayerGameState.instance.activeInventory.AddItem(item, itemCount, true);
			yield return StartCoroutine(CollectItem(item, itemCount));
		}
		stevenBC.ignoreSequences = false;
	}

	private IEnumerator CollectItem(Item item, int count)
	{
		if (item == null)
		{
			Debug.LogError("Item was not set for this CollectItemEvent");
		}
		else
		{
			stevenBC.animator.Play("itemCollect_intro", false, true, false);
			AEAnimationTk2d anim = stevenBC.animator.currentAnim;
			// The shown item and the collect sound are held back until the intro reaches frame 2.
			while (anim.currentFrame < 2)
			{
				yield return null;
			}
			TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
			// Example: a character at (100, 0, 0) shows the item at (100, 56, 0).
			chestItem.transform.position = stevenBC.transform.position + new Vector3(0f, 56f, 0f);
			chestItem.SetItem(item, count, true);
			chestItem.gameObject.SetActive(true);
			GFAudioManager.instance.PlayClip(collectSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			anim = stevenBC.animator.currentAnim;
			while (anim.isPlaying)
			{
				yield return null;
			}
			stevenBC.animator.Play("itemCollect_hold", false, true, false);
			// Generic items are held for 1.25 s. Keys and badges hold for 1 s before their own
			// exit effect.
			yield return new WaitForSeconds(1.25f);
			chestItem.gameObject.SetActive(false);
			stevenBC.animator.Play("itemCollect_outro", false, true, false);
			stevenBC.animator.returnToDefault = true;
			GFAudioManager.instance.PlayClip(putAwaySound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			anim = stevenBC.animator.currentAnim;
			while (anim.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.4f);
			// The object was hidden when the outro began. It goes back to the pool only after the
			// outro and a further 0.4 s.
			ObjectPool.PoolObject2(chestItem.gameObject, false);
		}
	}

	private IEnumerator CollectKey(Key item, int count)
	{
		stevenBC.animator.Play("itemCollect_intro", false, true, false);
		AEAnimationTk2d anim = stevenBC.animator.currentAnim;
		while (anim.currentFrame < 2)
		{
			yield return null;
		}
		TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		chestItem.transform.position = stevenBC.transform.position + new Vector3(0f, 56f, 0f);
		chestItem.SetItem(item, count, true);
		chestItem.gameObject.SetActive(true);
		GFAudioManager.instance.PlayClip(collectSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		anim = stevenBC.animator.currentAnim;
		while (anim.isPlaying)
		{
			yield return null;
		}
		stevenBC.animator.Play("itemCollect_hold", false, true, false);
		yield return new WaitForSeconds(1f);
		// The sprite's Animator stays off during the fade. It is re-enabled and the colour reset
		// to opaque white before pooling, so a later reuse starts from a normal state.
		chestItem.itemSprite.GetComponent<Animator>().enabled = false;
		// Spawns a particle prefab named from the key's type at the item's position.
		ObjectPool.instance.GetObjectForType("KeyParticle_" + item.type, false, chestItem.transform.position, true);
		// Fades the item's alpha to 0 over 0.75 s, matched by the wait that follows.
		HOTween.To(chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>(), 0.75f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.Linear));
		yield return new WaitForSeconds(0.75f);
		// The exit reuses the intro clip played backwards from its last frame. PlayBackwards is
		// reset afterwards so later forward plays of the clip are unaffected.
		AEClipTemplate clip = stevenBC.animator.GetClipByName("itemCollect_intro");
		clip.anim.PlayBackwards = true;
		stevenBC.animator.PlayFromFrame(clip.name, clip.anim.lastFrame, true);
		// Reversal stops at frame 2, the frame at which the item appeared, and then the default
		// clip takes over.
		while (clip.anim.currentFrame > 2)
		{
			yield return null;
		}
		stevenBC.animator.returnToDefault = true;
		stevenBC.animator.PlayDefault(true);
		clip.anim.PlayBackwards = false;
		chestItem.itemSprite.GetComponent<Animator>().enabled = true;
		chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>().color = Color.white;
		ObjectPool.PoolObject2(chestItem.gameObject, false);
	}

	private IEnumerator CollectBadge(Badge item, int count)
	{
		stevenBC.animator.Play("itemCollect_intro", false, true, false);
		AEAnimationTk2d anim = stevenBC.animator.currentAnim;
		while (anim.currentFrame < 2)
		{
			yield return null;
		}
		TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		chestItem.transform.position = stevenBC.transform.position + new Vector3(0f, 56f, 0f);
		chestItem.SetItem(item, count, true);
		chestItem.gameObject.SetActive(true);
		GFAudioManager.instance.PlayClip(collectSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		anim = stevenBC.animator.currentAnim;
		while (anim.isPlaying)
		{
			yield return null;
		}
		stevenBC.animator.Play("itemCollect_hold", false, true, false);
		yield return new WaitForSeconds(1f);
		chestItem.itemSprite.GetComponent<Animator>().enabled = false;
		// Layer 9 is set for the flight to the pause button and put back to 0 before pooling.
		chestItem.gameObject.layer = 9;
		// Moves the item to the pause button's position over 0.75 s with a cubic ease-in, then
		// hides it.
		Tweener tween = HOTween.To(chestItem.transform, 0.75f, new TweenParms().Prop("position", GUICamera.instance.pauseButton.transform.position).Ease(EaseType.EaseInCubic));
		yield return StartCoroutine(tween.WaitForCompletion());
		chestItem.gameObject.SetActive(false);
		AEClipTemplate clip = stevenBC.animator.GetClipByName("itemCollect_intro");
		clip.anim.PlayBackwards = true;
		stevenBC.animator.PlayFromFrame(clip.name, clip.anim.lastFrame, true);
		while (clip.anim.currentFrame > 2)
		{
			yield return null;
		}
		stevenBC.animator.returnToDefault = true;
		stevenBC.animator.PlayDefault(true);
		clip.anim.PlayBackwards = false;
		chestItem.itemSprite.GetComponent<Animator>().enabled = true;
		chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>().color = Color.white;
		chestItem.gameObject.layer = 0;
		ObjectPool.PoolObject2(chestItem.gameObject, false);
		// When seenBadges reads 0 (0 is also the default passed in), the badge tutorial room event
		// plays after the pickup.
		if (SaveUtility.GetInt("seenBadges", 0) == 0)
		{
			yield return StartCoroutine(GameController.instance.PlayRoomEvent(ObjectPool.instance.GetObjectByComponent<RoomEvent>("BadgeTutorialEvent", false)));
		}
	}
}
