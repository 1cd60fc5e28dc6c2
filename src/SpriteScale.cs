/// <summary>
/// The pixel density that an animation's art was exported at.
/// </summary>
public enum SpriteScale
{
	x1 = 1,
	x2 = 2,
	x4 = 4
}
