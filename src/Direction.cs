/// <summary>
/// A compass direction on the room grid, used for room exits, swipes and which way a character faces.
/// LEFT and RIGHT are other names for West and East.
/// </summary>
public enum Direction
{
	Null,
	North,
	East,
	South,
	West,
	LEFT = West,
	RIGHT = East
}
