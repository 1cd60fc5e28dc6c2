/*
 * Applies the sorting order to every clip of an AE animation controller, which is fetched from
 * this object if not assigned.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SortableAEAnimationController: Sortable
{
	public AEAnimationController controller;
	private void Start()
	{
		if(controller == null)
		{
			controller = GetComponent<AEAnimationController>();
		}
	}

	protected override void UpdateSortingOrder()
	{
		int count = controller.clips.Count;
		for(int i = 0; i < count; i++)
		{
			AEClipTemplate clip = controller.clips[i];
			(clip.anim as AEAnimationTk2d).UpdateSortingOrder(_sortingOrder);
		}
	}
}
