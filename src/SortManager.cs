using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives the sortables in sortList their sorting orders each frame by height on screen: the lower an
/// object stands, the nearer it is and the later it draws.
/// </summary>
public class SortManager : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The sortables kept in depth order.
	/// </summary>
	public List<Sortable> sortList = new List<Sortable>();

	/// <summary>
	/// The order given to the farthest sortable.
	/// </summary>
	public int baseOrder = 0;

	/// <summary>
	/// The gap in order between neighbours, leaving room for linked sortables.
	/// </summary>
	public int orderStep = 10;

#endregion

#region Custom Methods

	private void LateUpdate()
	{
		ForceReSort();
	}

	/// <summary>
	/// Sorts the list now and passes the new orders on.
	/// </summary>
	public void ForceReSort()
	{
		sortList.RemoveAll(s => s == null);
		// Stable: equal heights keep their list order.
		List<Sortable> sorted = new List<Sortable>(sortList);
		List<float> heights = sorted.ConvertAll(s => Height(s));
		int[] index = new int[sorted.Count];
		for (int i = 0; i < index.Length; ++i)
		{
			index[i] = i;
		}
		System.Array.Sort(index, (a, b) =>
		{
			int c = heights[b].CompareTo(heights[a]);
			return c != 0 ? c : a.CompareTo(b);
		});
		for (int i = 0; i < index.Length; ++i)
		{
			sorted[index[i]].SetSortingOrder(baseOrder + i * orderStep);
		}
	}

	private static float Height(Sortable sortable)
	{
		Transform target = sortable.sortTarget != null ? sortable.sortTarget : sortable.transform;
		return target.position.y;
	}

#endregion

}
