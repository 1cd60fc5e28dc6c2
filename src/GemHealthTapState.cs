/// <summary>
/// Where a GemHealthTap's panel is in its slide in, hold and slide out.
/// </summary>
public enum GemHealthTapState
{
	None,
	Intro,
	Idle,
	Outro
}
