/// <summary>
/// The gesture a tutorial hand shows.
/// </summary>
public enum TutorialHandType
{
	Tap,
	Point,
	Drag,
	Slice
}
