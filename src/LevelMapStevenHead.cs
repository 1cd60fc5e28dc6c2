/*
 * Marks the active level on the level map. Like ExclamationMark, it picks its sprite's sorting
 * layer from its object layer: "UI" for layer 0 and "Default" otherwise.
 */
using UnityEngine;

public class LevelMapStevenHead : MonoBehaviour {

	public tk2dSprite 							sprite;
	
	string							_sortingLayer="Default";
	
	void OnEnable()
	{
		if(sprite.renderer!=null)
		{
			sprite.renderer.sortingLayerName=_sortingLayer;
		}
	}
	
	public void SetLayer(int layer)
	{
		gameObject.SetLayerRecursively(layer);
		_sortingLayer=(layer==0) ? "UI" : "Default";
		
		if(gameObject.activeSelf)
			OnEnable();
	}
}
