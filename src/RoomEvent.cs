using UnityEngine;
using System.Collections;

/// <summary>
/// Base of everything that happens in a room: a battle, a conversation, a pickup. GameController.PlayRoomEvent
/// runs one through Init, Prepare, Enter and Finish; Finish marks it complete so it does not play again.
/// A completion saved under guid (by saveCompletion, or by the event itself) also holds in later visits.
/// </summary>
public class RoomEvent : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The key that this event's completion is saved under in the level's progress.
	/// </summary>
	public string guid = string.Empty;

	/// <summary>
	/// When set, Finish saves the completion under guid, so the event stays done when the level is played again.
	/// </summary>
	public bool saveCompletion;

	/// <summary>
	/// The controller that plays this event, set by Init.
	/// </summary>
	protected GameController _gameController;

	/// <summary>
	/// The room this event plays in, set by Init.
	/// </summary>
	protected Room _room;

	private bool _isComplete;

#endregion

#region Properties

	/// <summary>
	/// True once Finish has run, or when the completion is saved under guid.
	/// </summary>
	public bool isComplete
	{
		get
		{
			if (_isComplete)
			{
				return true;
			}
			return !string.IsNullOrEmpty(guid) && PlayerGameState.instance.IsRoomEventCompleted(guid);
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Gives the event its controller and room; called first, before Prepare.
	/// </summary>
	public virtual void Init(GameController gameController, Room room)
	{
		_gameController = gameController;
		_room = room;
	}

	/// <summary>
	/// Sets up what the event needs (spawned characters, GUI) before it plays.
	/// </summary>
	public virtual void Prepare()
	{
	}

	/// <summary>
	/// Plays the event; the room waits for this coroutine.
	/// </summary>
	public virtual IEnumerator Enter()
	{
		yield break;
	}

	/// <summary>
	/// Marks the event complete (and saves it under guid when saveCompletion is set).
	/// </summary>
	public virtual void Finish()
	{
		_isComplete = true;
		if (saveCompletion && !string.IsNullOrEmpty(guid))
		{
			PlayerGameState.instance.CompleteRoomEvent(guid, true);
		}
	}

#endregion

}
