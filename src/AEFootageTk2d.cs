/*
 * Draws one footage layer with a tk2dSprite on its plane child. init divides each frame's pivot
 * and position by pixelsPerMeter times spriteScale and multiplies the pivot by frame scale.
 * SetMaterial picks the sprite by source name from the animation's collection. The frame methods
 * set position, pivot offset, z, scale, rotation and opacity. hasSprite guards the tk2d calls that
 * depend on a sprite being assigned.
 */
using UnityEngine;

public class AEFootageTk2d : AEFootage
{

	protected tk2dSprite _sprite;
	
	[SerializeField] protected bool hasSprite;
	
	/// <summary>
	/// The z of scaleOffset alternates between 1 and 0.5, because offsetAmount flips sign each time
	/// a scale is applied.
	/// </summary>
	protected Vector3 scaleOffset = new Vector3(0,0,1);
	protected float offsetAmount = -0.5f;
	
	protected override void Awake ()
	{
		base.Awake ();
		// Records whether the tk2d sprite already has a definition assigned.
		hasSprite = !(sprite.GetCurrentSpriteDef() == null);
	}
	
	AEAnimationTk2d animTk2d
	{
		get {return _anim as AEAnimationTk2d;}
	}
	
	public override void init (AELayerTemplate layer, AfterEffectAnimation animation)
	{
		base.init (layer, animation);
		
		int len = layer.totalFrames;
		AEFrameTemplate frame;
		for(int i=0;i<len;i++)
		{
			frame = layer.GetFrame(i);
			
			// For example, with a divisor of 4 a pivot of (40,20) becomes (10,5), and a frame
			// scale of (2,1) then makes it (20,5).
			frame.pivot /= (animTk2d.pixelsPerMeter * (int)animTk2d.spriteScale);
			frame.SetPosition(frame.position / (animTk2d.pixelsPerMeter * (int)animTk2d.spriteScale));
			
			frame.pivot.x *= frame.scale.x;
			frame.pivot.y *= frame.scale.y;
		}
		
		transform.localScale = Vector3.one;
		
	}
	
	public override void SetMaterial ()
	{
		
		// hasSprite follows whether the source name was found in the collection; sorting is
		// applied only on success.
		hasSprite = sprite.SetSprite(animTk2d.spriteCollection, _layer.sourceNoExt);
		
		if(hasSprite)
		{
			sprite.renderer.sortingLayerName = animTk2d.sortingLayerName;
			sprite.SortingOrder = animTk2d.sortingOrder;
		}
			
	}
	
	public override void SetColor (Color c)
	{
		if(hasSprite)
		{
			sprite.color = c;
		}
			
	}
	
	public void SetSortingOrder(int order)
	{
		if(order == sprite.SortingOrder || !hasSprite)
			return;
		sprite.SortingOrder = order;
	}
	
	public void SetSortingLayer (string layer)
	{
		if(hasSprite)
			sprite.renderer.sortingLayerName = layer;
	}
	
	public virtual void SetTintMaterial(Material material)
	{
		if(hasSprite)
			sprite.renderer.material = material;
	}
	
	public override void GoToFrameForced (int index)
	{
		// The visible range is inFrame inclusive to outFrame exclusive, e.g. 10 and 20 show frames
		// 10 to 19. The transform is still updated outside that range.
		if(index < _layer.inFrame || index >= _layer.outFrame)
		{
			disableRenderer();
		}
		else
		{
			enableRenderer();
		}
		
		AEFrameTemplate ft = _layer.GetFrame(index);
		if(ft == null)
			return;
		
		
		
		cachedTransform.localPosition = ft.positionUnity;
		// The plane is offset by the pivot with x negated. The old z is kept here and then
		// replaced by RefreshZIndex.
		plane.localPosition = new Vector3(-ft.pivot.x, ft.pivot.y, plane.localPosition.z);
		
		if(_childAnchor != null)
		{
			childAnchor.transform.localPosition = new Vector3(plane.localPosition.x, plane.localPosition.y,0);
		}
		if(hasSprite)
		{
			RefreshZIndex();
			sprite.scale = ft.scale + scaleOffset;
			scaleOffset.z += offsetAmount;
			
			offsetAmount = -offsetAmount;
		}
		cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,-ft.rotation));
		
		plane.gameObject.SetActive(ft.visible);
		// Frame opacity is a percentage, e.g. parent 1, frame 50 and animation 1 give 0.5.
		SetOpacity(parentOpacity * ft.opacity * 0.01f * _anim.opacity);
	}
	
	/// <summary>
	/// Like GoToFrameForced, but scale, rotation and opacity are written only when the frame's
	/// flags mark them changed from the previous frame. Position and pivot are always set.
	/// </summary>
	public override void GoToFrame (int index)
	{
		if(index < _layer.inFrame || index >= _layer.outFrame)
		{
			disableRenderer();
		}
		else
		{
			enableRenderer();
		}
		
		AEFrameTemplate ft = _layer.GetFrame(index);
		if(ft == null)
			return;
		
		
		
		cachedTransform.localPosition = ft.positionUnity;
		plane.localPosition = new Vector3(-ft.pivot.x, ft.pivot.y, plane.localPosition.z);
		
		if(_childAnchor != null)
		{
			childAnchor.transform.localPosition = new Vector3(plane.localPosition.x, plane.localPosition.y,0);
		}
		if(hasSprite)
		{
			RefreshZIndex();
			
			if(ft.IsScaleChanged)
			{
				sprite.scale = ft.scale + scaleOffset;
				scaleOffset.z += offsetAmount;
				offsetAmount = -offsetAmount;
			}
		}
		if(ft.IsRotationChanged) cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,-ft.rotation));
		if(ft.IsOpacityChanged) SetOpacity(parentOpacity * ft.opacity * 0.01f * _anim.opacity);
		plane.gameObject.SetActive(ft.visible);
	}
	
	public void RefreshZIndex()
	{
		Vector3 newPosition = plane.localPosition;
		// For example, layer index 3 with offset 0, modifier 0 and factor 1 gives z 3, and a
		// flipped factor of -1 gives -3.
		newPosition.z = (_layer.index + animTk2d.zIndexOffset + indexModifier) * animTk2d.zIndexFactor  ;
		plane.localPosition = newPosition;
	}
	
	public override void SetOpacity (float op)
	{
		// Only alpha is written, so the sprite's RGB colour is kept.
		if(op == opacity)
			return;
		opacity = op;
		
		Color c = sprite.color;
		c.a = opacity;
		sprite.color = c;
	}
	
	public override Color color
	{
		get {return sprite.color;}
		set 
		{
			if(value == sprite.color)
				return;
			sprite.color = value;
		
		}
	}
	
	// WRAPPER
	
	public tk2dSprite sprite
	{
		get 
		{
			if(_sprite == null)
			{
				// Cached on first access from the plane.
				_sprite = plane.GetComponent<tk2dSprite>();
			}
			return _sprite;
		}
	}
}
