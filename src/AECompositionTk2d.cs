/*
 * Composition layer that creates its nested footage and compositions through the tk2d resource
 * manager.
 */
using UnityEngine;

public class AECompositionTk2d : AEComposition {

	protected override AEFootage CreateFootage ()
	{
		return AEResourceManagerTk2d.CreateFootage();
	}
	
	protected override AEComposition CreateComposition()
	{
		return AEResourceManagerTk2d.CreateComposition();
	}
}
