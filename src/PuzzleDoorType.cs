/// <summary>
/// How a puzzle door opens: by filling its arms with collected gems, or by tapping its platforms in order.
/// </summary>
public enum PuzzleDoorType
{
	GemCollection,
	TapSequence
}
