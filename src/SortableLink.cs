/// <summary>
/// A sortable drawn at a fixed offset from another sortable's order.
/// </summary>
[System.Serializable]
public class SortableLink
{

#region Fields

	public Sortable sortable;

	/// <summary>
	/// Added to the owner's order.
	/// </summary>
	public int offset;

#endregion

#region Custom Methods

	public SortableLink(Sortable sortable, int offset)
	{
		this.sortable = sortable;
		this.offset = offset;
	}

#endregion

}
