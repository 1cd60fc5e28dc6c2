/// <summary>
/// Which targets an action reaches by their position: those on the surface, those underground,
/// those flying, or any.
/// </summary>
public enum TargetPositionNew
{
	Surface,
	Underground,
	Flying,
	Any
}
