/*
 * Shows a Conversation through a pooled DialogueTree. Prepare fetches the tree and anchors it at
 * the lower-centre GUI anchor, Enter activates it and waits for the conversation to end, and
 * Finish returns it to the pool.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ConversationEvent : RoomEvent
{
	public Conversation conversation;

	private DialogueTree _dialogueTree;

	public override void Prepare()
	{
		base.Prepare();
		_dialogueTree = ObjectPool.instance.GetObjectForType("DialogueTree", false, default(Vector3), false).GetComponent<DialogueTree>();
		_dialogueTree.transform.parent = GUICamera.instance.anchorLowerCenter;
		_dialogueTree.transform.localPosition = Vector3.zero;
	}

	public override IEnumerator Enter()
	{
		if (conversation == null)
		{
			Debug.LogError("No conversation asset is present.");
		}
		else
		{
			_dialogueTree.gameObject.SetActive(true);
			yield return StartCoroutine(_dialogueTree.PlayConversation(conversation));
		}
	}

	public override void Finish()
	{
		base.Finish();
		if (_dialogueTree != null)
		{
			ObjectPool.PoolObject2(_dialogueTree.gameObject, false);
		}
	}

	private void OnDestroy()
	{
		// If Init never set the room, it is found among the parents so the event can remove itself
		// from the on-enter list.
		if (_room == null)
		{
			_room = GetComponentInParent<Room>();
		}
		if (_room != null && _room.onEnterRoomEvents.Contains(this))
		{
			_room.onEnterRoomEvents.Remove(this);
		}
	}
}
