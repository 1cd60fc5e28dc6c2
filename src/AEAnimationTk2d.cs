/*
 * Builds an After Effects animation out of tk2d sprites and spreads display settings across all of
 * them. InitSprites removes every existing child and creates a SpritesHolder. It makes one footage
 * or composition per layer and initialises root layers at once. Child layers are parented and
 * initialised in a second pass, and each root's subtree then gets parent scale baked into its
 * frames. Composition sizes and frame positions are divided by pixelsPerMeter times spriteScale.
 * Sorting layer, sorting order, tint material and z-index changes are pushed to each entry of
 * sprites, and the setters return early when the value is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AEAnimationTk2d : AfterEffectAnimation 
{
	public string dataFileName;
	
	public tk2dSpriteCollectionData spriteCollection;
	public string sortingLayerName;
	public int sortingOrder;
	public bool doHideSpritesInHierarchy;
	public SpriteScale spriteScale = SpriteScale.x4;
	public int pixelsPerMeter = 1;
	/// <summary>
	/// Multiplies every footage plane's z in RefreshZIndex; flipH negates it.
	/// </summary>
	[SerializeField] float _zIndexFactor = 1f;
	public float zIndexOffset = 0.0f;
	
	// TINT
	Material originalMaterial;
	/// <summary>
	/// A copy of the first non-null shared material, created on the first SetTintColor call and
	/// shared by every tinted sprite.
	/// </summary>
	Material tintMaterial;
	
	Color _tintColor;
	Color _color = Color.white;
	bool _flipH;
	
	public virtual void UpdateSortingOrder(int order)
	{
		if(order == sortingOrder)
			return;
		SetSortingOrder(order);
	}
	
	void SetSortingOrder (int order)
	{
		sortingOrder = order;
		
		int len = sprites.Count;
		for(int i=0;i<len;i++)
		{
			(sprites[i] as AEFootageTk2d).SetSortingOrder(order);
		}
	}
		
	public void UpdateSortingLayer(string layer)
	{
		if(layer != sortingLayerName)
			SetSortingLayer(layer);
	}
	
	void SetSortingLayer (string layer)
	{
		sortingLayerName = layer;
		
		int len = sprites.Count;
		for(int i=0;i<len;i++)
		{
			(sprites[i] as AEFootageTk2d).SetSortingLayer(layer);
		}
	}
	
	/// <summary>
	/// On the first call it finds the original material, copies it and seeds _tintColor from that
	/// material, so a colour equal to the current tint returns early. If no sprite has a material
	/// yet, it returns without changing anything.
	/// </summary>
	public void SetTintColor(Color newColor)
	{
		int len = sprites.Count;
		if(tintMaterial == null)
		{
			// The loop condition stops at the first sprite whose shared material is not null.
			for(int i=0;originalMaterial == null && i<len;i++)
			{
				originalMaterial = sprites[i].plane.renderer.sharedMaterial;
			}
			
			if(originalMaterial == null)
				return;
			
			tintMaterial = Instantiate(originalMaterial) as Material;
			_tintColor = originalMaterial.GetColor("_TintColor");
		}
		if(newColor.Equals(_tintColor))
			return;
		
		
		// A fully transparent tint, e.g. (1,0,0,0), puts the original material back instead of
		// tinting.
		if(newColor.a <= 0)
		{
			_tintColor = newColor;
			for (int i=0;i<len;i++)
			{
				(sprites[i] as AEFootageTk2d).SetTintMaterial(originalMaterial);
			}
		}
		else
		{
			_tintColor = newColor;
			// Setting the colour once on the shared copy tints every sprite that uses it.
			tintMaterial.SetColor("_TintColor", _tintColor);
			
			for (int i=0;i<len;i++)
			{
				(sprites[i] as AEFootageTk2d).SetTintMaterial(tintMaterial);
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
	}
	
	public bool flipH
	{
		get {return _flipH;}
		set 
		{
			if(value == _flipH)
				return;
			
			_flipH = value;
			// A 180 degree turn about Y mirrors the animation but also reverses local z, so
			// zIndexFactor is negated to keep the same front-to-back order.
			Vector3 newRotation = transform.localEulerAngles;
			newRotation.y = _flipH ? 180 : 0;
			transform.localRotation = Quaternion.Euler(newRotation);
			zIndexFactor = -zIndexFactor;
		}
	}
	
	public int SortingOrder
	{
		get {return sortingOrder;}
		set {UpdateSortingOrder(value);}
	}
	
	public Color tintColor
	{
		get {return _tintColor;}
		set {
			if(value == _tintColor)
				return;
			SetTintColor(value);
		}
	}
	
	public Color color
	{
		get {return _color;}
		set {
			if(value.Equals(_color))
				return;
			_color = value;
			SetColor (value);
		}
	}
	
	public float zIndexFactor
	{
		get {return _zIndexFactor;}
		set {
			if(value == _zIndexFactor)
				return;
			
			_zIndexFactor = value;
			RefreshZIndices();
		}
	}
	
	protected override void InitSprites ()
	{
		// Converts composition size to world units, e.g. if pixelsPerMeter times spriteScale is 4,
		// a width of 1024 becomes 256.
		_animationData.composition.width /= (pixelsPerMeter * (int)spriteScale);
		_animationData.composition.height /= (pixelsPerMeter * (int)spriteScale);
		
		sprites.Clear();
		
		// Children are copied first because destroying them while enumerating the transform would
		// change the collection being walked.
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform) {
			children.Add(child);
		}
		
		foreach (Transform child in children) {
			DestroyImmediate(child.gameObject);
		}
		
		_spritesHolder = new GameObject("SpritesHolder");
		_spritesHolder.transform.parent = transform;
		_spritesHolder.transform.localScale = Vector3.one;
		_spritesHolder.transform.localPosition = Vector3.zero;
		_spritesHolder.transform.localRotation = Quaternion.identity;
		_spritesHolder.layer = gameObject.layer;
		
		foreach(AELayerTemplate t in _animationData.composition.layers)
		{
			AESprite sprite = null;
			
			switch(t.type)
			{
				case AELayerType.FOOTAGE:
					sprite = CreateFootage() as AESprite;
					
					break;
				case AELayerType.COMPOSITION:
					sprite = CreateComposition() as AESprite;
					break;
				default:
					Debug.LogError("Unsupported layer type: " + t.type.ToString());
					// An unsupported layer gets no sprite, so sprites holds fewer entries than the
					// composition has layers.
					continue;
			}
			
			sprite.gameObject.layer = gameObject.layer;
			sprite.plane.gameObject.layer = gameObject.layer;
			sprite.childAnchor.gameObject.layer = gameObject.layer;
			sprites.Add(sprite);
			
			sprite.transform.parent = spritesHolder.transform;
			
			// Child layers only record their id here; init waits until the second pass, when
			// GetSpriteByLayerId can find their parents.
			if(t.parent != 0)
			{
				sprite.layerId = t.index;
			}
			else
			{
				sprite.init(t,this);
			}
		}

		AESprite parentSprite, childSprite;
		foreach (AELayerTemplate t in _animationData.composition.layers)
		{
			if(t.parent != 0)
			{
				parentSprite = GetSpriteByLayerId(t.parent);
				childSprite = GetSpriteByLayerId(t.index);
				parentSprite.AddChild(childSprite);
				childSprite.init(t, this);
			}
		}
		
		// Walks the holder's direct children; ApplyParentScale then recurses through each child
		// anchor.
		foreach(Transform t in spritesHolder.transform)
		{
			ApplyParentScale(t.GetComponent<AESprite>());
		}
		DestroyImmediate(zIndexHolder);
		OnEditorFrameChange();
	}
	
	public void RefreshZIndices()
	{
		
		foreach(AEFootageTk2d f in sprites)
		{
			f.RefreshZIndex();
		}
	}
	
	/// <summary>
	/// Repoints each footage at the same sprite name inside the new collection.
	/// </summary>
	public void UpdateSprites(tk2dSpriteCollectionData data)
	{
		spriteCollection = data;
		int len = sprites.Count;
		AEFootageTk2d f;
		
		for (int i=0;i<len;i++)
		{
			f = sprites[i] as AEFootageTk2d;
			f.sprite.SetSprite(data, f.sprite.CurrentSprite.name);
		}
	}
	
	public override void GoToAndStop(float time)
	{
		base.GoToAndStop(time);
	}
	
	/// <summary>
	/// Multiplies each child's frame position, scale and pivot by the parent's scale at the same
	/// frame index, and mirrors rotation when either parent scale axis is negative. For example, a
	/// parent scale of (2,1) turns a child position of (3,4) into (6,4). It recurses after scaling,
	/// so grandchildren are multiplied by the already scaled child values.
	/// </summary>
	protected void ApplyParentScale(AESprite sprite)
	{
		if(sprite.childAnchor.transform.childCount == 0)
			return;
		
		AESprite child;
		AEFrameTemplate fTChild;
		foreach(Transform t in sprite.childAnchor.transform)
		{
			child = t.GetComponent<AESprite>();
			
			AEFrameTemplate previousFrame = null;
			
			for(int i=0,len = child.layer.totalFrames;i<len;i++) 
			{
				fTChild = child.layer.GetFrame(i);
				// Consecutive indices can return the same frame object, and skipping it stops that
				// frame from being multiplied twice.
				if(fTChild == previousFrame)
					continue;
				fTChild.positionUnity.x *= sprite.layer.GetFrame(i).scale.x;
				fTChild.positionUnity.y *= sprite.layer.GetFrame(i).scale.y;
				
				fTChild.scale.x *= sprite.layer.GetFrame(i).scale.x;
				fTChild.scale.y *= sprite.layer.GetFrame(i).scale.y;
				
				fTChild.pivot.x *= sprite.layer.GetFrame(i).scale.x;
				fTChild.pivot.y *= sprite.layer.GetFrame(i).scale.y;
				
				if(sprite.layer.GetFrame(i).scale.x < 0 || sprite.layer.GetFrame(i).scale.y < 0)
					fTChild.rotation = -fTChild.rotation;
				
				// Recomputes the frame's change flags against the previous frame, since its values
				// were just altered.
				fTChild.CompareToFrame(previousFrame);
				previousFrame = fTChild;
				
			}
			ApplyParentScale(child);
		}
		
	}
	
	protected override AEFootage CreateFootage ()
	{
		return AEResourceManagerTk2d.CreateFootage();
	}
	
	protected override AEComposition CreateComposition ()
	{
		return AEResourceManagerTk2d.CreateComposition();
	}
}
