// Stand-in for the After Effects importer's frame template: one layer's pose at one frame.
using System;
using UnityEngine;

/// <summary>
/// A layer's pose at one frame: position, pivot, scale (1 is full size), rotation in degrees, opacity in percent and
/// visibility, with flags saying which of them differ from the frame before.
/// </summary>
[Serializable]
public class AEFrameTemplate
{
	/// <summary>Position in the composition's pixels, y down.</summary>
	public Vector3 position;
	/// <summary>Position in the engine's space, y up.</summary>
	public Vector3 positionUnity;
	public Vector3 pivot;
	public Vector3 scale = Vector3.one;
	public float rotation;
	public float opacity = 100f;
	public bool visible = true;

	public bool IsPositionChanged { get; private set; } = true;
	public bool IsPivotChanged { get; private set; } = true;
	public bool IsScaleChanged { get; private set; } = true;
	public bool IsRotationChanged { get; private set; } = true;
	public bool IsOpacityChanged { get; private set; } = true;

	/// <summary>Sets the position and the engine-space position (y flipped) from it.</summary>
	public void SetPosition(Vector3 p)
	{
		position = p;
		positionUnity = new Vector3(p.x, -p.y, positionUnity.z);
	}

	/// <summary>Sets the change flags against the previous frame; with none, everything counts as changed.</summary>
	public void CompareToFrame(AEFrameTemplate previous)
	{
		IsPositionChanged = previous == null || positionUnity != previous.positionUnity;
		IsPivotChanged = previous == null || pivot != previous.pivot;
		IsScaleChanged = previous == null || scale != previous.scale;
		IsRotationChanged = previous == null || rotation != previous.rotation;
		IsOpacityChanged = previous == null || opacity != previous.opacity;
	}

	internal bool SameAs(AEFrameTemplate f)
	{
		return positionUnity == f.positionUnity && pivot == f.pivot && scale == f.scale && rotation == f.rotation && opacity == f.opacity && visible == f.visible;
	}
}
