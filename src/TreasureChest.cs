/*
 * Lets the player open a chest in a room by tapping it. The leader character runs to one side of
 * the chest and the chest opens. Every listed item goes into the active inventory, the chest is
 * recorded as opened under guid, and the items are then shown one by one. Tap handling is a chain
 * of tk2dUIItem handlers that hook and unhook each other, starting from OnDown. Game input stays
 * disabled from the press until the release, if no opening began, or until the end of RunAndOpen.
 * The static canOpen flag and InteractiveRoomObject.isInteracting keep a second chest from
 * starting while one is opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

/// <summary>
/// Because of ExecuteInEditMode, Awake also runs in the editor; Start returns early outside play
/// mode.
/// </summary>
[ExecuteInEditMode()]
public class TreasureChest : MonoBehaviour
{
	//----------------------------------------
	// Attributes
	//----------------------------------------
	public string					guid = string.Empty;
	/// <summary>
	/// When true, a chest already recorded as opened starts on its open frame and gets no tap
	/// handler.
	/// </summary>
	public bool						onlyOnce = true;
	/// <summary>
	/// Offsets from the chest where the leader stops, chosen by which side of the chest it stands
	/// on.
	/// </summary>
	public Vector3					leftOffset = new Vector3(-40.0f,-30.0f,0.0f);
	public Vector3					rightOffset = new Vector3(40.0f,-30.0f,0.0f);
	public List<Item>				items = new List<Item>();
	/// <summary>
	/// Count for the item at the same index; Awake pads missing entries with 1. Keys ignore it and
	/// are always added one at a time.
	/// </summary>
	public List<int>				itemCounts = new List<int>();
	public AEAnimationControllerTk2d animator;
	public tk2dUIItem				uiItem;
	public AudioClip				openSound;
	[UnityEngine.Serialization.FormerlySerializedAs("openSounds")]
	public List<string> 			voSounds;
	public AudioClip				collectSound;
	public AudioClip				putAwaySound;
	public InteractiveRoomObject	interactiveRoomObject;
	public Conversation				postConversation;
	public AudioClip				tapSound;

	/// <summary>
	/// Shared by every chest; false while any chest is running RunAndOpen.
	/// </summary>
	public static bool canOpen = true;

	private StevenBC stevenBC;
	private bool _isOpen;
	private bool isPressedDown;
	private bool isOpening;
	private bool _prevEnabled = false;
	/// <summary>
	/// Tapped reports true when a click started opening and false when it was refused. Opened fires
	/// once RunAndOpen has finished, after any post conversation.
	/// </summary>
	public event System.Action<bool> Tapped;
	public event System.Action Opened;
	//----------------------------------------
	// MonoBehaviour Methods
	//----------------------------------------
	private void Awake()
	{
		if (animator == null) animator = GetComponent<AEAnimationControllerTk2d>();
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		// Example: 3 items and 1 count gives counts [c, 1, 1]. Extra counts beyond items.Count are
		// left in place.
		while (itemCounts.Count < items.Count) {
			itemCounts.Add(1);
		}
	}

	private void Start()
	{
		if (!Application.isPlaying) return;
		// Plays the open clip and jumps to its last frame so an already opened chest shows as open
		// without animating. No OnDown handler is attached, so it cannot be opened again.
		if (onlyOnce && PlayerGameState.instance.IsChestOpen(guid)) {
			animator.Play("open",false,true,false);
			animator.currentAnim.GoToAndStop(animator.currentAnim.lastFrame);
			_isOpen = true;
		} else {
			uiItem.OnDown += HandleOnDown;
			// The as cast yields null if the leader's battle character is not a StevenBC.
			stevenBC = GameController.instance.leader.battleChar as StevenBC;
		}
	}
	//----------------------------------------
	// Getters / Setters
	//----------------------------------------
	public bool isOpen { get { return _isOpen; }}
	//----------------------------------------
	// Public Methods
	//----------------------------------------
	//----------------------------------------
	// Private Methods
	//----------------------------------------
	//----------------------------------------
	// Event Handlers
	//----------------------------------------
	private void HandleOnDown()
	{
		// Presses during another interaction are ignored and leave OnDown hooked.
		if (InteractiveRoomObject.isInteracting) return;
		// OnDown stays unhooked while the press is in progress, so a second press cannot stack the
		// Up, Click and Release handlers.
		uiItem.OnDown -= HandleOnDown;
		GameController.instance.DisableInput(this);
		animator.Play("idle",false,true,false);
		// Frame 1 of the idle clip is shown while pressed; HandleOnUp goes back to frame 0 and
		// HandleOnClick plays from frame 2.
		animator.currentAnim.GoToAndStop(1);
		uiItem.OnUp += HandleOnUp;
		uiItem.OnClick += HandleOnClick;
		uiItem.OnRelease += HandleOnRelease;
	}
	private void HandleOnUp()
	{
		uiItem.OnUp -= HandleOnUp;
		animator.currentAnim.GoToAndStop(0);
	}
	private void HandleOnClick()
	{
		uiItem.OnClick -= HandleOnClick;
		animator.currentAnim.GoToAndPlay(2);

		GFAudioManager.instance.PlayClip(tapSound,1.0f,false,0.0f,128,GFAudioManager.SFX_GROUP);

		// Opening needs no other interaction running, the room object's item enabled and no other
		// chest opening. The collider and uiItem are switched off so the chest takes no further
		// taps.
		if (!InteractiveRoomObject.isInteracting && interactiveRoomObject.itemEnabled && canOpen) {
			InteractiveRoomObject.isInteracting = true;
			isOpening = true;
			canOpen = false;
			uiItem.collider2D.enabled = false;
			uiItem.enabled = false;
			StartCoroutine(RunAndOpen());
			if (Tapped != null) Tapped(true);
		} else {
			// A refused tap makes the leader shrug only if nothing else is interacting and it is
			// not running.
			if (!InteractiveRoomObject.isInteracting && !stevenBC.movement.isRunning) stevenBC.PlayShrug();
			if (Tapped != null) Tapped(false);
		}
	}

	private void HandleOnRelease()
	{
		uiItem.OnUp -= HandleOnUp;
		uiItem.OnClick -= HandleOnClick;
		uiItem.OnRelease -= HandleOnRelease;

		// Input is handed back here only when no opening began. Otherwise RunAndOpen restores
		// input at its end, and OnDown stays unhooked.
		if (!isOpening) {
			uiItem.OnDown += HandleOnDown;
			GameController.instance.EnableInput(this);
		}
	}

	//----------------------------------------
	// Coroutines
	//----------------------------------------
	private IEnumerator RunAndOpen()
	{
		// Cancels the leader's current run and sequence and sets ignoreSequences. It stays set
		// until the end of this coroutine, apart from the shrug below.
		stevenBC.movement.CancelRunTo();
		stevenBC.StopCurrentSequence(true);
		stevenBC.ignoreSequences = true;
		// Example: with the chest at x 0 and the leader at x 100, the target is the chest position
		// plus rightOffset (40, -30, 0), and the leader faces LEFT toward the chest. A leader at x
		// 0 or less uses leftOffset and faces RIGHT.
		Vector3 targetPosition = transform.position + ((stevenBC.transform.position.x > transform.position.x) ? rightOffset : leftOffset);

		Direction targetDirection = (stevenBC.transform.position.x > transform.position.x) ? Direction.LEFT : Direction.RIGHT;

		
		yield return StartCoroutine(stevenBC.movement.RunTo(targetPosition,targetDirection));

		animator.Play("open",false,true,false);

		GFAudioManager.instance.PlayClip(openSound,1.0f,false,0.0f,128,GFAudioManager.SFX_GROUP);

		AEAnimationTk2d anim = animator.currentAnim;

		while(anim.currentFrame < 15) yield return null;
		// Everything is added to the inventory once the open clip reaches frame 15, before any
		// item is shown. Keys go through AddKey with a count of 1; other items use their
		// itemCounts entry.
		for (int i = 0; i < items.Count; i++) {
			if (items[i] is Key) {
				PlayerGameState.instance.activeInventory.AddKey((items[i] as Key).type,1,false);
			} else {
				PlayerGameState.instance.activeInventory.AddItem(items[i],itemCounts[i],false);
			}
		}

		// Records the chest as opened under guid; Start checks this record when onlyOnce is set.
		PlayerGameState.instance.OpenChest(guid,true);

		if (items.Count > 0) {
			// Items and their counts are taken from the end of the items, so presentation runs in
			// reverse list order. The items are emptied, so the chest holds nothing afterwards.
			while(items.Count > 0) {
				Item item = items[items.Count-1];
				int count = itemCounts[items.Count-1];
				itemCounts.RemoveAt(items.Count-1);
				items.RemoveAt(items.Count-1);
				// returnToDefault is off so the searchChest clip holds; each Collect coroutine
				// turns it back on as it finishes.
				stevenBC.animator.returnToDefault = false;
				stevenBC.animator.Play("searchChest",false,true,false);//searchChest
				stevenBC.transform.position += new Vector3(0,5,0); // because the sprite alignment is off.
				
				anim = stevenBC.animator.currentAnim;
				while(anim.isPlaying) yield return null;

				stevenBC.transform.position += new Vector3(0,-5,0);
				
				// Each kind has its own presentation, and the loop waits for it to finish before
				// taking the next item.
				if (item is Key) {
					yield return StartCoroutine(CollectKey(item as Key));
				} else if (item is Badge) {
					yield return StartCoroutine(CollectBadge(item as Badge,count));
				} else {
					yield return StartCoroutine(CollectItem(item,count));
				}
			}
		} else {
			// An empty chest gets the search animation followed by a shrug.
			stevenBC.animator.returnToDefault = false;
			stevenBC.animator.Play("searchChest",false,true,false);//searchChest
			stevenBC.transform.position += new Vector3(0,5,0); // because the sprite alignment is off.
			
			anim = stevenBC.animator.currentAnim;
			while(anim.isPlaying) yield return null;
			
			stevenBC.transform.position += new Vector3(0,-5,0);
			// ignoreSequences is lowered just for PlayShrug and raised again, and the coroutine
			// then waits for that sequence to end.
			stevenBC.ignoreSequences = false;
			stevenBC.PlayShrug();
			stevenBC.ignoreSequences = true;
			yield return StartCoroutine(stevenBC.WaitForCurrentSequence());
		}

		// Marked open only after all presentation is done.
		_isOpen = true;

		if (postConversation != null)
		{
			// Takes a DialogueTree from the pool, anchors it to the lower centre of the GUI camera
			// and waits for the whole conversation.
			DialogueTree dialogueTree = ObjectPool.instance.GetObjectForType("DialogueTree",false).GetComponent<DialogueTree>();
			dialogueTree.transform.parent = GUICamera.instance.anchorLowerCenter;
			dialogueTree.transform.localPosition = Vector3.zero;
			dialogueTree.gameObject.SetActive(true);
			yield return StartCoroutine(dialogueTree.PlayConversation(postConversation));
		}
		
		// Undoes the state set at the press and in HandleOnClick, letting any chest open again,
		// then notifies Opened.
		GameController.instance.EnableInput(this);
		stevenBC.ignoreSequences = false;
		canOpen = true;
		InteractiveRoomObject.isInteracting = false;
		
		if (Opened != null) Opened();
	}

	/// <summary>
	/// Ordinary items: the item appears 56 units above the leader once the intro clip reaches frame
	/// 2 and stays through a 1.25 second hold. It is returned to the pool 0.4 seconds after the
	/// outro ends.
	/// </summary>
	private IEnumerator CollectItem(Item item,int count)
	{
		stevenBC.animator.Play("itemCollect_intro",false,true,false);
		AEAnimationTk2d anim = stevenBC.animator.currentAnim;
		while(anim.currentFrame < 2) yield return null;
		
		TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		chestItem.transform.position = stevenBC.transform.position+new Vector3(0,56,0);
		chestItem.SetItem(item, count, true);
		chestItem.gameObject.SetActive(true);

		GFAudioManager.instance.PlayClip(collectSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		if (voSounds.Count > 0) {
			// Random.Range with ints excludes the upper bound, so any entry of voSounds can be
			// picked; the clip is loaded from under Audio/SFX/ in Resources.
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+voSounds[Random.Range(0,voSounds.Count)],GFAudioManager.SFX_GROUP);
		}

		anim = stevenBC.animator.currentAnim;
		while(anim.isPlaying) yield return null;
		
		stevenBC.animator.Play("itemCollect_hold",false,true,false);
		yield return new WaitForSeconds(1.25f);
		
		chestItem.gameObject.SetActive(false);
		stevenBC.animator.Play("itemCollect_outro",false,true,false);
		stevenBC.animator.returnToDefault = true;

		GFAudioManager.instance.PlayClip(putAwaySound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		
		anim = stevenBC.animator.currentAnim;
		while(anim.isPlaying) yield return null;

		yield return new WaitForSeconds(0.4f);

		ObjectPool.PoolObject2(chestItem.gameObject);
	}

	/// <summary>
	/// Keys: after a 1 second hold the key fades to transparent over 0.75 seconds, with a particle
	/// effect named after the key type. The intro clip is then played backwards instead of an
	/// outro.
	/// </summary>
	private IEnumerator CollectKey(Key item)
	{
		stevenBC.animator.Play("itemCollect_intro",false,true,false);
		AEAnimationTk2d anim = stevenBC.animator.currentAnim;
		while(anim.currentFrame < 2) yield return null;
		
		TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		chestItem.transform.position = stevenBC.transform.position+new Vector3(0,56,0);
		chestItem.SetItem(item, 1, true);
		chestItem.gameObject.SetActive(true);

		GFAudioManager.instance.PlayClip(collectSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		if (voSounds.Count > 0) {
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+voSounds[Random.Range(0,voSounds.Count)],GFAudioManager.SFX_GROUP);
		}

		anim = stevenBC.animator.currentAnim;
		while(anim.isPlaying) yield return null;
		
		stevenBC.animator.Play("itemCollect_hold",false,true,false);
		yield return new WaitForSeconds(1.0f);

		// The sprite's Animator is switched off during the fade and switched back on before the
		// object returns to the pool.
		chestItem.itemSprite.GetComponent<Animator>().enabled = false;
		ObjectPool.instance.GetObjectForType("KeyParticle_"+item.type.ToString(),false,chestItem.transform.position,true);
		HOTween.To(chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>(),0.75f,new TweenParms().Prop("color",new Color(1.0f,1.0f,1.0f,0.0f)).Ease(EaseType.Linear));
		yield return new WaitForSeconds(0.75f);

		
		AEClipTemplate clip = stevenBC.animator.GetClipByName("itemCollect_intro");
		// PlayBackwards stays on the clip, so it is set back to false after the reverse play
		// reaches frame 2, before the next normal intro.
		clip.anim.PlayBackwards = true;
		stevenBC.animator.PlayFromFrame(clip.name,clip.anim.lastFrame,true);
		while(clip.anim.currentFrame > 2) yield return null;
		
		stevenBC.animator.returnToDefault = true;
		stevenBC.animator.PlayDefault(true);
		clip.anim.PlayBackwards = false;

		chestItem.itemSprite.GetComponent<Animator>().enabled = true;
		// Colour is restored to opaque white so the pooled object is not reused faded.
		chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>().color = Color.white;
		ObjectPool.PoolObject2(chestItem.gameObject);
	}

	/// <summary>
	/// Badges: the badge flies to the pause button over 0.75 seconds and shrinks to zero over 0.3
	/// seconds, then the intro clip plays backwards as for keys.
	/// </summary>
	private IEnumerator CollectBadge(Badge item,int count)
	{
		stevenBC.animator.Play("itemCollect_intro",false,true,false);
		AEAnimationTk2d anim = stevenBC.animator.currentAnim;
		while(anim.currentFrame < 2) yield return null;
		
		TreasureChestItem chestItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		chestItem.transform.position = stevenBC.transform.position+new Vector3(0,56,0);
		chestItem.SetItem(item, count, true);
		chestItem.gameObject.SetActive(true);
		
		GFAudioManager.instance.PlayClip(collectSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		if (voSounds.Count > 0) {
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+voSounds[Random.Range(0,voSounds.Count)],GFAudioManager.SFX_GROUP);
		}
		
		anim = stevenBC.animator.currentAnim;
		while(anim.isPlaying) yield return null;

		stevenBC.animator.Play("itemCollect_hold",false,true,false);
		yield return new WaitForSeconds(1.0f);

		chestItem.itemSprite.GetComponent<Animator>().enabled = false;
		// Moved to layer 9 and to the pause button's sorting layer, one order above it. These
		// settings and the 0.65 scale are set back below before pooling.
		chestItem.gameObject.layer = 9;
		chestItem.itemSprite.gameObject.layer = 9;
		chestItem.itemSprite.renderer.sortingLayerName = GUICamera.instance.pauseButton.buttonSprite.renderer.sortingLayerName;
		chestItem.itemSprite.SortingOrder = GUICamera.instance.pauseButton.buttonSprite.SortingOrder + 1;
		Tweener tween = HOTween.To(chestItem.transform,0.75f,new TweenParms().Prop("position",GUICamera.instance.pauseButton.transform.position).Ease(EaseType.EaseInCubic));
		yield return StartCoroutine(tween.WaitForCompletion());
		tween = HOTween.To(chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>(),0.3f,new TweenParms().Prop("scale",new Vector3(0.0f,0.0f,1.0f)).Ease(EaseType.EaseInBack));
		yield return StartCoroutine(tween.WaitForCompletion());

		chestItem.gameObject.layer = 0;
		chestItem.itemSprite.gameObject.layer = 0;
		chestItem.itemSprite.renderer.sortingLayerName = "Effects";
		chestItem.itemSprite.SortingOrder = 0;
		chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>().scale = new Vector3(0.65f,0.65f,1.0f);
		chestItem.gameObject.SetActive(false);

		AEClipTemplate clip = stevenBC.animator.GetClipByName("itemCollect_intro");
		clip.anim.PlayBackwards = true;
		stevenBC.animator.PlayFromFrame(clip.name,clip.anim.lastFrame,true);
		while(clip.anim.currentFrame > 2) yield return null;
		
		stevenBC.animator.returnToDefault = true;
		stevenBC.animator.PlayDefault(true);
		clip.anim.PlayBackwards = false;
		
		chestItem.itemSprite.GetComponent<Animator>().enabled = true;
		chestItem.itemSprite.GetComponent<tk2dAnimationAdapter>().color = Color.white;
		ObjectPool.PoolObject2(chestItem.gameObject);

		// The badge tutorial event runs only while the saved seenBadges value is 0, which is also
		// the value when nothing is saved.
		if (SaveUtility.GetInt("seenBadges",0) == 0) yield return StartCoroutine(GameController.instance.PlayRoomEvent(ObjectPool.instance.GetObjectByComponent<RoomEvent>("BadgeTutorialEvent",false)));
	}
	
	/// <summary>
	/// Unhooks the OnDown and OnUp handlers from uiItem if it still exists, then drops both
	/// references.
	/// </summary>
	private void OnDestroy()
	{
		if (uiItem != null) {
			uiItem.OnDown -= HandleOnDown;
			uiItem.OnUp -= HandleOnUp;
		}
		animator = null;
		uiItem = null;
	}
}
