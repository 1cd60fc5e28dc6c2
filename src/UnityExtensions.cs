using UnityEngine;

/// <summary>
/// Extension methods on engine classes.
/// </summary>
public static class UnityExtensions
{
#region Custom Methods

	/// <summary>
	/// Puts the object and all of its children, active or not, on the given layer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		Transform t = gameObject.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			t.GetChild(i).gameObject.SetLayerRecursively(layer);
		}
	}

	/// <summary>
	/// True when the camera's culling mask draws the layer of that name.
	/// </summary>
	public static bool LayerCullingIncludes(this Camera camera, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		if (layer < 0)
		{
			return false;
		}
		return (camera.cullingMask & (1 << layer)) != 0;
	}

#endregion
}
