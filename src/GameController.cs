using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class GameController : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Notification event for when the action charms and subsequent action effect begins.
	/// </summary>
	public event System.Action ActionEffectStarted;

	/// <summary>
	/// Notification event for when the action charms and subsequent action effect completes.
	/// </summary>
	public event System.Action ActionEffectCompleted;

	/// <summary>
	/// The map of the rooms in the current area.
	/// </summary>
	public RoomMap roomMap;

	/// <summary>
	/// The combat engine for the battle system.
	/// </summary>
	public BattleController battleController;

	/// <summary>
	/// The exploration music.
	/// </summary>
	public AudioClip explorationMusic;

	/// <summary>
	/// The game settings.
	/// </summary>
	public GameSettings gameSettings;

	/// <summary>
	/// The item database.
	/// </summary>
	public ItemDatabase itemDatabase;

	/// <summary>
	/// The list of all character prefabs to be used for various purposes
	/// </summary>
	public List<GameObject> playerCharacters;

	/// <summary>
	/// List of sounds that play once the player enters the next room/area/location.
	/// </summary>
	public List<string> stageStartSounds;

	/// <summary>
	/// List of sounds that play once the player completes all the battles in the current room (if any).
	/// </summary>
	public List<string> stageCompleteSounds;

	/// <summary>
	/// Input is counted per disabler object. It is on only when this map is empty, so each
	/// DisableInput call needs a matching EnableInput from the same object.
	/// </summary>
	private Dictionary<UnityEngine.Object, int> _inputDisablers = new Dictionary<UnityEngine.Object, int>();

	private RoomSwipeController roomSwipeController;

	private Room _curRoom;
	private RoomWaypoint _curRoomWaypoint;
	private Room _prevRoom;
	private WarpPad _startWarpPad;

	private List<PlayerCharacter> _party;
	private List<BattleCharacter> _partyBC;
	private PlayerCharacter _leader;
	private PlayerCharacter selectedCharacter;
	private IAction selectedAction;

	private List<BattleCharacter> targets = new List<BattleCharacter>();
	private List<TargetCursor> cursors = new List<TargetCursor>();
	private Level activeLevel;

	private bool actionListenerAdded;

	private bool _charactersLoaded = false;

	private bool _isEnabled = false;

	private Dictionary<Character, PlayerCharacter> _playerCharacterDict = new Dictionary<Character, PlayerCharacter>();

	private static GameController _instance;

#endregion

#region Properties

	public Room curRoom { get { return _curRoom; } }
	public RoomWaypoint curRoomWaypoint { get { return _curRoomWaypoint; } }
	public Room prevRoom { get { return _prevRoom; } }
	public List<PlayerCharacter> party { get { return _party; } }
	public List<BattleCharacter> partyBC { get { return _partyBC; } }
	public PlayerCharacter leader { get { return _leader; } }
	public Dictionary<Character, PlayerCharacter> playerCharacterDict { get { return _playerCharacterDict; } }
	public int numItemsUsed { get; set; }
	public bool charactersLoaded { get { return _charactersLoaded; } }
	public bool isEnabled { get { return _isEnabled; } }

	public static GameController instance { get { return _instance; } }

#endregion

