/*
 * Runs a puzzle door that keeps its room's north exit locked until the player solves it, in one of
 * two modes chosen by _type. In gem-collection mode, tapping an arm spends the matching gem from
 * the inventory and plays its effect. In tap-sequence mode, platforms are tapped in turn and the
 * order is compared with sequenceKey once the count reaches _numTapPlatforms. A solved door is
 * recorded under guid in PlayerGameState, so Start opens it at once on later loads.
 * InteractiveRoomObject.isInteracting and GameController input locks are shared with other
 * interactive objects and are held for the length of each check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleDoor1 : MonoBehaviour {	
	/// <summary>
	/// Maps each arm colour to the item id that GetItemById looks up when that arm is tapped; a
	/// type missing here would throw in HandleOnClickUIItem.
	/// </summary>
	private static Dictionary<PuzzleDoor1ArmType, int> gemItemUIDs = new Dictionary<PuzzleDoor1ArmType, int>()
	{
		{ PuzzleDoor1ArmType.Blue, 10 },
		{ PuzzleDoor1ArmType.Green, 11 },
		{ PuzzleDoor1ArmType.Orange, 12 },
		{ PuzzleDoor1ArmType.Indigo, 13 },
		{ PuzzleDoor1ArmType.Red, 14 }
	};

	public Animator animator;
	public Sortable sortable;
	public RoomObject roomObject;
	public Transform rightDoor;
	public Transform leftDoor;
	public PuzzleDoor1Arm arm1;
	public PuzzleDoor1Arm arm2;
	public PuzzleDoor1Arm arm3;
	public PuzzleDoor1Arm arm4;
	public PuzzleDoor1Arm arm5;
	public GameObject arm3B;
	public tk2dSprite arm3BGemHole;
	public List<PuzzleDoorTapPlatform> tapPlatforms;
	public PuzzleDoorSequenceKey sequenceKey;
	public AudioClip rumbleSound;
	public ParticleSystem leftDust;
	public ParticleSystem rightDust;
	public Conversation conversationOnFail;
	public Conversation conversationOnSuccess;

	/// <summary>
	/// The layout fields below are serialized but hidden, so they are changed through the matching
	/// properties at the end of the class, each of which reapplies the layout.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	int _numGems = 5;

	[SerializeField]
	[HideInInspector]
	int _numTapPlatforms = 6;

	public string guid = string.Empty;
	public float rumbleVolume = 0.75f;

	[SerializeField]
	[HideInInspector]
	float _tapPlatformSpacing = 80;

	[SerializeField]
	[HideInInspector]
	float _tapPlatformDistance = 150;

	[HideInInspector]
	[SerializeField]
	PuzzleDoorType _type = PuzzleDoorType.GemCollection;

	/// <summary>
	/// Platform types in the order they were tapped; created only by InitClosed in tap-sequence
	/// mode.
	/// </summary>
	List<PuzzleDoorTapPlatformType> _curTapSequence;
	/// <summary>
	/// Arms that take part in gem-collection mode, filled once by InitClosed from whichever arms
	/// are active at that time.
	/// </summary>
	List<PuzzleDoor1Arm> _curArms = new List<PuzzleDoor1Arm>();
	PuzzleDoor1Arm _lastArmTapped;

	/// <summary>
	/// Locks the north exit before Start runs; Start unlocks it again if the door is already
	/// solved.
	/// </summary>
	void Awake()
	{
		if(roomObject == null)
		{
			// Falls back to a RoomObject on the same GameObject; the next line still needs a
			// non-null roomObject.
			roomObject = GetComponent<RoomObject>();
		}
		if(roomObject.room != null)
		{
			roomObject.room.roomData.northLocked = true;
		}

		leftDust.gameObject.SetActive(false);
		rightDust.gameObject.SetActive(false);
	}
	
	void Start()
	{
		if(PlayerGameState.instance.IsPuzzleDoorSolved(guid))
		{
			InitOpen();
		}else{
			InitClosed();
		}
	}

	/// <summary>
	/// Shows the door as already open without playing the sequence; the animator is turned off so
	/// the door halves stay at ±140 as set here.
	/// </summary>
	void InitOpen()
	{
		roomObject.room.roomData.northLocked = false;
		animator.enabled = false;
		rightDoor.localPosition = new Vector3(140, 0, 0);
		leftDoor.localPosition = new Vector3(-140, 0, 0);
	}

	/// <summary>
	/// Only gem mode fills _curArms, so after this GetArmByGemType, GetAvailableArmByType and
	/// IsComplete only see arms left active by RefreshGems.
	/// </summary>
	void InitClosed()
	{
		switch(_type)
		{
			case PuzzleDoorType.GemCollection:
				_curArms = new List<PuzzleDoor1Arm>();
				if(arm1.gameObject.activeSelf)
				{
					_curArms.Add(arm1);
				}
				if(arm2.gameObject.activeSelf)
				{
					_curArms.Add(arm2);
				}
				if(arm3.gameObject.activeSelf)
				{
					_curArms.Add(arm3);
				}
				if(arm4.gameObject.activeSelf)
				{
					_curArms.Add(arm4);
				}
				if(arm5.gameObject.activeSelf)
				{
					_curArms.Add(arm5);
				}
			break;

			case PuzzleDoorType.TapSequence:
				_curTapSequence = new List<PuzzleDoorTapPlatformType>();

				if(GameCamera.instance != null)
				{
					// Subscribed only while the door is unsolved; OnDestroy removes it.
					GameCamera.instance.roomSwipeController.OnRoomChange += HandleOnRoomChange;
				}
			break;
		}
	}

	void OnDestroy()
	{
		// The handler leaves with the door; the camera may already be gone during teardown.
		if(GameCamera.instance != null)
		{
			GameCamera.instance.roomSwipeController.OnRoomChange -= HandleOnRoomChange;
		}
	}

	/// <summary>
	/// On leaving this door's room, every platform is deactivated and any partly entered sequence
	/// is dropped, so the player starts over on return.
	/// </summary>
	void HandleOnRoomChange(Room room, Direction direction, RoomWaypoint exit, RoomWaypoint enter)
	{
		if(exit.room == roomObject.room)
		{
			foreach(PuzzleDoorTapPlatform p in tapPlatforms)
			{
				p.Deactivate();
			}
			_curTapSequence.Clear();
		}
	}

	/// <summary>
	/// With a starting intensity of 2 and a decay of 0.9, the loop scales the rumble to
	/// rumbleVolume × intensity / 2, e.g. 0.75 at intensity 2 and 0.375 at 1, fading with the
	/// shake. Then the dust starts, the Open animation plays, and a second, smaller shake runs for
	/// 2 seconds. After that the rumble fades out and the north exit is unlocked before any success
	/// conversation.
	/// </summary>
	public IEnumerator PlayOpenSequence()
	{
		GameCamera.instance.screenShaker.StartShaking(new Vector3(2, 2, 0), false);
		GameCamera.instance.screenShaker.intensityDecay = 0.9f;

		AudioSource rumbleSource = GFAudioManager.instance.PlayClip(rumbleSound, "rumble", rumbleVolume, true, 0, 128, GFAudioManager.SFX_GROUP);

		while(GameCamera.instance.screenShaker.isShaking)
		{
			yield return null;

			rumbleSource.volume = rumbleVolume * (GameCamera.instance.screenShaker.positionIntensity.x / 2);
		}

		leftDust.gameObject.SetActive(true);
		rightDust.gameObject.SetActive(true);

		animator.Play("Open");

		GameCamera.instance.screenShaker.StartShaking(new Vector3(1, 1, 0), false);
		rumbleSource.volume = rumbleVolume;
		yield return new WaitForSeconds(2);
		GameCamera.instance.screenShaker.intensityDecay = 0.9f;
		GFAudioManager.instance.FadeOut("rumble", 0.5f);

		roomObject.room.roomData.northLocked = false;

		if(conversationOnSuccess != null)
		{
			yield return StartCoroutine(DialogueTree.Play(conversationOnSuccess));
		}	
	}

	/// <summary>
	/// Returns the first arm in _curArms with this colour whether or not it is activated, or null
	/// if none matches.
	/// </summary>
	public PuzzleDoor1Arm GetArmByGemType(PuzzleDoor1ArmType type)
	{
		PuzzleDoor1Arm arm = null;

		for(int i = 0, count = _curArms.Count; i < count; ++i)
		{
			if(_curArms[i].type.Equals(type))
			{
				arm = _curArms[i];
				break;
			}
		}

		return arm;
	}

	/// <summary>
	/// Like GetArmByGemType, but skips arms that already hold a gem; null means every arm of that
	/// colour is filled or none exists.
	/// </summary>
	public PuzzleDoor1Arm GetAvailableArmByType(PuzzleDoor1ArmType type)
	{
		PuzzleDoor1Arm arm = null;
		
		for(int i = 0, count = _curArms.Count; i < count; ++i)
		{
			if(_curArms[i].type.Equals(type) && !_curArms[i].isActivated)
			{
				arm = _curArms[i];
				break;
			}
		}
		
		return arm;
	}

	/// <summary>
	/// True when every arm in _curArms is activated; an empty list also counts as complete.
	/// </summary>
	public bool IsComplete()
	{
		for(int i = 0, count = _curArms.Count; i < count; ++i)
		{
			if(!_curArms[i].isActivated)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Tap handlers are added only in tap-sequence mode, while arm handlers are always added.
	/// OnDisable removes the same set, so _type must not change while the door is enabled.
	/// </summary>
	void OnEnable()
	{
		if(_type == PuzzleDoorType.TapSequence)
		{
			foreach(PuzzleDoorTapPlatform p in tapPlatforms)
			{
				p.uiItem.OnDownUIItem += HandlePlatformTap;
			}
		}

		arm1.uiItem.OnClickUIItem += HandleOnClickUIItem;
		arm2.uiItem.OnClickUIItem += HandleOnClickUIItem;
		arm3.uiItem.OnClickUIItem += HandleOnClickUIItem;
		arm4.uiItem.OnClickUIItem += HandleOnClickUIItem;
		arm5.uiItem.OnClickUIItem += HandleOnClickUIItem;
	}

	void OnDisable()
	{
		if(_type == PuzzleDoorType.TapSequence)
		{
			foreach(PuzzleDoorTapPlatform p in tapPlatforms)
			{
				p.uiItem.OnDownUIItem -= HandlePlatformTap;
			}
		}

		arm1.uiItem.OnClickUIItem -= HandleOnClickUIItem;
		arm2.uiItem.OnClickUIItem -= HandleOnClickUIItem;
		arm3.uiItem.OnClickUIItem -= HandleOnClickUIItem;
		arm4.uiItem.OnClickUIItem -= HandleOnClickUIItem;
		arm5.uiItem.OnClickUIItem -= HandleOnClickUIItem;
	}

	public PuzzleDoor1Arm lastArmTapped
	{
		get{ return _lastArmTapped; }
	}

	/// <summary>
	/// Ignores taps while any interaction is running and on arms that already hold a gem. Otherwise
	/// it records the arm, which is then readable through lastArmTapped, and starts the inventory
	/// check for that arm's gem.
	/// </summary>
	void HandleOnClickUIItem (tk2dUIItem obj)
	{
		if(InteractiveRoomObject.isInteracting)
		{
			return;
		}

		PuzzleDoor1Arm arm = obj.GetComponent<PuzzleDoor1Arm>();

		if(arm != null && !arm.isActivated)
		{
			_lastArmTapped = arm;

			Item gemItem = GameController.instance.itemDatabase.GetItemById(PuzzleDoor1.gemItemUIDs[arm.type]);

			StartCoroutine(CheckGemInventory(gemItem as Consumable));
		}
	}
	
	/// <summary>
	/// All five arms are made untappable until the check ends, so a second tap cannot start another
	/// check. With the gem in the inventory, it waits for the leader to stop running, removes one
	/// gem and waits on the gem's pooled action effect. Without it, the leader stops and shrugs and
	/// the fail conversation plays. In the editor, holding LeftControl takes the first branch even
	/// with no gem.
	/// </summary>
	IEnumerator CheckGemInventory(Consumable gemItem)
	{
		GameController.instance.DisableInput(this);
		InteractiveRoomObject.isInteracting = true;

		arm1.uiItem.enabled = false;
		arm2.uiItem.enabled = false;
		arm3.uiItem.enabled = false;
		arm4.uiItem.enabled = false;
		arm5.uiItem.enabled = false;

		if((PlayerGameState.instance.activeInventory.GetNumItems(gemItem) > 0) || (Application.isEditor && Input.GetKey(KeyCode.LeftControl)))
		{
			while(GameController.instance.leader.battleChar.movement.isRunning)
			{
				yield return null;
			}

			PlayerGameState.instance.activeInventory.RemoveItem(gemItem, true);
			
			ActionEffect effect = ObjectPool.instance.GetObjectForType(gemItem.effect.name, false, default(Vector3), true).GetComponent<ActionEffect>();
			effect.Init(GameController.instance.leader.battleChar, null, null, gemItem);

			yield return StartCoroutine(GameController.instance.WaitForActionEffect(effect));
		}else{
			GameController.instance.leader.battleChar.movement.CancelRunTo();
			
			(GameController.instance.leader.battleChar as StevenBC).PlayShrug();

			if(conversationOnFail != null)
			{
				yield return StartCoroutine(DialogueTree.Play(conversationOnFail));
			}
		}

		arm1.uiItem.enabled = true;
		arm2.uiItem.enabled = true;
		arm3.uiItem.enabled = true;
		arm4.uiItem.enabled = true;
		arm5.uiItem.enabled = true;

		GameController.instance.EnableInput(this);
		InteractiveRoomObject.isInteracting = false;
	}

	/// <summary>
	/// Taps on a platform already in the sequence are ignored. Each new tap plays a clip numbered
	/// by its place in the sequence, e.g. the third tap plays "sfx_stage_puzzledoor_tap3".
	/// </summary>
	void HandlePlatformTap(tk2dUIItem item)
	{
		PuzzleDoorTapPlatform platform = item.GetComponent<PuzzleDoorTapPlatform>();

		if(platform.isActivated)
		{
			return;
		}

		platform.Activate();

		_curTapSequence.Add(platform.type);

		GFAudioManager.instance.PlayClip("sfx_stage_puzzledoor_tap" + _curTapSequence.Count, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		// The check starts only when the count equals _numTapPlatforms exactly, so only the first
		// _numTapPlatforms platforms need tapping.
		if(_curTapSequence.Count == _numTapPlatforms)
		{
			StartCoroutine(CheckMatchSequence());
		}
	}

	/// <summary>
	/// After a short pause, each tapped type is compared with sequenceKey.symbolOrder at the same
	/// index, stopping at the first mismatch. A match saves the door as solved before the open
	/// sequence plays. A mismatch clears the entered sequence and then plays the fail conversation.
	/// </summary>
	IEnumerator CheckMatchSequence()
	{
		yield return new WaitForSeconds(0.5f);
		
		bool isMatch = true;

		for(int i = 0; i < _numTapPlatforms; ++i)
		{
			if(!_curTapSequence[i].Equals(sequenceKey.symbolOrder[i]))
			{
				isMatch = false;
				break;
			}
		}

		if(isMatch)
		{
			PlayerGameState.instance.SolvePuzzleDoor(guid, true);

			foreach(PuzzleDoorTapPlatform tapPlatform in tapPlatforms)
			{
				tapPlatform.PlayCorrect();
			}

			GFAudioManager.instance.PlayClip("sfx_stage_puzzledoor_solved", 1, false, 0, 128, GFAudioManager.SFX_GROUP);

			yield return new WaitForSeconds(0.5f);
			
			yield return StartCoroutine(PlayOpenSequence());
		}else{
			foreach(PuzzleDoorTapPlatform tapPlatform in tapPlatforms)
			{
				tapPlatform.PlayIncorrect();
			}

			GFAudioManager.instance.PlayClip("sfx_stage_puzzledoor_wrong", 1, false, 0, 128, GFAudioManager.SFX_GROUP);

			_curTapSequence.Clear();

			yield return new WaitForSeconds(1);

			if(conversationOnFail != null)
			{
				yield return StartCoroutine(DialogueTree.Play(conversationOnFail));
			}
		}
	}

	/// <summary>
	/// Saves the door as solved and opens it once every arm in _curArms is activated; it does
	/// nothing while any arm is still empty.
	/// </summary>
	void CheckArms()
	{
		for(int i = 0, count = _curArms.Count; i < count; ++i)
		{
			if(!_curArms[i].isActivated)
			{
				return;
			}
		}

		PlayerGameState.instance.SolvePuzzleDoor(guid, true);

		StartCoroutine(PlayOpenSequence());
	}

	void Refresh()
	{
		switch(_type)
		{
			case PuzzleDoorType.TapSequence:
				RefreshTapSequence();
			break;
			case PuzzleDoorType.GemCollection:
				RefreshGemCollection();
			break;
		}
	}

	/// <summary>
	/// Tap mode hides all arms, including arm3B, and lays out the platforms.
	/// </summary>
	void RefreshTapSequence()
	{
		arm1.gameObject.SetActive(false);
		arm2.gameObject.SetActive(false);
		arm3.gameObject.SetActive(false);
		arm4.gameObject.SetActive(false);
		arm5.gameObject.SetActive(false);
		arm3B.gameObject.SetActive(false);

		RefreshTapPlatforms();
	}

	/// <summary>
	/// Gem mode hides every platform, then shows the arms for _numGems.
	/// </summary>
	void RefreshGemCollection()
	{
		for(int i = 0, count = tapPlatforms.Count; i < count; ++i)
		{
			tapPlatforms[i].gameObject.SetActive(false);
		}

		RefreshGems();
	}

	/// <summary>
	/// Arm sets per count: 1 shows arm3, 2 shows arm2 and arm4, 3 shows arm2 to arm4, and 4 shows
	/// all but arm3. arm3B always follows arm3. Any count outside 1–4 falls through to all five.
	/// </summary>
	void RefreshGems()
	{
		switch(_numGems)
		{
			case 1:
				arm1.gameObject.SetActive(false);
				arm2.gameObject.SetActive(false);
				arm4.gameObject.SetActive(false);
				arm5.gameObject.SetActive(false);
				
				arm3.gameObject.SetActive(true);
				arm3B.gameObject.SetActive(true);
				break;
			case 2:
				arm1.gameObject.SetActive(false);
				arm3.gameObject.SetActive(false);
				arm3B.gameObject.SetActive(false);
				arm5.gameObject.SetActive(false);
				
				arm2.gameObject.SetActive(true);
				arm4.gameObject.SetActive(true);
				break;
			case 3:
				arm1.gameObject.SetActive(false);
				arm5.gameObject.SetActive(false);
				
				arm2.gameObject.SetActive(true);
				arm3.gameObject.SetActive(true);
				arm3B.gameObject.SetActive(true);
				arm4.gameObject.SetActive(true);
				break;
			case 4:
				arm3.gameObject.SetActive(false);
				arm3B.gameObject.SetActive(false);
				
				arm1.gameObject.SetActive(true);
				arm2.gameObject.SetActive(true);
				arm4.gameObject.SetActive(true);
				arm5.gameObject.SetActive(true);
				break;
			default:
			case 5:
				arm1.gameObject.SetActive(true);
				arm2.gameObject.SetActive(true);
				arm3.gameObject.SetActive(true);
				arm3B.gameObject.SetActive(true);
				arm4.gameObject.SetActive(true);
				arm5.gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Centres the first _numTapPlatforms platforms in a row at y = -distance and hides the rest.
	/// With spacing 80 and 6 platforms, x starts at 80 × -0.5 × 5 = -200 and steps by 80 to 200.
	/// </summary>
	void RefreshTapPlatforms()
	{
		Vector3 p = new Vector3();
		p.x = _tapPlatformSpacing * -0.5f * (_numTapPlatforms-1);
		p.y = -_tapPlatformDistance;

		PuzzleDoorTapPlatform tapPlatform;

		for(int i = 0, count = tapPlatforms.Count; i < count; ++i)
		{
			tapPlatform = tapPlatforms[i];

			if(i < _numTapPlatforms)
			{
				tapPlatform.gameObject.SetActive(true);

				tapPlatform.transform.localPosition = p;

				p.x += _tapPlatformSpacing;
			}else{
				tapPlatform.gameObject.SetActive(false);
			}
		}

		if(sequenceKey != null)
		{
			sequenceKey.Refresh();
		}
	}

	public int numGems
	{
		get {
			return _numGems;
		}
		set {
			if(value == _numGems)
			{
				return;
			}
			
			_numGems = value;
			
			RefreshGems();
		}
	}

	public int numTapPlatforms
	{
		get {
			return _numTapPlatforms;
		}
		set {
			if(value == _numTapPlatforms)
			{
				return;
			}
			
			_numTapPlatforms = value;
			
			RefreshTapPlatforms();
		}
	}

	public float tapPlatformSpacing
	{
		get {
			return _tapPlatformSpacing;
		}
		set {
			if(value == _tapPlatformSpacing)
			{
				return;
			}
			
			_tapPlatformSpacing = value;
			
			RefreshTapPlatforms();
		}
	}

	public float tapPlatformDistance
	{
		get {
			return _tapPlatformDistance;
		}
		set {
			if(value == _tapPlatformDistance)
			{
				return;
			}
			
			_tapPlatformDistance = value;
			
			RefreshTapPlatforms();
		}
	}

	public PuzzleDoorType type
	{
		get {
			return _type;
		}
		set {
			if(value == _type)
			{
				return;
			}
			
			_type = value;
			
			Refresh();
		}
	}
}
