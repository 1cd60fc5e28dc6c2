/*
 * Builds the same sprite hierarchy as AEAnimationTk2d and then flattens it. For each sprite and
 * frame it plays the animation to that frame. It briefly moves the sprite under SpritesHolder to
 * read its combined position and rotation, and stores these as new frames. All frames are swapped
 * in only after every sprite has been sampled. Each sprite then stays under the holder with
 * compressed frames, no child anchor and unit scale.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AEAnimationTk2dNew : AEAnimationTk2d
{
	
	
	protected override void InitSprites ()
	{
		_animationData.composition.width /= (pixelsPerMeter * (int)spriteScale);
		_animationData.composition.height /= (pixelsPerMeter * (int)spriteScale);
		
		sprites.Clear();
		// spriteLayers is filled alongside sprites, so both lists keep the same order.
		spriteLayers.Clear();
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
				continue;
			}
			
			sprite.gameObject.layer = gameObject.layer;
			sprite.plane.gameObject.layer = gameObject.layer;
			sprite.childAnchor.gameObject.layer = gameObject.layer;
			sprites.Add(sprite);

			spriteLayers.Add(t);
			
			sprite.transform.parent = spritesHolder.transform;
			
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
		
		foreach(Transform t in spritesHolder.transform)
		{
			ApplyParentScale(t.GetComponent<AESprite>());
		}
		DestroyImmediate(zIndexHolder);
		
		// Frames are collected here and applied only after sampling ends, because replacing a
		// parent's frames early would change the positions sampled for its children.
		Dictionary<AESprite, List<AEFrameTemplate>> newFrames = new Dictionary<AESprite, List<AEFrameTemplate>>();
		foreach(AESprite sprite in sprites)
		{
			Transform parent = sprite.transform.parent;
			newFrames.Add(sprite, new List<AEFrameTemplate>());
			
			AEFrameTemplate newFrame;
			AEFrameTemplate prevFrame = null;
			int frameCount = sprite.layer.frames.Count;
			for (int i = 0; i < frameCount; i++)
			{
				AEFrameTemplate t = sprite.layer.GetFrame(i);
				GoToAndStop(i);
				// Assigning parent keeps the world position, so localPosition now reads the
				// sprite's place relative to the holder, with all parent transforms included.
				sprite.transform.parent = spritesHolder.transform;
				
				newFrame = new AEFrameTemplate();
				newFrame.positionUnity = sprite.transform.localPosition;
				// Rotation is negated because GoToFrame applies -rotation.
				newFrame.rotation = -sprite.transform.localRotation.eulerAngles.z;
				newFrame.opacity = t.opacity;
				// Pivot and scale are copied as they are; ApplyParentScale has already folded
				// parent scale into them.
				newFrame.pivot = t.pivot;
				newFrame.scale = t.scale;
				newFrame.visible = t.visible;
				newFrame.CompareToFrame(prevFrame);
				prevFrame = newFrame;
				
				
				newFrames[sprite].Add(newFrame);
				
				// The original parent is restored so the sprites sampled next still see the full
				// hierarchy.
				sprite.transform.parent = parent;
			}
		}
		
		foreach(AESprite sprite in sprites)
		{
			if(sprite.transform.parent != spritesHolder.transform)
			{
				sprite.transform.parent = spritesHolder.transform;
			}
			
			sprite.layer.SetFrames(newFrames[sprite]);
			sprite.layer.CompressFrames();
		}
		foreach(AESprite sprite in sprites)
		{
			// Anchors are removed because every sprite is now parented directly to the holder.
			DestroyImmediate(sprite.childAnchor);
			sprite.transform.localScale = Vector3.one;
		}
		// Sampling leaves the animation on its last frame, so playback is reset to frame 0.
		currentFrame = 0;
		
		OnEditorFrameChange();
	}
	
	protected override AEFootage CreateFootage ()
	{
		return AEResourceManagerTk2d.CreateFootageNew();
	}
}
