/*
 * Moves and zooms the shared GameCamera for an ActionEffect on the same GameObject. In waits
 * cameraInDelay, saves the camera's position and zoom, then tweens both with HOTween toward
 * zoomFactor and the point GetPosition picks; Out tweens back to the saved values. In must run
 * before Out, since Out and the Default position use the values In saves.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ActionEffectCamera : MonoBehaviour
{
	public ActionEffectCameraPosition position;
	
	public Vector2 positionOffset = Vector2.zero;
	public float zoomFactor = 1.1f;
	
	public float cameraInDelay;
	public float cameraInTime = 0.4f;
	public EaseType cameraInEase = EaseType.EaseInOutSine;
	
	public float cameraOutDelay;
	public float cameraOutTime = 0.4f;
	public EaseType cameraOutEase = EaseType.EaseInOutSine;
	
	private ActionEffect _actionEffect;
	
	private Vector3 _cameraOrigin;
	private float _zoomOrigin;
	
	private void Awake()
	{
		_actionEffect = GetComponent<ActionEffect>();
	}
	
	public IEnumerator In()
	{
		yield return new WaitForSeconds(cameraInDelay);
		
		_cameraOrigin = GameCamera.instance.position;
		_zoomOrigin = GameCamera.instance.zoom;
		
		// Both tweens run in parallel; the coroutine waits cameraInTime rather than on the tweens
		// themselves.
		HOTween.To(GameCamera.instance, cameraInTime, new TweenParms().Prop("zoom", zoomFactor).Ease(cameraInEase));
		HOTween.To(GameCamera.instance, cameraInTime, new TweenParms().Prop("position", GetPosition()).Ease(cameraInEase));
		
		yield return new WaitForSeconds(cameraInTime);
	}
		
	public IEnumerator Out()
	{
		yield return new WaitForSeconds(cameraOutDelay);
		
		HOTween.To(GameCamera.instance, cameraOutTime, new TweenParms().Prop("zoom", _zoomOrigin).Ease(cameraOutEase));
		HOTween.To(GameCamera.instance, cameraOutTime, new TweenParms().Prop("position", _cameraOrigin).Ease(cameraOutEase));
		
		yield return new WaitForSeconds(cameraOutTime);
	}
	
	/// <summary>
	/// Picks the focus point from position; the Target cases sum the targets' positions and divide
	/// x and y by the count to get their centre.
	/// </summary>
	private Vector3 GetPosition()
	{
		Vector3 pos = Vector3.zero;
		
		switch(position)
		{
			case ActionEffectCameraPosition.Default:
				pos = _cameraOrigin;
				break;
			case ActionEffectCameraPosition.Caster:
				pos = _actionEffect.caster.transform.position;
				break;
			case ActionEffectCameraPosition.Target:
				int targetCount = _actionEffect.targets.Count;
				for(int i=0; i<targetCount; i++)
				{
					pos += _actionEffect.targets[i].transform.position;
				}
				pos.x /= targetCount;
				pos.y /= targetCount;
				break;
			case ActionEffectCameraPosition.CasterFront:
				pos = _actionEffect.caster.frontPosition;
				break;
			case ActionEffectCameraPosition.TargetFront:
				targetCount = _actionEffect.targets.Count;
				for(int i=0; i<targetCount; i++)
				{
					pos += _actionEffect.targets[i].frontPosition;
				}
				pos.x /= targetCount;
				pos.y /= targetCount;
				break;
		}
		
		// The x offset follows the direction of travel from the saved origin: origin x 0, focus x
		// 5 and offset 2 give 7, while focus x -5 gives -7.
		pos.x += _cameraOrigin.x <= pos.x ? positionOffset.x : -positionOffset.x;
		pos.y += positionOffset.y;
		
		return pos;
	}
}
