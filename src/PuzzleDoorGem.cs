/*
 * Places a collectible gem in a room and runs the pickup once per save, keyed by guid through
 * PlayerGameState's environment-glint record. A press disables input and listens for click and
 * release. A click that passes the checks plays the collect sequence, and a release without a
 * collect re-arms the press. The static canCollect flag is shared by every gem, so only one pickup
 * can run at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleDoorGem : MonoBehaviour
{	
	/// <summary>
	/// Sprite names and item names are looked up by _type; a type missing from either table would
	/// throw in Refresh or PlayCollectSequence.
	/// </summary>
	static Dictionary<PuzzleDoor1ArmType, string> gemSpriteNames = new Dictionary<PuzzleDoor1ArmType, string>()
	{
		{ PuzzleDoor1ArmType.Blue, "item_puzzlegem_blue" },
		{ PuzzleDoor1ArmType.Green, "item_puzzlegem_green" },
		{ PuzzleDoor1ArmType.Indigo, "item_puzzlegem_purple" },
		{ PuzzleDoor1ArmType.Orange, "item_puzzlegem_orange" },
		{ PuzzleDoor1ArmType.Red, "item_puzzlegem_red" }
	};

	static Dictionary<PuzzleDoor1ArmType, string> itemNames = new Dictionary<PuzzleDoor1ArmType, string>()
	{
		{ PuzzleDoor1ArmType.Blue, "Blue Gem" },
		{ PuzzleDoor1ArmType.Green, "Green Gem" },
		{ PuzzleDoor1ArmType.Indigo, "Indigo Gem" },
		{ PuzzleDoor1ArmType.Orange, "Orange Gem" },
		{ PuzzleDoor1ArmType.Red, "Red Gem" }
	};

	static bool canCollect = true;
	
	public tk2dSprite holeSprite;
	public tk2dSprite gemSprite;
	public tk2dSpriteAnimator glintAnimator;
	public CircleCollider2D circleCollider2D;
	public tk2dUIItem uiItem;
	public InteractiveRoomObject interactiveRoomObject;
	public Conversation postConversation;
	public AudioClip collectSound;
	public AudioClip putAwaySound;

	[HideInInspector]
	public string guid = string.Empty;

	[HideInInspector]
	[SerializeField]
	float _scale = 1;

	[SerializeField]
	[HideInInspector]
	float _height;

	[SerializeField]
	[HideInInspector]
	PuzzleDoor1ArmType _type;

	bool _prevEnabled;
	bool _isCollected;

	void Start()
	{
		// Gems already collected are hidden and never subscribe to presses, so they cannot be
		// picked up again.
		if(PlayerGameState.instance.IsEnvironmentGlintComplete(guid))
		{
			_isCollected = true;

			gemSprite.gameObject.SetActive(false);
			glintAnimator.gameObject.SetActive(false);

			return;
		}

		uiItem.OnDown += HandleOnDown;
	}

	/// <summary>
	/// Runs once per press: it swaps itself out for the click and release handlers and holds input
	/// until release.
	/// </summary>
	void HandleOnDown()
	{
		uiItem.OnDown -= HandleOnDown;
		GameController.instance.DisableInput(this);
		uiItem.OnClick += HandleOnClick;
		uiItem.OnRelease += HandleOnRelease;
	}

	void HandleOnClick()
	{
		if(!InteractiveRoomObject.isInteracting && interactiveRoomObject.itemEnabled && canCollect)
		{
			InteractiveRoomObject.isInteracting = true;
			
			_isCollected = true;
			
			canCollect = false;

			StartCoroutine(PlayCollectSequence());
		}
	}

	/// <summary>
	/// When the gem was collected, input stays disabled here and is only re-enabled at the end of
	/// PlayCollectSequence.
	/// </summary>
	void HandleOnRelease()
	{
		uiItem.OnClick -= HandleOnClick;
		uiItem.OnRelease -= HandleOnRelease;

		if(!_isCollected)
		{
			uiItem.OnDown += HandleOnDown;	
			GameController.instance.EnableInput(this);
		}
	}

	public bool isCollected
	{
		get{ return _isCollected; }
	}

	public float height
	{
		get {
			return _height;
		}
		// The gem shares the hole's height one unit in front of it at z = -1, and the collider
		// centre moves with both.
		set {
			if(value == _height)
			{
				return;
			}
			
			_height = value;
			
			holeSprite.transform.localPosition = new Vector3(0, _height, 0);
			gemSprite.transform.localPosition = new Vector3(0, _height, -1);
			circleCollider2D.center = new Vector2(0, _height);
		}
	}

	public float scale
	{
		get {
			return _scale;
		}
		set {
			if(value == _scale)
			{
				return;
			}
			
			_scale = value;
			
			Vector3 s = new Vector3(_scale, _scale, 1);
			gemSprite.scale = holeSprite.scale = s;
		}
	}

	public PuzzleDoor1ArmType type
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
	
	void Refresh()
	{
		gemSprite.SetSprite(gemSpriteNames[_type]);
	}


	/// <summary>
	/// The leader's current movement and sequence are stopped, and they run to 10 units below the
	/// gem. The item appears 56 units above the player once the intro animation reaches frame 2, is
	/// held for 1.25 seconds and is put away with the outro. The item is added to the inventory and
	/// the gem saved as collected only after the outro and a 0.4 second pause. Input, sequences,
	/// canCollect and isInteracting are restored only after any post conversation ends.
	/// </summary>
	IEnumerator PlayCollectSequence()
	{
		glintAnimator.gameObject.SetActive(false);
		
		PlayerCharacter playerCharacter = GameController.instance.leader;
		playerCharacter.battleChar.movement.CancelRunTo();
		
		playerCharacter.battleChar.StopCurrentSequence(true);
		playerCharacter.battleChar.ignoreSequences = true;
		
		yield return StartCoroutine(playerCharacter.battleChar.movement.RunTo(transform.position+ new Vector3(0, -10, 0)));

		gemSprite.gameObject.SetActive(false);

		playerCharacter.animator.returnToDefault = false;
		playerCharacter.animator.Play("itemCollect_intro", false, true, false);
		AEAnimationTk2d anim = playerCharacter.animator.currentAnim;
		
		while(anim.currentFrame < 2)
		{
			yield return null;
		}
		
		Item item = GameController.instance.itemDatabase.GetItemByName(itemNames[_type]);
		
		TreasureChestItem displayItem = ObjectPool.instance.GetObjectByComponent<TreasureChestItem>("TreasureChest_Item", false);
		displayItem.transform.position = playerCharacter.transform.position + new Vector3(0, 56, 0);
		displayItem.SetItem(item, 1, true);
		displayItem.gameObject.SetActive(true);
		
		GFAudioManager.instance.PlayClip(collectSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		anim = playerCharacter.animator.currentAnim;
		
		while(anim.isPlaying)
		{
			yield return null;
		}
		
		playerCharacter.animator.Play("itemCollect_hold", false, true, false);
		
		yield return new WaitForSeconds(1.25f);
		
		displayItem.gameObject.SetActive(false);
		
		playerCharacter.animator.Play("itemCollect_outro", false, true, false);
		playerCharacter.animator.returnToDefault = true;
		
		GFAudioManager.instance.PlayClip(putAwaySound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		anim = playerCharacter.animator.currentAnim;
		
		while(anim.isPlaying)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.4f);

		PlayerGameState.instance.activeInventory.AddItem(item, false);

		PlayerGameState.instance.CompleteEnvironmentGlint(guid, true);

		ObjectPool.PoolObject2(displayItem.gameObject, false);

		if(postConversation != null)
		{
			DialogueTree dialogue = ObjectPool.instance.GetObjectForType("DialogueTree", false, default(Vector3), false).GetComponent<DialogueTree>();
			dialogue.transform.parent = GUICamera.instance.anchorLowerCenter;
			dialogue.transform.localPosition = Vector3.zero;
			dialogue.gameObject.SetActive(true);
			yield return StartCoroutine(dialogue.PlayConversation(postConversation));
		}
		
		GameController.instance.EnableInput(this);
		
		playerCharacter.battleChar.ignoreSequences = false;

		canCollect = true;

		InteractiveRoomObject.isInteracting = false;
	}
}
