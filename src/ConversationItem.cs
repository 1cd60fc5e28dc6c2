using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a conversation item is: a line said by a character, or a set of choices for the player.
/// </summary>
public enum ConversationItemType
{
	Dialogue,
	ChoiceList
}

/// <summary>
/// The side of the screen where a speaker stands and its bubble appears.
/// </summary>
public enum DialoguePosition
{
	Left,
	Right
}

/// <summary>
/// One step of a conversation. A dialogue item shows its speaker (body, face and pose sprites) on
/// its side of the screen and the message in a bubble; a choice list shows its choices as stars.
/// </summary>
[System.Serializable]
public class ConversationItem
{

#region Fields

	/// <summary>
	/// The name that choices use to jump to this item. Unique within the conversation.
	/// </summary>
	public string id = string.Empty;

	public ConversationItemType type = ConversationItemType.Dialogue;

	/// <summary>
	/// The side the speaker stands on.
	/// </summary>
	public DialoguePosition position = DialoguePosition.Left;

	/// <summary>
	/// The speaker. Another speaker on the same side leaves and the new one comes in.
	/// </summary>
	public string character = string.Empty;

	public string bodySpriteName = string.Empty;

	/// <summary>
	/// The speaker's face; empty hides it.
	/// </summary>
	public string faceSpriteName = string.Empty;

	/// <summary>
	/// The speaker's arm pose; empty hides it.
	/// </summary>
	public string poseSpriteName = string.Empty;

	/// <summary>
	/// A new face for the character on the other side, who reacts to the line; empty keeps it.
	/// </summary>
	public string otherFaceSpriteName = string.Empty;

	/// <summary>
	/// The text of the line. An item without a message shows its speaker but no bubble.
	/// </summary>
	public string message = string.Empty;

	/// <summary>
	/// The Language key of the message in the "DIALOGUE TEXT" sheet; empty uses message as it is.
	/// </summary>
	public string key = string.Empty;

	/// <summary>
	/// Prism creatures are drawn at twice the size and get their own bubble.
	/// </summary>
	public bool isPrismCreature;

	/// <summary>
	/// The line is written in the alien script.
	/// </summary>
	public bool useAlienLanguage;

	/// <summary>
	/// A voice or sound played with the line, or when the choices appear.
	/// </summary>
	public AudioClip clip;

	/// <summary>
	/// The conversation ends after this item.
	/// </summary>
	public bool isEnd;

	/// <summary>
	/// The choices of a choice list. A choice without text gets no star; one to three stars.
	/// </summary>
	public List<Choice> choices = new List<Choice>();

#endregion

}
