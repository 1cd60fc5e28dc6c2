using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A conversation asset played by the DialogueTree: its items in playing order. Dialogue items
/// follow one another down the list; a choice list jumps to the item its picked choice names.
/// </summary>
[System.Serializable]
public class Conversation : ScriptableObject
{

#region Fields

	/// <summary>
	/// The lines and choice lists, in playing order. Every item's id must be unique.
	/// </summary>
	public List<ConversationItem> items = new List<ConversationItem>();

	/// <summary>
	/// Darkens the screen behind the conversation while it plays.
	/// </summary>
	public bool tintScreen;

#endregion

}
