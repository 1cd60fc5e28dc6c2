/*
 * Forwards the sorting order to a tk2d animation controller, fetched in Awake if not assigned.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SortableAEAnimationControllerTk2d: Sortable
{
	public AEAnimationControllerTk2d controller;

	protected override void Awake()
	{
		base.Awake();

		if(controller == null)
		{
			controller = GetComponent<AEAnimationControllerTk2d>();
		}
	}

	protected override void UpdateSortingOrder()
	{
		controller.sortingOrder = _sortingOrder;
	}
}
