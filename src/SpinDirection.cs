/// <summary>
/// Which way a spinning gauge turns. Clockwise lowers the z angle each frame; CounterClockwise raises it.
/// </summary>
public enum SpinDirection
{
	Clockwise,
	CounterClockwise
}