#region Custom Methods

	/// <summary>
	/// Creates the party and sets up the active inventory for the current level.
	/// </summary>
	private void Awake()
	{
		// There is no guard on this singleton: the most recently awakened controller becomes the
		// instance.
		_instance = this;

		_charactersLoaded = false;

		if (battleController == null)
		{
			battleController = FindObjectOfType<BattleController>();
		}

		if (roomMap == null)
		{
			roomMap = FindObjectOfType<RoomMap>();
		}

		if (roomMap == null)
		{
			Debug.LogException(new Exception("There is no RoomMap object in the scene. You should add one."));
		}

		_curRoom = roomMap.startRoom;
		_curRoomWaypoint = roomMap.startWaypoint;

		_party = new List<PlayerCharacter>();
		_partyBC = new List<BattleCharacter>();

		// The party order follows playerCharacters, and index 0 becomes the leader. An empty list
		// therefore fails further down.
		int len = playerCharacters.Count;
		for (int i = 0; i < len; ++i)
		{
			_party.Add((Instantiate(playerCharacters[i]) as GameObject).GetComponent<PlayerCharacter>());
			// _party and _partyBC are filled in the same order, so index i refers to the same
			// character in both lists.
			_partyBC.Add(_party[i].battleChar);
			_party[i].gameObject.SetActive(false);

			// Dictionary.Add throws on a duplicate key, so no two prefabs may share the same
			// character.
			_playerCharacterDict.Add(_party[i].character, _party[i]);
		}

		activeLevel = PlayerGameState.instance.activeLevel;

		if (activeLevel != null)
		{
			PlayerGameState.instance.StartLevel(activeLevel, true);
		}

		// In a gauntlet, a throwaway inventory with saving turned off is made active. These
		// handlers push currency, max currency and badges through to the main inventory.
		if (activeLevel != null && activeLevel.isGauntlet)
		{
			// gauntlet mode works a bit differently - we use a blank temporary player inventory in the gauntlet
			// (similar to battles), and copy over the currency from what the player already has
			// finally, any badges you earn get copied immediately to the main inventory
			PlayerInventory inventory = new PlayerInventory();
			inventory.saveItems = false;
			inventory.saveKeys = false;
			inventory.saveCurrency = false;

			inventory.SetMaxCurrency(PlayerInventory.instance.maxCurrency, true);
			inventory.SetCurrency(PlayerInventory.instance.currency, true);

			inventory.CurrencyUpdated += HandleCurrencyUpdatedInGauntlet;
			inventory.MaxCurrencyUpdated += HandleMaxCurrencyUpdatedInGauntlet;
			inventory.ItemAdded += HandleItemAddedInGauntlet;
			
			PlayerGameState.instance.SetActiveInventory(inventory);
		}
		else
		{
			PlayerGameState.instance.SetActiveInventory(PlayerInventory.instance);
			// The shared inventory's keys are cleared and then refilled from the saved game state,
			// so keys from another level don't carry over.
			PlayerGameState.instance.activeInventory.ResetKeys();
			PlayerGameState.instance.activeInventory.SetKeys(PlayerGameState.instance.GetKeys());
		}

		PlayerActionSelector.isEnabled = false;
		PlayerActionSelector.SetMode(PlayerActionSelectorMode.Explore);

		ActionEffect.activeActions.Clear();
		BattleHelper.showDamagePoints = true;
		BattleHelper.showHealPoints = true;
		BattleHelper.useCriticalDamage = true;

		_leader = _party[0];

		
	}

	/// <summary>
	/// If the player is in gauntlet mode and collects a badge,
	/// immediately add it to the player's main inventory.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="count">Count.</param>
	private void HandleItemAddedInGauntlet(Item item, int count)
	{
		if (item is Badge)
		{
			PlayerInventory.instance.AddItem(item, count, true);
			Debug.Log(string.Format("Added {0} to the player's main inventory", item.itemName));
		}
	}

	private void HandleMaxCurrencyUpdatedInGauntlet(int amount)
	{
		PlayerInventory.instance.SetMaxCurrency(amount, true);
	}

	private void HandleCurrencyUpdatedInGauntlet(int amount)
	{
		PlayerInventory.instance.AddCurrency(amount, true);
	}

	private IEnumerator Start()
	{
		int len = 0;

		GUICamera.instance.pauseButton.gameObject.SetActive(false);
		PauseManager.instance.isEnabled = false;
		
		// The warp pad's UI stays off until the intro sequence at the end of Start has finished.
		_startWarpPad = _curRoom.gameObject.GetComponentInChildren<WarpPad>();
		if (_startWarpPad != null)
		{
			_startWarpPad.uiItem.enabled = false;
		}

		roomSwipeController = GameCamera.instance.roomSwipeController;
		roomSwipeController.Init(_curRoom, _curRoomWaypoint);
		roomSwipeController.OnRoomChange += HandleOnRoomChange;
		// The swipe controller stays off until RefreshInput first enables input.
		roomSwipeController.enabled = false;
		
		len = roomMap.rooms.Count;
		for (int i = 0; i < len; ++i)
		{
			if (roomMap.rooms[i] == _curRoom) continue;
			roomMap.rooms[i].gameObject.SetActive(false);
		}

		RoomUtils.ShowRoom(_curRoom);

		// update the camera location
		GameCamera.instance.position = new Vector3(_curRoom.transform.position.x, 
		                                 _curRoom.transform.position.y, 
		                                 GameCamera.instance.transform.position.z);

		// flash the camera quickly to make room transitions less jarring
		GameCamera.instance.screenFlasher.sprite.color = Color.black;
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(true);

		// unload unused assets to free up memory
		while (LoadingScreenController.instance != null)
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();
		yield return Resources.UnloadUnusedAssets();

		PauseManager.instance.OnPaused += HandleOnPaused;

		// load keys from chests that have already been opened in this level
		List<Key> keys = new List<Key>();
		// The true argument includes inactive objects, which is needed because every other room
		// was deactivated above.
		TreasureChest[] chests = roomMap.GetComponentsInChildren<TreasureChest>(true);
		len = chests.Length;
		for (int i = 0; i < len; ++i)
		{
			if (PlayerGameState.instance.IsChestOpen(chests[i].guid))
			{
				int itemCount = chests[i].items.Count;
				for (int j = 0; j < itemCount; ++j)
				{
					if (chests[i].items[j] is Key)
						keys.Add(chests[i].items[j] as Key);
				}
			}
		}

		// load keys from any CollectItemEvents that have already been completed
		CollectItemEvent[] collectItemEvents = roomMap.GetComponentsInChildren<CollectItemEvent>(true);
		len = collectItemEvents.Length;
		for (int i = 0; i < len; ++i)
		{
			if (PlayerGameState.instance.IsRoomEventCompleted(collectItemEvents[i].guid) && 
				collectItemEvents[i].item is Key)
			{
				keys.Add(collectItemEvents[i].item as Key);
			}
		}

		// count how many light doors we've already unlocked
		int numUnlockedDoors = 0;
		LightDoor[] lockedDoors = roomMap.GetComponentsInChildren<LightDoor>(true);
		len = lockedDoors.Length;
		for (int i = 0; i < len; ++i)
		{
			if (PlayerGameState.instance.IsLightDoorUnlocked(lockedDoors[i].guid))
			{
				numUnlockedDoors++;
			}
		}

		// for each chest that has been opened, check the key type and the number
		// of keys we should have in our inventory. 
		if (keys.Count > 0)
		{
			// Every recovered key is counted under the first key's type.
			KeyType keyType = keys[0].type;
			int numKeysInInventory = PlayerGameState.instance.activeInventory.GetNumKeys(keyType);
			int numKeysWeShouldHave = keys.Count - numUnlockedDoors;
			// Keys owed equals keys from opened chests and completed events, minus doors already
			// unlocked, minus keys held. For example, with 3 keys found, 1 door open and 1 key
			// held, 1 key is added.
			int numKeysToAdd = numKeysWeShouldHave - numKeysInInventory;

			// finally, add any keys needing to be added to the current inventory
			PlayerGameState.instance.activeInventory.AddKey(keyType, numKeysToAdd, true);
		}

		// make the transition between rooms smoother by flashing the screen black briefly
		// and gradually unveiling the new room
		Tweener tween = HOTween.To(GameCamera.instance.screenFlasher.sprite, 
			1f, 
			new TweenParms().Prop("color", Color.clear).Ease(EaseType.Linear));

		GFAudioManager.instance.PlayClip(explorationMusic, "exploreMusic", 0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		GFAudioManager.instance.FadeTo("exploreMusic", 1f, 1.5f);

		while (!tween.isComplete)
		{
			yield return null;
		}

		// The flasher is set back to white and hidden once the fade from black finishes.
		GameCamera.instance.screenFlasher.sprite.color = Color.white;
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(false);

		// Ability listeners are attached only while this achievement is still locked.
		bool checkForAllAbilities = SocialSystem.IsAchievementUnlocked("SUATL_magicmoves") == false;

		// Members are lined up 25 units below the room centre. Each one after the first is 35
		// further left and 2 higher, so the first two stand at (x, y-25) and (x-35, y-23).
		Vector3 newPosition = new Vector3(_curRoom.transform.position.x, _curRoom.transform.position.y - 25f, 0f);
		len = party.Count;
		for (int i = 0; i < len; ++i)
		{
			party[i].transform.position = newPosition;
			roomMap.sortManager.sortList.Add(party[i].animator.GetComponent<Sortable>());

			// With a warp pad, the characters stay inactive here and are only shown once the pad's
			// entry sequence has run.
			if (_startWarpPad == null)
			{
				party[i].gameObject.SetActive(true);
			}

			if (checkForAllAbilities)
			{
				_party[i].battleChar.AbilityAdded += HandleAbilityAdded;
			}
			newPosition.x -= 35f;
			newPosition.y += 2f;
		}

		// if we're using warp pads for entering/exiting stages, have the player run into the warp pad
		if (_startWarpPad != null)
		{
			yield return new WaitForSeconds(1f);
			
			yield return StartCoroutine(_startWarpPad.EnterStage());

			yield return new WaitForSeconds(0.25f);

			// The leader runs to the start waypoint, or to the room centre if there is none.
			if (_curRoomWaypoint == null)
			{
				StartCoroutine(_leader.battleChar.movement.RunTo(_curRoom.transform.position));
			}
			else
			{
				StartCoroutine(_leader.battleChar.movement.RunTo(_curRoomWaypoint.transform.position));
			}

			yield return new WaitForSeconds(0.5f);
		}

		// load and restore the player characters' level and battle/balance stats
		_leader.level.SetData(SaveUtility.LoadCharacterLevelData(_leader.character));
		// The leader is restored here, outside the loop. The loop starts at 1, so the leader gets
		// no Follow component and no hit point reset.
		_leader.battleChar.stats.SetData(SaveUtility.LoadCharacterStatsData(_leader.character));
		bool checkForMaxLevels = SocialSystem.IsAchievementUnlocked("SUATL_over9000") == false;

		bool isDirty = false;
		Transform prevTrans = _leader.transform;
		len = party.Count;
		// Each member follows the one before it, which forms a chain back to the leader.
		for (int i = 1; i < len; ++i)
		{
			// make each chracter follow the previous character, and any character after the leader
			// will follow a custom made Follow component
			Follow followComp = party[i].gameObject.AddComponent<Follow>();
			followComp.leader = prevTrans;
			prevTrans = party[i].transform;

			// restore the character's stats and badges they currently have equipped
			party[i].level.SetData(SaveUtility.LoadCharacterLevelData(party[i].character));

			CharacterStatsData statsData = SaveUtility.LoadCharacterStatsData(party[i].character);
			// When no stats are saved yet, the current ones are saved and a single Save is done
			// after the loop.
			if (statsData == null)
			{
				SaveUtility.SaveCharacterStats(party[i], false);
				isDirty = true;
			}
			else
			{
				party[i].battleChar.stats.SetData(statsData);
			}

			// load all the characters badges and inform the badge they're equipped in one of the slots
			party[i].battleChar.badges.SetData(SaveUtility.LoadCharacterBadgesData(party[i].character));
			
			// Only badge slots 0 and 1 are marked as equipped.
			Badge badge = party[i].battleChar.badges.GetBadgeBySlot(0);
			if (badge != null)
			{
				badge.isEquipped = true;
			}
			
			badge = party[i].battleChar.badges.GetBadgeBySlot(1);
			if (badge != null)
			{
				badge.isEquipped = true;
			}

			// make sure we're full health
			party[i].battleChar.stats.hitPoints = party[i].battleChar.stats.calculatedHitPoints;

			// add event handler to track when the character levels up
			if (checkForMaxLevels)
			{
				_party[i].level.Leveled += HandleLeveled;
			}
		}

		if (isDirty)
		{
			SaveUtility.Save();
			isDirty = false;
		}

		// No characters will level up at this point, but we want to check if the 
		// max level achievement is unlocked, and its possible the save data we
		// just loaded shows we're max
		if (checkForMaxLevels)
		{
			// Runs the max-level check once now, because the loaded save data may already be at
			// max level.
			HandleLeveled(null, 0);
		}

		_charactersLoaded = true;

		GUICamera.instance.pauseButton.gameObject.SetActive(true);
		PauseManager.instance.isEnabled = true;

		GUICamera.instance.pauseButton.buttonSprite.color = new Color(1f, 1f, 1f, 0f);
		HOTween.To(GUICamera.instance.pauseButton.buttonSprite, 
			0.5f, 
			new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutSine));

		_curRoom.Prepare();

		// The start sound plays only when the room has no unfinished events.
		if (_curRoom.HasUnfinishedEvents() == false && stageStartSounds.Count > 0)
		{
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + stageStartSounds[UnityEngine.Random.Range(0, stageStartSounds.Count)], GFAudioManager.SFX_GROUP, string.Empty);
		}
		yield return StartCoroutine(_curRoom.Enter());

		// _isEnabled starts false, so input stays off until the level-up popups are done and
		// RefreshInput at the next step turns it on.
		yield return StartCoroutine(CheckForLevelUp(false));

		RefreshInput();

		// The flag keeps the static ActionSelected event from getting a second subscription.
		if (actionListenerAdded == false)
		{
			PlayerActionSelector.ActionSelected += HandleActionSelected;
			actionListenerAdded = true;
		}

		InteractiveRoomObject.isInteracting = false;
		TreasureChest.canOpen = true;

		if (_startWarpPad != null)
		{
			_startWarpPad.uiItem.enabled = true;
		}	
	}

	private void OnDestroy()
	{
		// PauseManager and PlayerActionSelector outlive this object, so their handlers must be
		// removed here.
		PauseManager.instance.OnPaused -= HandleOnPaused;
		PlayerActionSelector.ActionSelected -= HandleActionSelected;
		actionListenerAdded = false;
		PlayerActionSelector.Reset();
		ActionEffect.activeActions.Clear();
		BattleHelper.showDamagePoints = true;
		BattleHelper.showHealPoints = true;

		// Leaving a gauntlet detaches the forwarding handlers and makes the main inventory active
		// again.
		if (activeLevel != null && activeLevel.isGauntlet)
		{
			PlayerGameState.instance.activeInventory.CurrencyUpdated -= HandleCurrencyUpdatedInGauntlet;
			PlayerGameState.instance.activeInventory.MaxCurrencyUpdated -= HandleMaxCurrencyUpdatedInGauntlet;
			PlayerGameState.instance.activeInventory.ItemAdded -= HandleItemAddedInGauntlet;
			PlayerGameState.instance.SetActiveInventory(PlayerInventory.instance);
		}
	}

	private void HandleLeveled(BattleCharacter character, int level)
	{
		bool isMax = true;
		int len = _party.Count;
		// Only members from index 1 on are checked, so the leader's level does not count toward
		// the achievement.
		for (int i = 1; i < len; ++i)
		{
			if (_party[i].level.isMaxLevel == false)
			{
				isMax = false;
				break;
			}
		}

		if (isMax)
		{
			SocialSystem.UnlockAchievementId("SUATL_over9000");
		}
	}

	private void HandleAbilityAdded(Ability ability)
	{
		int len = _party.Count;
		for (int i = 0; i < len; ++i)
		{
			if (_party[i].level.HasAllAbilities(false) == false)
			{
				// someone doesn't have them all, so exit
				return;
			}
		}

		// They have all abilities, so unlock the achievement
		SocialSystem.UnlockAchievementId("SUATL_magicmoves");

		// No need to listen anymore because we unlocked the achievement
		for (int i = 0; i < len; ++i)
		{
			// Once the achievement is unlocked, the listeners are removed so the check stops
			// running.
			_party[i].battleChar.AbilityAdded -= HandleAbilityAdded;
		}
	}

	private void HandleOnRoomChange(Room nextRoom, Direction direction, RoomWaypoint exit, RoomWaypoint enter)
	{
		StartCoroutine(TransitionToRoom(nextRoom, exit, enter, direction));
	}

	private void HandleOnPaused(bool value)
	{
		// The pause screen is not shown while the game over screen is up, but music drops to 0.35
		// only in that shown case.
		if (value == true && 
		    GUICamera.instance.gameOverScreen.gameObject.activeSelf == false)
		{
			GFAudioManager.instance.SetGroupVolume(GFAudioManager.MUSIC_GROUP, 0.35f);
			GUICamera.instance.pauseScreen.Show();
		}
		else if (value == false)
		{
			GFAudioManager.instance.SetGroupVolume(GFAudioManager.MUSIC_GROUP, 1f);
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		PauseManager.instance.Pause();
	}

	private IEnumerator TransitionToRoom(Room room, RoomWaypoint exit, RoomWaypoint enter, Direction direction)
	{
		if (room == null)
			yield break;

		// Action selection is unhooked for the whole transition and hooked again at the end.
		DisableInput(this);
		PlayerActionSelector.ActionSelected -= HandleActionSelected;
		actionListenerAdded = false;
		leader.battleChar.movement.CancelRunTo();
		
		_prevRoom = _curRoom;
		_curRoom = room;
		_curRoomWaypoint = enter;

		_curRoom.Prepare();
		_curRoom.gameObject.SetActive(true);
		
		RoomUtils.ShowRoom(_curRoom);
		
		// The previous room is exited and hidden only after the camera has stopped panning.
		while (GameCamera.instance.isPanning)
		{
			yield return null;
		}
		
		_prevRoom.Exit();
		
		RoomUtils.HideRoom(_prevRoom, direction);
		
		Vector3 partyOffset = Vector3.zero;
		
		
		switch (direction)
		{
		case Direction.North:
			// The leader is placed on the entry edge, 242 above or below the room centre or 334 to
			// either side, keeping the waypoint's other coordinate. Each follower is 50 further
			// back, so entering north gives y offsets of -242, -292, -342.
			leader.transform.position = _curRoom.transform.position + new Vector3(enter.transform.localPosition.x, -242f, 0f);
			partyOffset.y = -50f;
			break;
		case Direction.East:
			leader.transform.position = _curRoom.transform.position + new Vector3(-334f, enter.transform.localPosition.y, 0f);
			partyOffset.x = -50f;
			partyOffset.y = 2f;
			break;
		case Direction.South:
			leader.transform.position = _curRoom.transform.position + new Vector3(enter.transform.localPosition.x, 242f, 0f);
			partyOffset.y = 50f;
			break;
		case Direction.West:
			leader.transform.position = _curRoom.transform.position + new Vector3(334f, enter.transform.localPosition.y, 0f);
			partyOffset.x = 50f;
			partyOffset.y = 2f;
			break;
		}
		
		Transform prevPartyMember = leader.transform;
		for (int i = 1; i < _party.Count; ++i)
		{
			_party[i].transform.position = prevPartyMember.position + partyOffset;
			prevPartyMember = _party[i].transform;
		}
		
		leader.battleChar.StopCurrentSequence(true);
		
		// if the next room has an event waiting that needs to complete before we can continue,
		// we need to wait for the leader to finish walking until we play the event
		if (IsEventInRoom(_curRoom))
		{
			yield return StartCoroutine(leader.battleChar.movement.RunTo(enter.transform.position));
			yield return StartCoroutine(_curRoom.Enter());
		}
		else
		{
			// leader can run to the waypoint while the event is running
			StartCoroutine(leader.battleChar.movement.RunTo(enter.transform.position));
			StartCoroutine(_curRoom.Enter());
		}
		
		EnableInput(this);
		
		if (actionListenerAdded == false)
		{
			PlayerActionSelector.ActionSelected += HandleActionSelected;
			actionListenerAdded = true;
		}
	}

	public void EnableInput(UnityEngine.Object disabler)
	{
		// Enabling with an unknown disabler changes no count and only refreshes.
		if (_inputDisablers.ContainsKey(disabler))
		{
			_inputDisablers[disabler]--;
			if (_inputDisablers[disabler] == 0)
			{
				_inputDisablers.Remove(disabler);
			}
		}
		
		RefreshInput();
	}

	public void DisableInput(UnityEngine.Object disabler)
	{
		if (_inputDisablers.ContainsKey(disabler))
		{
			_inputDisablers[disabler]++;
		}
		else
		{
			_inputDisablers.Add(disabler, 1);
		}
		
		RefreshInput();
	}

	private void RefreshInput()
	{
		bool newEnabled = _inputDisablers.Count == 0;
		
		// This only acts when the state actually changes. roomSwipeController is set in Start, so
		// it must exist before the first change.
		if (newEnabled != _isEnabled)
		{
			_isEnabled = newEnabled;
			
			roomSwipeController.enabled = _isEnabled;

			// The selector and the tap components are switched only in Explore mode. The leader's
			// tap components are skipped.
			if (PlayerActionSelector.mode == PlayerActionSelectorMode.Explore)
			{
				PlayerActionSelector.isEnabled = _isEnabled;

				int len = _partyBC.Count;
				for (int i = 1; i < len; ++i)
				{
					_partyBC[i].GetComponent<IdleTap>().enabled = _isEnabled;
					_partyBC[i].GetComponent<GemHealthTap>().enabled = _isEnabled;
				}
			}
		}
	}

	public IEnumerator PanToRoom(Room room, Direction direction)
	{
		if (room == null)
			yield break;
		
		_prevRoom = _curRoom;
		_curRoom = room;
		_curRoom.Prepare();
		_curRoom.gameObject.SetActive(true);

		// The waypoint is not updated here, so the swipe controller keeps the previous one.
		roomSwipeController.Init(_curRoom, _curRoomWaypoint);
		
		RoomUtils.ShowRoom(_curRoom);
		
		GameCamera.instance.PanTo(_curRoom.transform.position, 
		                roomSwipeController.screenPanTime, 
		                EaseType.EaseOutSine);
		
		while (GameCamera.instance.isPanning)
		{
			yield return null;
		}
		
		_prevRoom.Exit();
		
		RoomUtils.HideRoom(_prevRoom, direction);
		
		yield return StartCoroutine(_curRoom.Enter());
	}
	
	public IEnumerator PlayRoomEvent(RoomEvent roomEvent)
	{
		DisableInput(this);
		PlayerActionSelector.ActionSelected -= HandleActionSelected;
		actionListenerAdded = false;
		
		roomEvent.Init(this, _curRoom);
		roomEvent.Prepare();

		yield return StartCoroutine(roomEvent.Enter());

		roomEvent.Finish();

		yield return StartCoroutine(CheckForLevelUp(false));

		EnableInput(this);
		
		if (actionListenerAdded == false)
		{
			PlayerActionSelector.ActionSelected += HandleActionSelected;
			actionListenerAdded = true;
		}
	}

	private void HandleActionSelected(PlayerCharacter playerCharacter, IAction action)
	{
		selectedCharacter = playerCharacter;
		selectedAction = action;
		EnterSelectingTargets();
	}

	public void HandleOutsideActionSelected(PlayerCharacter playerCharacter, IAction action, bool allowDeselect = true)
	{
		selectedCharacter = playerCharacter;
		selectedAction = action;
		EnterSelectingTargets(allowDeselect);
	}

	/// <summary>
	/// Checks the party for any level ups.
	/// </summary>
	/// <param name="affectInput">If set to <c>true</c> affect input.</param>
	private IEnumerator CheckForLevelUp(bool affectInput = false)
	{
		if (affectInput)
		{
			DisableInput(this);
			PlayerActionSelector.ActionSelected -= HandleActionSelected;
			actionListenerAdded = false;
		}

		int len = _party.Count;
		for (int i = 0; i < len; ++i)
		{
			// Anyone whose level is above lastRewardLevel gets reward popups, and one pooled popup
			// is reused for all of them.
			if (_party[i].level.data.lastRewardLevel < _party[i].level.level)
			{
				LevelUpPopup popup = ObjectPool.instance.GetObjectByComponent<LevelUpPopup>("LevelUp_Menu", false);
				popup.transform.parent = GUICamera.instance.anchorMiddleCenter;
				popup.transform.localPosition = new Vector3(0f, 0f, -150f);
				
				// Level-up music starts once for the first member who levelled, and the
				// exploration music fades out.
				if (GFAudioManager.instance.IsPlaying("levelUpMusic") == false)
				{
					GFAudioManager.instance.FadeOut("exploreMusic", 1f);
					GFAudioManager.instance.PlayClip(popup.music, 
					                                 "levelUpMusic", 
					                                 0f, 
					                                 true, 
					                                 0f, 
					                                 0, 
					                                 GFAudioManager.MUSIC_GROUP);
					GFAudioManager.instance.FadeTo("levelUpMusic", 1f, 0.5f);
				}
				
				// This loop ends only when each Show raises lastRewardLevel.
				while (_party[i].level.data.lastRewardLevel < _party[i].level.level)
				{
					yield return StartCoroutine(popup.Show(_party[i]));
					popup.gameObject.SetActive(false);
				}
				
				ObjectPool.PoolObject2(popup.gameObject, false);
			}
		}
		
		if (GFAudioManager.instance.IsPlaying("levelUpMusic"))
		{
			GFAudioManager.instance.FadeOut("levelUpMusic", 0.5f);
		}
		
		// Exploration music is restarted if the level-up music faded it out earlier.
		if (GFAudioManager.instance.IsPlaying("exploreMusic") == false)
		{
			GFAudioManager.instance.PlayClip(explorationMusic, "exploreMusic", 0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
			GFAudioManager.instance.FadeTo("exploreMusic", 1f, 0.5f);
		}

		if (affectInput)
		{
			EnableInput(this);
			
			if (actionListenerAdded == false)
			{
				PlayerActionSelector.ActionSelected += HandleActionSelected;
				actionListenerAdded = true;
			}
		}
	}

	private void EnterSelectingTargets(bool allowDeselect = true)
	{
		// The Self and All paths select their targets at once. Every path ends in
		// ExitSelectingTargets, which balances this DisableInput.
		DisableInput(this);
		targets.Clear();

		if (selectedAction.targetType == TargetType.Self)
		{
			// targeting yourself always just targets yourself
			targets.Add(selectedCharacter.battleChar);
			TargetsSelected();
		}
		else if (selectedAction.targetCount == TargetCount.All)
		{
			if (selectedAction.targetType == TargetType.AllyPlusSelf)
			{
				targets.AddRange(_partyBC);
			}
			else if (selectedAction.targetType == TargetType.Ally)
			{
				int len = _partyBC.Count;
				for (int i = 0; i < len; ++i)
				{
					if (_partyBC[i].properties.isTargetable && _partyBC[i] != selectedCharacter.battleChar)
					{
						targets.Add(_partyBC[i]);
					}
				}
			}

			TargetsSelected();
		}
		else
		{
			int len = _partyBC.Count;
			for (int i = 0; i < len; ++i)
			{
				BattleCharacter bc = _partyBC[i];
				// This skip rule must match the one in ExitSelectingTargets, or handlers are added
				// that are never removed.
				if (bc.gameObject.activeSelf == false || bc.properties.isTargetable == false || bc == selectedCharacter.battleChar)
				{
					continue;
				}

				// let the battle character handle being down tapped on, and then 
				// trigger the on target action.
				bc.uiItem.OnDownUIItem += OnTargetAllyHandler;
				bc.uiItemEnabled = true;

				// show the target cursor and parent the cursor to the character
				TargetCursor cursor = ObjectPool.instance.GetObjectForType("TargetCursor", false, default(Vector3), true).GetComponent<TargetCursor>();
				// _party[i] is the same character as bc, because the two lists share their order.
				cursor.transform.position = _party[i].battleChar.top;
				cursor.transform.parent = _party[i].gameObject.transform;
				cursors.Add(cursor);

				if (_party[i].gemHealthTap != null)
				{
					_party[i].gemHealthTap.Down += OnTargetAllyGUIHandler;
					_party[i].gemHealthTap.Show();
				}
			}

			// Without deselection, only tapping an ally ends target selection.
			if (allowDeselect)
				GameCamera.instance.screenTouch.OnDown += OnDeselectTargetHandler;
		}
	}

	private void OnTargetAllyHandler(tk2dUIItem obj)
	{
		BattleCharacter battleChar = obj.GetComponentInParent<BattleCharacter>();

		if (battleChar != null)
		{
			targets.Add(battleChar);
			TargetsSelected();
		}
	}

	private void OnTargetAllyGUIHandler(GemHealthTap gemHealthTap)
	{
		targets.Add(gemHealthTap.gem.battleChar);
		TargetsSelected();
	}

	private void TargetsSelected()
	{
		// The item is used up as soon as targets are picked, before its effect plays.
		PlayerGameState.instance.activeInventory.RemoveItem(selectedAction as Item, 1, true);
		numItemsUsed++;
		ExitSelectingTargets();
		
		// The effect object is taken from the pool by the effect's name.
		ActionEffect effect = ObjectPool.instance.GetObjectForType(selectedAction.effect.name, false, default(Vector3), true).GetComponent<ActionEffect>();	

		effect.Init(selectedCharacter.battleChar, targets, null, selectedAction);
		
		StartCoroutine(WaitForActionEffect(effect));
	}

	private void OnDeselectTargetHandler()
	{
		targets.Clear();
		ExitSelectingTargets();
	}
	
	private void ExitSelectingTargets()
	{
		int len = cursors.Count;
		for (int i = 0; i < len; ++i)
		{
			cursors[i].isEnabled = true;
			ObjectPool.PoolObject2(cursors[i].gameObject, false);
		}
		
		cursors.Clear();

		len = _partyBC.Count;
		for (int i = 0; i < len; ++i)
		{
			if (_partyBC[i].gameObject.activeSelf == false || _partyBC[i].properties.isTargetable == false || 
				_partyBC[i] == selectedCharacter.battleChar)
			{
				continue;
			}

			_partyBC[i].uiItem.OnDownUIItem -= OnTargetAllyHandler;
			_partyBC[i].uiItemEnabled = false;
			
			if (_party[i].gemHealthTap != null)
			{
				_party[i].gemHealthTap.Down -= OnTargetAllyGUIHandler;
				_party[i].gemHealthTap.Hide();
			}
		}
		
		// Removing a handler that was never added has no effect in C#, so this runs
		// unconditionally.
		GameCamera.instance.screenTouch.OnDown -= OnDeselectTargetHandler;
		EnableInput(this);
	}
	
	public IEnumerator WaitForActionEffect(ActionEffect effect)
	{
		DisableInput(this);
		// InteractiveRoomObject.isInteracting stays true for the whole effect.
		InteractiveRoomObject.isInteracting = true;

		if (ActionEffectStarted != null)
			ActionEffectStarted();

		yield return StartCoroutine(effect.Play());

		effect.Done();
		ObjectPool.PoolObject2(effect.gameObject, false);

		EnableInput(this);
		InteractiveRoomObject.isInteracting = false;

		if (ActionEffectCompleted != null)
			ActionEffectCompleted();
	}

	private bool IsEventInRoom(Room room)
	{
		if (room.onEnterRoomEvents.Count > 0)
		{
			int len = room.onEnterRoomEvents.Count;
			for (int i = 0; i < len; ++i)
			{
				// Null entries are ignored. One incomplete event is enough to return true.
				if (room.onEnterRoomEvents[i] == null)
					continue;

				if (room.onEnterRoomEvents[i].isComplete == false)
				{
					return true;
				}
			}
		}

		return false;
	}
	
#endregion

}
