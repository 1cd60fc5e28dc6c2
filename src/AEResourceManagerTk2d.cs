/*
 * Creates tk2d layer objects: footage comes from prefabs in Resources, and compositions are built
 * in code with an empty plane child.
 */
using UnityEngine;

[System.Serializable]
public class AEResourceManagerTk2d  {
	public AEResourceManagerTk2d(){}
	
	public static AEFootage CreateFootage()
	{
		// The prefab needs an AEFootageTk2d component and a child named AESpriteTk2d, which
		// becomes the footage's plane.
		GameObject template = Object.Instantiate(Resources.Load("AEFootageTk2d")) as GameObject;
		AEFootage footage = template.GetComponent<AEFootageTk2d>();
		footage.plane = template.transform.FindChild("AESpriteTk2d").gameObject.transform;
		
		footage.CreateChildAnchor();
		
		return footage;
	}
	
	public static AEFootage CreateFootageNew()
	{
		GameObject template = Object.Instantiate(Resources.Load("AEFootageTk2dNew")) as GameObject;
		// GetComponent<AEFootageTk2d> also finds subclasses, so it returns the prefab's
		// AEFootageTk2dNew.
		AEFootage footage = template.GetComponent<AEFootageTk2d>();
		footage.plane = template.transform.FindChild("AESpriteTk2d").gameObject.transform;
		
		footage.CreateChildAnchor();
		
		return footage;
	}
	
	public static AEComposition CreateComposition()
	{
		AEComposition composition = new GameObject("AECompositionTk2d").AddComponent<AECompositionTk2d>();
		// The composition's plane is a bare child object with no renderer, positioned at the
		// origin with unit scale.
		GameObject plane = new GameObject("Composition");
		plane.transform.parent = composition.transform;
		plane.transform.localPosition = Vector3.zero;
		plane.transform.localScale = Vector3.one;
		composition.plane = plane.transform;
		
		return composition;
	}
}
