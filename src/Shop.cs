/*
 * Runs a three-slot shop room. ShowItems reveals the items, a tap on an item sends the leader
 * walking to it, and the buy button charges currency, adds the item and plays a pickup animation.
 * Displays, backup items and lights are matched by position (left, center, right). Two coroutine
 * handles, sendStevenTo and collectItem, hold the walk and the pickup in progress; they are set
 * back to null when finished, and other handlers check them to stop a walk or refuse a new
 * selection. Entering the room switches the currency counter to manual, and leaving undoes that
 * and cancels anything pending.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;

[ExecuteInEditMode]
public class Shop: MonoBehaviour
{
	/// <summary>
	/// Seconds between starting one item's reveal and the next in ShowItems; empty slots add no
	/// wait.
	/// </summary>
	public float itemRevealDelay = 0.2f;

	
	// Visuals
	public AEAnimationControllerTk2dNew idolController;
	public AEAnimationControllerTk2dNew overlayController;


	// Items
	public ShopItemDisplay leftItemDisplay;
	public ShopItemDisplay centerItemDisplay;
	public ShopItemDisplay rightItemDisplay;

	public ShopDescriptionBubble shopDescriptionBubble;
	public ShopCurrentInventory shopCurrentInventory;

	public ShopItem leftItem;
	public ShopItem centerItem;
	public ShopItem rightItem;

	/// <summary>
	/// Replacement offers, by position, shown in place of a unique item once its guid trigger is
	/// set.
	/// </summary>
	[HideInInspector]
	public ShopItem backupLeftItem;
	[HideInInspector]
	public ShopItem backupCenterItem;
	[HideInInspector]
	public ShopItem backupRightItem;

	public Room room;

	public ParticleSystem leftRocks;
	public ParticleSystem rightRocks;

	// lights
	public GameObject leftItemLight;
	public GameObject centerItemLight;
	public GameObject rightItemLight;

	public tk2dSprite leftItemLightSprite;
	public tk2dSprite centerItemLightSprite;
	public tk2dSprite rightItemLightSprite;

	// Top Prism
	public Transform prism;

	// Audio
	public AudioClip activateSound;
	public AudioClip itemSelectSound;
	public AudioClip itemBoughtSound;
	public List<string> purchaseSounds;

	/// <summary>
	/// Index-aligned with _backupItems: 0 left, 1 center, 2 right.
	/// </summary>
	private List<ShopItemDisplay> _itemDisplays;
	private List<ShopItem> _backupItems;

	private BattleCharacter _steven;
	private List<PlayerCharacter> _party;

	/// <summary>
	/// True between entering this room and leaving it; it keeps the leaving branch of
	/// HandleOnRoomChange from running for unrelated room changes.
	/// </summary>
	private bool isInRoom;

	/// <summary>
	/// Handle of the running walk coroutine, or null; kept so a new tap, an outside touch, a
	/// purchase or leaving the room can stop it.
	/// </summary>
	private IEnumerator sendStevenTo;
	private IEnumerator collectItem;

	private ShopItemDisplay _curItemDisplay;

	/// <summary>
	/// Under ExecuteInEditMode this also runs in the editor, so all setup is skipped unless the
	/// game is playing.
	/// </summary>
	private void Start()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		leftItemDisplay.gameObject.SetActive(false);
		centerItemDisplay.gameObject.SetActive(false);
		rightItemDisplay.gameObject.SetActive(false);
		shopDescriptionBubble.gameObject.SetActive(false);
		shopCurrentInventory.gameObject.SetActive(false);

		leftItemLightSprite = leftItemLight.GetComponentInChildren<tk2dSprite>();
		centerItemLightSprite = centerItemLight.GetComponentInChildren<tk2dSprite>();
		rightItemLightSprite = rightItemLight.GetComponentInChildren<tk2dSprite>();

		// Order here must match _backupItems so slot i swaps to backup i.
		_itemDisplays = new List<ShopItemDisplay>() { leftItemDisplay, centerItemDisplay, rightItemDisplay };
		_backupItems = new List<ShopItem>() {backupLeftItem, backupCenterItem, backupRightItem};

		int len = _itemDisplays.Count;
		for(int i = 0; i < len; i++)
		{
			if(_itemDisplays[i].shopItem == null)
			{
				continue;
			}

			// A unique item already bought has its guid trigger set by HandleOnBuy; the slot then
			// takes the backup offer. The setter refreshes and may reactivate the display, so it
			// is hidden again right after.
			if(_itemDisplays[i].shopItem.isUnique)
			{
				if(PlayerGameState.instance.IsTriggerSet(_itemDisplays[i].shopItem.guid))
				{
					// replace item display with back up
					_itemDisplays[i].shopItem = _backupItems[i];
					_itemDisplays[i].gameObject.SetActive(false);
				}
			}

			// Only slots with an actual item get the click handler, so empty slots never react to
			// taps.
			if(_itemDisplays[i].shopItem != null && _itemDisplays[i].shopItem.item != null)
			{
				_itemDisplays[i].uiItem.OnClickUIItem += HandleOnClickUIItem;
			}
		}

		if(GameController.instance != null)
		{
			_steven = GameController.instance.leader.battleChar;
			_party = GameController.instance.party;
		}
	}

	private void OnEnable()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		if(GameCamera.instance != null)
		{
			GameCamera.instance.roomSwipeController.OnRoomChange += HandleOnRoomChange;
			shopDescriptionBubble.buyButton.OnClick += HandleOnBuy;
			GameCamera.instance.screenTouch.OnDown += HandleOutsideTouch;
		}

		// The room is made active while its room change is sent, too late for the handler above.
		if(GameController.instance != null && GameController.instance.curRoom == room)
		{
			HandleOnRoomChange(room, Direction.Null, null, null);
		}
	}

	/// <summary>
	/// Removing CharacterSelected here is harmless even if it was never added, since removing an
	/// absent handler does nothing.
	/// </summary>
	private void OnDisable()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		if(GameCamera.instance != null)
		{
			GameCamera.instance.roomSwipeController.OnRoomChange -= HandleOnRoomChange;
			shopDescriptionBubble.buyButton.OnClick -= HandleOnBuy;
			GameCamera.instance.screenTouch.OnDown -= HandleOutsideTouch;
		}
		PlayerActionSelector.CharacterSelected -= HandleCharacterSelected;
	}

	/// <summary>
	/// In the editor, destroying the shop also destroys the six ShopItem objects held in its
	/// fields.
	/// </summary>
	private void OnDestroy()
	{
		if(!Application.isPlaying)
		{
			DestroyImmediate(leftItem);

			DestroyImmediate(centerItem);
			DestroyImmediate(rightItem);

			DestroyImmediate(backupLeftItem);
			DestroyImmediate(backupCenterItem);
			DestroyImmediate(backupRightItem);
		}
	}

	private void HandleOnClickUIItem(tk2dUIItem obj)
	{
		// The select sound plays before the guard, so even an ignored tap is heard.
		GFAudioManager.instance.PlayClip(itemSelectSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		ShopItemDisplay itemDisplay = obj.GetComponentInParent<ShopItemDisplay>();

		// Dont allow re-clicking of current item display or if currently animating
		if (_curItemDisplay == itemDisplay || collectItem != null)
		{
			return;
		}

		_curItemDisplay = itemDisplay;

		shopDescriptionBubble.Hide();
		shopCurrentInventory.gameObject.SetActive(false);

		// Index 0 is skipped; every other party member stops following while the leader walks, and
		// HandleOnRoomChange turns following back on when leaving.
		int count = _party.Count;
		for(int i = 1; i < count; i++)
		{
			if(_party[i].follow != null)
			{
				_party[i].follow.enabled = false;
			}
		}

		// A walk already in progress is stopped and its movement cancelled before the walk to the
		// newly tapped item starts.
		if (sendStevenTo != null)
		{
			StopCoroutine(sendStevenTo);
			_steven.movement.CancelRunTo();
			sendStevenTo = null;
		}

		sendStevenTo = SendStevenTo(itemDisplay);
		StartCoroutine(sendStevenTo);
	}

	/// <summary>
	/// Clears the selection so the same item can be tapped again. The pickup in progress is left to
	/// finish; only a pending walk is stopped, and the leader returns to its default animation.
	/// </summary>
	private void HandleOutsideTouch()
	{
		_curItemDisplay = null;

		shopDescriptionBubble.Hide();
		shopCurrentInventory.gameObject.SetActive(false);

		if (sendStevenTo != null)
		{
			StopCoroutine(sendStevenTo);
			sendStevenTo = null;

			_steven.movement.CancelRunTo();
			_steven.animator.PlayDefault();
		}
	}

	/// <summary>
	/// Walks the leader to a point 85 units below the display, keeping his own z, then opens the
	/// description bubble and places the owned-count panel on him. The handle is cleared at the end
	/// so later handlers don't try to stop a finished walk.
	/// </summary>
	private IEnumerator SendStevenTo(ShopItemDisplay itemDisplay)
	{
		_steven.movement.CancelRunTo();
		Vector3 targetPosition = itemDisplay.transform.position;
		targetPosition.z = _steven.transform.position.z;
		yield return StartCoroutine(_steven.movement.RunTo(targetPosition + new Vector3(0, -85, 0f)));

		shopDescriptionBubble.Show(itemDisplay);
		shopCurrentInventory.transform.position = _steven.transform.position;
		shopCurrentInventory.curItem = itemDisplay.shopItem.item;
		
		// One below the leader's order, so the panel draws behind him.
		shopCurrentInventory.sortingOrder = _steven.animator.sortingOrder - 1;
		shopCurrentInventory.gameObject.SetActive(true);

		sendStevenTo = null;
	}

	/// <summary>
	/// Buys the item in the bubble. Not enough currency shows a label and changes nothing.
	/// Otherwise it charges cost, adds count items, fades that slot's light and starts CollectItem.
	/// </summary>
	private void HandleOnBuy()
	{
		ShopItemDisplay itemDisplay = shopDescriptionBubble.shopItemDisplay;
		if (PlayerGameState.instance.activeInventory.currency < itemDisplay.shopItem.cost)
		{
			GUILabelManager.instance.ShowLabel(Language.Get("NOT_ENOUGH_LIGHT_STONES", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), 1.5f);
			return;
		}

		shopDescriptionBubble.Hide();

		PlayerGameState.instance.activeInventory.RemoveCurrency(itemDisplay.shopItem.cost, false);
		PlayerGameState.instance.activeInventory.AddItem(itemDisplay.shopItem.item, itemDisplay.shopItem.count, false);

		// Unique items are recorded by their guid trigger, which Start reads to swap in the backup
		// next time; other purchases save explicitly.
		if (itemDisplay.shopItem.isUnique)
		{
			PlayerGameState.instance.SetTrigger(itemDisplay.shopItem.guid, true);
		}
		else
		{
			SaveUtility.Save();
		}

		itemDisplay.gameObject.SetActive(false);
				// get the light relevant to this position
		tk2dSprite itemLight;

			   // Any display other than left or center is treated as the right slot.
			   if (itemDisplay == leftItemDisplay) {

			itemLight = leftItemLightSprite;    
	      
		    } else if (itemDisplay == centerItemDisplay) {

			itemLight = centerItemLightSprite ;
	
		    } else {

			itemLight = rightItemLightSprite; 
				}

		// Fades the light's alpha to zero over 0.5 s; its GameObject is passed as the callback
		// parameter, and OnLightFadeComplete deactivates it.
		HOTween.To(itemLight, 0.5f, new TweenParms()
			.Prop("color", new Color(1, 1, 1, 0.0f))
			.Ease(EaseType.EaseInSine)
			.OnComplete(OnLightFadeComplete, itemLight.gameObject)
			);

		if (sendStevenTo != null)
		{
			StopCoroutine(sendStevenTo);
			_steven.movement.CancelRunTo();
			sendStevenTo = null;
		}
		
		collectItem = CollectItem(itemDisplay);
		StartCoroutine(collectItem);
	}

	private void OnLightFadeComplete(TweenEvent evt)
	{
		(evt.parms[0] as GameObject).SetActive(false);
	}

	/// <summary>
	/// Plays the pickup. It turns off input for every display and for the game, flies the item
	/// sprite into the leader's hand, waits for his select animation, then restores the sprite and
	/// input. collectItem stays non-null throughout, which blocks new selections.
	/// </summary>
	private IEnumerator CollectItem(ShopItemDisplay itemDisplay)
	{
		yield return null;

		int len = _itemDisplays.Count;
		for(int i = 0; i < len; i++)
		{
			_itemDisplays[i].inputDisabler.enabled = false;
		}
		GameController.instance.DisableInput(this);
		GFAudioManager.instance.PlayClip(itemBoughtSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1, loaded
		// from Resources under Audio/SFX/.
		if(purchaseSounds.Count > 0)
		{
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+purchaseSounds[UnityEngine.Random.Range(0,purchaseSounds.Count)], GFAudioManager.SFX_GROUP);
		}
		
		_steven.animator.Play("cbbp_itemSelect");

		tk2dSprite sprite = itemDisplay.itemSprite;
		// Unparented and moved to the UI layer so it can fly free of the display, which
		// HandleOnBuy has already hidden.
		sprite.transform.parent = null;
		sprite.renderer.sortingLayerName = "UI";

		Vector3 targetScale = new Vector3(0.75f, 0.75f, 1.0f);
		// 20 units to the side the leader faces (negative when flipped) and 47 above his position.
		Vector3 targetPosition = _steven.transform.position + new Vector3(_steven.animator.flipH ? -20.0f : 20.0f, 47.0f, 0.0f);

		// Six frames of the animation current after the select Play call; for example, 0.05 s
		// frames give a 0.3 s flight.
		float tweenTime = _steven.animator.currentAnim.frameDuration * 6;
		HOTween.To(sprite, tweenTime, new TweenParms()
			.Prop("scale", targetScale)
			.Ease(EaseType.EaseOutSine));

		HOTween.To(sprite.transform, tweenTime, new TweenParms()
			.Prop("position", targetPosition)
			.Ease(EaseType.EaseInOutSine));
		
		AEAnimationTk2d anim = _steven.animator.currentAnim;
		// Waits until frame 7 and then until the animation stops, so the sprite is held until the
		// select animation ends.
		while (anim.currentFrame < 7)
		{
			yield return null;
		}

		while (anim.isPlaying)
		{
			yield return null;
		}

		shopCurrentInventory.gameObject.SetActive(false);
		
		// Reparented to its hidden display, so it disappears with it and is in place if the slot
		// is shown again.
		sprite.transform.parent = itemDisplay.transform;

		_steven.animator.Play("cbbp_idle");

		yield return new WaitForSeconds(0.3f);

		_steven.animator.Play("cbbp_outro");

		// check badge tutorial event
		if(itemDisplay.shopItem.item is Badge && SaveUtility.GetInt("seenBadges", 0) == 0)
		{
			// Only when the bought item is a Badge and the seenBadges save value is still 0, the
			// pickup waits for the badge tutorial room event.
			yield return StartCoroutine(GameController.instance.PlayRoomEvent(ObjectPool.instance.GetObjectByComponent<RoomEvent>("BadgeTutorialEvent")));
		}

		// Cleared before input returns, so a tap arriving right away is accepted.
		collectItem = null;
		GameController.instance.EnableInput(this);
		for(int i = 0; i < len; i++)
		{
			_itemDisplays[i].inputDisabler.enabled = true;
		}
	}

	/// <summary>
	/// Public coroutine that plays the opening effects: idol and overlay animations, a one-second
	/// horizontal screen shake and both rock bursts. It waits for the overlay animation to finish,
	/// then reveals each slot that has an item, one every itemRevealDelay seconds.
	/// </summary>
	public IEnumerator ShowItems()
	{
		GFAudioManager.instance.PlayClip(activateSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);
		
		idolController.PlayDefault(true);
		overlayController.PlayDefault(true);
		
		GameCamera.instance.screenShaker.duration = 1.0f;
		GameCamera.instance.screenShaker.positionIntensity = new Vector3(1, 0, 0);
		GameCamera.instance.screenShaker.Shake();

		leftRocks.Play();
		rightRocks.Play();
		
		while (overlayController.currentAnim.isPlaying)
		{
			yield return null;
		}

		int len = _itemDisplays.Count;
		for(int i = 0; i < len; i++)
		{
			// A slot swapped to a backup offer is shown here again if that backup has an item.
			if(_itemDisplays[i].shopItem == null || _itemDisplays[i].shopItem.item == null)
			{
				continue;
			}
			_itemDisplays[i].gameObject.SetActive(true);
			StartCoroutine(RevealItemDisplay(_itemDisplays[i]));

			yield return new WaitForSeconds(itemRevealDelay);
		}
	}

	/// <summary>
	/// Entering this room takes manual control of the currency counter and catches character
	/// selection. Leaving, only if isInRoom, hides the shop UI, stops any walk or pickup and turns
	/// party following back on.
	/// </summary>
	private void HandleOnRoomChange(Room newRoom, Direction direction, RoomWaypoint exit, RoomWaypoint enter)
	{
		if(newRoom == room) 
		{
			GUICamera.instance.currencyCounter.mode = CurrencyCounterMode.Manual;
			GUICamera.instance.currencyCounter.Show(0.0f);

			isInRoom = true;
			// While in the shop, any character selection is closed at once by
			// HandleCharacterSelected.
			PlayerActionSelector.CharacterSelected += HandleCharacterSelected;
		}
		else if(isInRoom)
		{
			shopDescriptionBubble.Hide();
			shopCurrentInventory.gameObject.SetActive(false);

			GUICamera.instance.currencyCounter.Hide();
			GUICamera.instance.currencyCounter.mode = CurrencyCounterMode.Auto;

			if (sendStevenTo != null)
			{
				StopCoroutine(sendStevenTo);
				_steven.movement.CancelRunTo();
				sendStevenTo = null;
			}

			if (collectItem != null)
			{
				StopCoroutine(collectItem);
				// CollectItem had unparented the sprite and taken the input; both are given back.
				_curItemDisplay.itemSprite.transform.parent = _curItemDisplay.transform;
				collectItem = null;
				GameController.instance.EnableInput(this);
				for(int i = 0; i < _itemDisplays.Count; i++)
				{
					_itemDisplays[i].inputDisabler.enabled = true;
				}
			}

			// Same index-from-1 loop as in HandleOnClickUIItem, undoing its disabling of
			// following.
			int count = _party.Count;
			for(int i = 1; i < count; i++)
			{
				if(_party[i].follow != null)
				{
					_party[i].follow.enabled = true;
				}
			}

			PlayerActionSelector.CharacterSelected -= HandleCharacterSelected;

			isInRoom = false;


			_curItemDisplay = null;
		}
	}

	private void HandleCharacterSelected(PlayerCharacter character)
	{
		PlayerActionSelector.ForceClose();
	}

	/// <summary>
	/// Reveals one slot in three steps, each waiting for the previous tween to complete. The sprite
	/// fades in from transparent over 1 s under a white tint, the tint fades out over 0.5 s, then
	/// the cost holder grows from zero to full size over 0.2 s with an overshoot.
	/// </summary>
	private IEnumerator RevealItemDisplay(ShopItemDisplay itemDisplay)
	{
		tk2dSprite sprite = itemDisplay.itemSprite;
		tk2dTintAdapter tintAdapter = itemDisplay.itemSprite.GetComponent<tk2dTintAdapter>();

		sprite.gameObject.SetActive(true);
		// Alpha 0 here plus the white tint make the item appear as a white shape before its own
		// colours show.
		sprite.color = new Color(1, 1, 1, 0);
		tintAdapter.tintColor = Color.white;
		
		Tweener tween = HOTween.To(sprite, 1.0f, new TweenParms()
												.Prop("color", Color.white)
												.Ease(EaseType.EaseOutSine));

		while (!tween.isComplete)
		{
			yield return null;
		}

		tween = HOTween.To(tintAdapter, 0.5f, new TweenParms()
												.Prop("tintColor", new Color(1, 1, 1, 0))
												.Ease(EaseType.EaseInOutSine));

		while (!tween.isComplete)
		{
			yield return null;
		}

		// show the cost back ground 
		itemDisplay.costHolder.localScale = Vector3.zero;
		// Scale is zeroed before activation so the holder never shows at full size before its grow
		// tween.
		itemDisplay.costHolder.gameObject.SetActive(true);
		tween = HOTween.To(itemDisplay.costHolder, 0.20f, new TweenParms()
											.Prop("localScale", Vector3.one)
											.Ease(EaseType.EaseOutBack));
		while (!tween.isComplete)
		{
			yield return null;
		}
	}
}
