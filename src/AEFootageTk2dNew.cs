/*
 * Footage used by the flattened AEAnimationTk2dNew. Scale is applied without the alternating z
 * offset. GoToFrame also skips position and pivot when they have not changed, and only
 * GoToFrameForced refreshes z. A tint material goes onto the plane's renderer when canTint is set.
 */
using UnityEngine;

public class AEFootageTk2dNew : AEFootageTk2d {
	
	public bool canTint = true;
	public override void SetTintMaterial (Material material)
	{
		if(canTint)
		{
			// An inactive plane is activated just long enough to receive the material and then
			// deactivated, so its active state ends unchanged.
			if(!plane.gameObject.activeSelf)
			{
				plane.gameObject.SetActive(true);
				plane.renderer.material = material;
				plane.gameObject.SetActive(false);
			}
			else
				plane.renderer.material = material;
		}
	}
	
	
	public override void GoToFrameForced (int index)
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
			sprite.scale = ft.scale;
		}
		cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,-ft.rotation));
		
		SetOpacity(parentOpacity * ft.opacity * 0.01f * _anim.opacity);
		
		plane.gameObject.SetActive(ft.visible);
	}
	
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
		
		
		
		// The change flags come from the frames compared and compressed in
		// AEAnimationTk2dNew.InitSprites.
		if(ft.IsPositionChanged) cachedTransform.localPosition = ft.positionUnity;
		if(ft.IsPivotChanged) plane.localPosition = new Vector3(-ft.pivot.x, ft.pivot.y, plane.localPosition.z);
		
		if(_childAnchor != null)
		{
			childAnchor.transform.localPosition = new Vector3(plane.localPosition.x, plane.localPosition.y,0);
		}
		// z is not refreshed here, so zIndexFactor changes reach the planes through
		// GoToFrameForced or RefreshZIndices.
		if(hasSprite)
		{
			if(ft.IsScaleChanged) sprite.scale = ft.scale;
		}
		if(ft.IsRotationChanged) cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,-ft.rotation));
		
		if(ft.IsOpacityChanged) SetOpacity(parentOpacity * ft.opacity * 0.01f * _anim.opacity);
		plane.gameObject.SetActive(ft.visible);
	}
}
