/// <summary>
/// The moods a character's face can show.
/// </summary>
public enum CharacterEmotion
{
	Default,
	Happy,
	Sad,
	Crying,
	Crazy
}
