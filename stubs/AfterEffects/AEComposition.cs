// Stand-in for the After Effects importer's nested composition layer.
using UnityEngine;

/// <summary>
/// A layer that holds other layers: it shows no art of its own, builds its nested layers under its child anchor,
/// and passes its opacity down to them.
/// </summary>
public class AEComposition : AESprite
{
	protected override void Awake()
	{
		base.Awake();
		if (_childAnchor == null) CreateChildAnchor();
	}

	/// <summary>Builds the nested layers, which then play with the animation's frames.</summary>
	public override void init(AELayerTemplate layer, AfterEffectAnimation animation)
	{
		base.init(layer, animation);
		foreach (AELayerTemplate t in layer.layers)
		{
			AESprite sprite = t.type == AELayerType.FOOTAGE ? (AESprite)CreateFootage() : CreateComposition();
			AddChild(sprite);
			sprite.init(t, animation);
			animation.sprites.Add(sprite);
		}
	}

	public override void SetOpacity(float op)
	{
		base.SetOpacity(op);
		foreach (Transform t in _childAnchor.transform)
		{
			AESprite child = t.GetComponent<AESprite>();
			if (child != null) child.parentOpacity = op;
		}
	}

	protected virtual AEFootage CreateFootage() { return Create<AEFootage>("AEFootage"); }
	protected virtual AEComposition CreateComposition() { return Create<AEComposition>("AEComposition"); }
}
