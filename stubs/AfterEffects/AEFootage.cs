// Stand-in for the After Effects importer's footage layer.
/// <summary>A layer that shows one piece of footage (an image) on its plane.</summary>
public class AEFootage : AESprite
{
}
