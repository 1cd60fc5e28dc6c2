using UnityEngine;
using System.Collections;

/// <summary>
/// A door of light that locks one exit of its room until the player taps it holding a key. The key is
/// used up and the unlock is saved under guid, so the door stays open in later visits.
/// </summary>
public class LightDoor : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The key the unlock is saved under.
	/// </summary>
	public string guid = string.Empty;

	/// <summary>
	/// The exit of the room this door locks.
	/// </summary>
	public Direction direction = Direction.North;

	/// <summary>
	/// The kind of key that opens it.
	/// </summary>
	public KeyType keyType = KeyType.Light;

	public tk2dUIItem uiItem;
	public Animation animator;
	public AudioClip unlockSound;

	/// <summary>
	/// The door's look, hidden once it is open.
	/// </summary>
	public GameObject doorObject;

	private Room _room;

#endregion

#region Properties

	/// <summary>
	/// True once the door has been opened in this level.
	/// </summary>
	public bool isUnlocked { get { return PlayerGameState.instance.IsLightDoorUnlocked(guid); } }

#endregion

#region Custom Methods

	private void Awake()
	{
		_room = GetComponentInParent<Room>();
		if (uiItem == null)
		{
			uiItem = GetComponent<tk2dUIItem>();
		}
		SetLocked(!isUnlocked);
	}

	private void OnEnable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick += HandleClick;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= HandleClick;
		}
	}

	private void HandleClick()
	{
		if (isUnlocked || InteractiveRoomObject.isInteracting)
		{
			return;
		}

		if (PlayerGameState.instance.activeInventory.GetNumKeys(keyType) > 0)
		{
			StartCoroutine(Unlock());
		}
		else if (GameController.instance != null)
		{
			StevenBC steven = GameController.instance.leader.battleChar as StevenBC;
			if (steven != null)
			{
				steven.PlayShrug();
			}
		}
	}

	private IEnumerator Unlock()
	{
		InteractiveRoomObject.isInteracting = true;
		GameController.instance.DisableInput(this);

		PlayerGameState.instance.activeInventory.RemoveKey(keyType, 1, true);
		PlayerGameState.instance.UnlockLightDoor(guid, true);

		if (unlockSound != null)
		{
			GFAudioManager.instance.PlayClip(unlockSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}

		if (animator != null && animator.Play("Open"))
		{
			while (animator.isPlaying)
			{
				yield return null;
			}
		}

		SetLocked(false);

		GameController.instance.EnableInput(this);
		InteractiveRoomObject.isInteracting = false;
	}

	private void SetLocked(bool locked)
	{
		if (_room != null)
		{
			switch (direction)
			{
			case Direction.North:
				_room.roomData.northLocked = locked;
				break;
			case Direction.East:
				_room.roomData.eastLocked = locked;
				break;
			case Direction.South:
				_room.roomData.southLocked = locked;
				break;
			case Direction.West:
				_room.roomData.westLocked = locked;
				break;
			}
		}

		if (doorObject != null)
		{
			doorObject.SetActive(locked);
		}
		if (uiItem != null)
		{
			uiItem.enabled = locked;
		}
	}

#endregion

}
