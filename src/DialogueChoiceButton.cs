using UnityEngine;

/// <summary>
/// The animations of a choice star.
/// </summary>
public enum DialogueChoiceButtonAnim
{
	DialogueTree_StarSelection_Intro,
	DialogueTree_StarSelection_Idle,
	DialogueTree_StarSelection_ButtonDownState,
	DialogueTree_StarSelection_Correct,
	DialogueTree_StarSelection_Wrong,
	DialogueTree_StarSelection_Outro,
	DialogueTree_StarSelection_Wrong_Outro
}

/// <summary>
/// A star of a choice list: the choice it stands for, its text, and the button the player taps.
/// </summary>
public class DialogueChoiceButton : MonoBehaviour
{

#region Fields

	public tk2dUIItem button;
	public tk2dTextMesh textMesh;

	/// <summary>
	/// Plays the DialogueChoiceButtonAnim clips.
	/// </summary>
	public Animation animator;

	private Choice _choice;

	// The text's own scale and wrap width, restored for each choice, since a three-star layout
	// shrinks them.
	private bool _hasTextDefaults;
	private Vector3 _textScale;
	private int _textWrapWidth;

#endregion

#region Properties

	/// <summary>
	/// The choice shown on this star.
	/// </summary>
	public Choice choice { get { return _choice; } }

#endregion

#region Custom Methods

	/// <summary>
	/// Shows a choice on the star, with the text at its own size.
	/// </summary>
	public void SetChoice(Choice choice)
	{
		if (!_hasTextDefaults)
		{
			_hasTextDefaults = true;
			_textScale = textMesh.scale;
			_textWrapWidth = textMesh.wordWrapWidth;
		}
		_choice = choice;
		textMesh.scale = _textScale;
		textMesh.wordWrapWidth = _textWrapWidth;
		textMesh.text = choice.text;
	}

#endregion

}
