/// <summary>
/// Where a tutorial hand points. Left is the hand's own pose; the others turn or mirror it.
/// </summary>
public enum TutorialHandDirection
{
	Left,
	Right,
	Up,
	Down
}
