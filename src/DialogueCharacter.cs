using UnityEngine;

/// <summary>
/// The animations of a speaker coming on and leaving its side of the screen.
/// </summary>
public enum DialogueCharacterAnim
{
	DialogueTree_CharacterLeft_Intro,
	DialogueTree_CharacterLeft_Outro,
	DialogueTree_CharacterRight_Intro,
	DialogueTree_CharacterRight_Outro
}

/// <summary>
/// A speaker on one side of the dialogue tree: body, face and arm sprites, and the animation that
/// brings it in and out. It remembers who it shows, so that a new speaker on the same side swaps in.
/// </summary>
public class DialogueCharacter : MonoBehaviour
{

#region Fields

	public tk2dSprite body;
	public tk2dSprite face;
	public tk2dSprite arm;

	/// <summary>
	/// Plays the DialogueCharacterAnim clips.
	/// </summary>
	public Animation animator;

	private string _character = string.Empty;

#endregion

#region Properties

	/// <summary>
	/// The speaker shown on this side.
	/// </summary>
	public string character
	{
		get { return _character; }
		set { _character = value; }
	}

#endregion

}
