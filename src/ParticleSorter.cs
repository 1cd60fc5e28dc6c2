using UnityEngine;

/// <summary>
/// Sets the sorting layer and order of a particle system's renderer, so particles draw among the sprites.
/// </summary>
public class ParticleSorter : MonoBehaviour
{

#region Fields

	public string sortingLayerName = "Default";

	[SerializeField]
	private int _sortingOrder;

#endregion

#region Properties

	/// <summary>
	/// The order the particles draw at.
	/// </summary>
	public int sortingOrder
	{
		get { return _sortingOrder; }
		set
		{
			_sortingOrder = value;
			Apply();
		}
	}

#endregion

#region Custom Methods

	private void Awake()
	{
		Apply();
	}

	private void Apply()
	{
		if (renderer != null)
		{
			renderer.sortingLayerName = sortingLayerName;
			renderer.sortingOrder = _sortingOrder;
		}
	}

#endregion

}
