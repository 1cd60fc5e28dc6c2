/*
 * A pooled "new" marker whose mark and shadow sprites are drawn on a sorting layer chosen from the
 * object's layer.
 */
using UnityEngine;

public class ExclamationMark : MonoBehaviour {

	public Animator				animator;
	public tk2dSprite			markSprite;
	public tk2dSprite			shadowSprite;
	
	string			_sortingLayer="Default";
	
	void OnEnable()
	{
		if(markSprite.renderer!=null)
		{
			markSprite.renderer.sortingLayerName=_sortingLayer;
		}
		if(shadowSprite.renderer!=null)
		{
			shadowSprite.renderer.sortingLayerName=_sortingLayer;
		}
	}
	
	public void SetLayer(int layer)
	{
		gameObject.SetLayerRecursively(layer);
		// Layer 0 maps to the "UI" sorting layer, and every other layer maps to "Default".
		_sortingLayer=(layer==0) ? "UI" : "Default";
		
		// OnEnable runs only on activation, so a mark that is already active reapplies the sorting
		// layer directly.
		if(gameObject.activeSelf)
			OnEnable();
	}
}
