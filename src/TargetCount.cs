/// <summary>
/// How many characters an action picks: one, or every one of the target side.
/// </summary>
public enum TargetCount
{
	One,
	All
}
