/*
 * Keeps a collider centred on one named sprite of an AEAnimationControllerTk2dNew. On enable and
 * start it finds the controller and picks the first active sprite whose name equals linkTo, and
 * while the controller is compact it repeats that lookup on every animation change. Each
 * LateUpdate it maps that sprite's world position into the controller's local space, adds offset,
 * and writes the result into the BoxCollider centre or into the assigned 2D collider.
 */
using UnityEngine;

public class AEAnimationControllerTk2dNewCollider : MonoBehaviour
{
	
	public AEAnimationControllerTk2dNew controller;
	public BoxCollider boxCollider;
	public Collider2D collider2D;
	public string linkTo;
	public Vector3 offset;
	/// <summary>
	/// Stays null until a matching sprite is found, and LateUpdate does nothing until then; a later
	/// lookup with no match keeps the previous link.
	/// </summary>
	Transform _linkToTransform;
	// Use this for initialization
	void Start () {
		if(controller == null)
		{
			controller = GetComponent<AEAnimationControllerTk2dNew>();
		}
		
		if(boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
		}
		
		if(controller != null)
		{
			HandleOnAnimationChange(controller);
		}
	}
	void OnEnable()
	{
		// OnEnable runs before Start, so the controller is looked up here too.
		if(controller == null)
		{
			controller = GetComponent<AEAnimationControllerTk2dNew>();
		}
		// Only compact controllers get the change subscription; otherwise the link is chosen once
		// here and again in Start.
		if(controller.isCompact)
			controller.OnAnimationChange += HandleOnAnimationChange;
		if(controller.sprites != null)
		{
			HandleOnAnimationChange(controller);
		}
	}
	void OnDisable()
	{
		controller.OnAnimationChange -= HandleOnAnimationChange;
	}
	void LateUpdate () {
		if(_linkToTransform == null)
		{
			return;
		}
		RefreshPosition();
	}
	
	public void RefreshPosition()
	{
		Vector3 center = controller.transform.InverseTransformPoint(_linkToTransform.position) + offset;
		
		if(boxCollider != null)
		{
			// Depth comes from the controller's world z times its zIndexFactor, e.g. z 2 with
			// factor 1 gives a centre z of -2.
			center.z = -controller.transform.position.z  *controller.zIndexFactor;
			
			boxCollider.center = center;
		}
		else if(collider2D != null)
		{
			
			if(collider2D is CircleCollider2D)
			{
				(collider2D as CircleCollider2D).center = new Vector2(center.x, center.y);
			}
			else if(collider2D is BoxCollider2D)
			{
				(collider2D as BoxCollider2D).center = new Vector2(center.x, center.y);
			}
			else if(collider2D is PolygonCollider2D)
			{
				(collider2D as PolygonCollider2D).transform.localPosition = center;
			}
		}
	}
	void HandleOnAnimationChange (AEAnimationController obj)
	{
		int len = controller.sprites.Count;
		for(int i=0;i<len;i++)
		{
			// Only the first active match counts; inactive sprites with the same name are skipped.
			if(controller.sprites[i].name.Equals(linkTo) && controller.sprites[i].gameObject.activeSelf)
			{
				_linkToTransform = controller.sprites[i].transform;
				break;
			}
		}
	}
}
