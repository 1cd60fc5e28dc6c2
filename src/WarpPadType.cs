/// <summary>
/// What a warp pad is for: where the party arrives in a level, or the exit that ends it.
/// </summary>
public enum WarpPadType
{
	Enter,
	Exit
}
