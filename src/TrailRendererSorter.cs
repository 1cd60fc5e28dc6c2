using UnityEngine;

/// <summary>
/// Sets the sorting layer and order of a trail renderer, so the trail draws among the sprites.
/// </summary>
public class TrailRendererSorter : MonoBehaviour
{

#region Fields

	public TrailRenderer trailRenderer;

	[SerializeField]
	private string _sortingLayerName = "Default";

	public int sortingOrder;

#endregion

#region Properties

	/// <summary>
	/// The layer the trail draws on.
	/// </summary>
	public string sortingLayerName
	{
		get { return _sortingLayerName; }
		set
		{
			_sortingLayerName = value;
			Apply();
		}
	}

#endregion

#region Custom Methods

	private void Awake()
	{
		if (trailRenderer == null)
		{
			trailRenderer = GetComponent<TrailRenderer>();
		}
		Apply();
	}

	private void Apply()
	{
		if (trailRenderer != null)
		{
			trailRenderer.sortingLayerName = _sortingLayerName;
			trailRenderer.sortingOrder = sortingOrder;
		}
	}

#endregion

}
