// Stand-in for the After Effects importer's clip template: a named animation of a controller.
using System;

/// <summary>A controller's clip: a name and the animation that plays it.</summary>
[Serializable]
public class AEClipTemplate
{
	public string name;
	public AfterEffectAnimation anim;
}
