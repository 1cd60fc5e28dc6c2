/// <summary>
/// The symbol on a tap platform of a puzzle door; its lower-case name ends the icon's sprite name.
/// </summary>
public enum PuzzleDoorTapPlatformType
{
	Red,
	Orange,
	Yellow,
	Green,
	Blue,
	Indigo,
	Violet
}
