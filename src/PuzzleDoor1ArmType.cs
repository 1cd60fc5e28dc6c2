/// <summary>
/// The gem colour an arm of a puzzle door takes.
/// </summary>
public enum PuzzleDoor1ArmType
{
	Red,
	Orange,
	Green,
	Blue,
	Indigo
}
