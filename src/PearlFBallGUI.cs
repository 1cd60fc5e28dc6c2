/*
 * Drives a rotatable on-screen dial. Show plays the intro, switches to idle and only then hooks
 * the press and release events. Hide unhooks them, forces a release, plays the outro and then
 * deactivates the object. Between a press and a release, Update turns the dial by how far the
 * pointer has swept around it, clamped to angleRange centred on zero. OnDisable resets rotation
 * and flip, so each showing starts level.
 */
using UnityEngine;
using System.Collections;

public class PearlFBallGUI : MonoBehaviour
{
	public AEAnimationControllerTk2dNew animator;
	public tk2dUIItem uiItem;
	public float angleRange = 60f;
	
	/// <summary>
	/// Rotation z when the press began; each drag frame is applied relative to it.
	/// </summary>
	private float baseAngle;
	private Vector3 downPosition;
	private float downAngle;
	
	private bool _isDown;
	private bool _flipped;
	
	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponentInChildren<AEAnimationControllerTk2dNew>();
		}
		
		if(uiItem == null)
		{
			uiItem = GetComponentInChildren<tk2dUIItem>();
		}
	}
	
	void OnDisable()
	{
		this.transform.localRotation = Quaternion.identity;
		flipped = false;
	}
	
	void Update()
	{
		if(_isDown)
		{
			downPosition = GameCamera.instance.camera.ScreenToWorldPoint(Input.mousePosition);
			float currentAngle = Mathf.Atan2(downPosition.y - this.transform.position.y, downPosition.x - this.transform.position.x);
			// The pointer's sweep around the pivot since the press is converted from radians to
			// degrees and added to baseAngle.
			this.transform.localRotation = Quaternion.Euler(0f, 0f, baseAngle + (currentAngle - downAngle) * Mathf.Rad2Deg);
			
			Vector3 euler = this.transform.localRotation.eulerAngles;
			float halfAngleRange = angleRange * 0.5f;
			// eulerAngles.z lies in [0, 360), so the allowed band is [0, half] plus [360 - half,
			// 360), and anything between snaps to the nearer edge. With angleRange 60, 100 snaps
			// to 30 and 200 snaps to 330.
			if(euler.z > halfAngleRange && euler.z < (360f - halfAngleRange))
			{
				if(Mathf.Abs(euler.z - halfAngleRange) < Mathf.Abs(euler.z - (360f - halfAngleRange)))
				{
					euler.z = halfAngleRange;
				}
				else
				{
					euler.z = 360f - halfAngleRange;
				}
				
				this.transform.localRotation = Quaternion.Euler(euler);
			}
		}
	}
	
	public IEnumerator Show()
	{
		gameObject.SetActive(true);
		animator.Play("intro", true, true, false);
		AEAnimationTk2d anim = animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
		
		animator.Play("idle", false, true, false);
		uiItem.OnDown += HandleOnDown;
		uiItem.OnRelease += HandleOnRelease;
	}
	
	public IEnumerator Hide()
	{
		uiItem.OnDown -= HandleOnDown;
		uiItem.OnRelease -= HandleOnRelease;
		// Ends any drag still in progress so Update stops turning the dial during the outro.
		HandleOnRelease();
		animator.Play("outro", false, true, false);
		AEAnimationTk2d anim = animator.currentAnim;
		while(anim.isPlaying)
		{
			yield return null;
		}
		
		gameObject.SetActive(false);
	}
	
	void HandleOnDown()
	{
		baseAngle = this.transform.localRotation.eulerAngles.z;
		downPosition = GameCamera.instance.camera.ScreenToWorldPoint(Input.mousePosition);
		downPosition.z = 0f;
		downAngle = Mathf.Atan2(downPosition.y - this.transform.position.y, downPosition.x - this.transform.position.x);
		_isDown = true;
	}
	
	void HandleOnRelease()
	{
		_isDown = false;
	}
	
	public bool isDown
	{
		get {return _isDown;}
	}
	
	public bool flipped
	{
		get {return _flipped;}
		set
		{
			if(value == _flipped) {return;}
			
			_flipped = value;
			animator.flipH = _flipped;
		}
	}
}
