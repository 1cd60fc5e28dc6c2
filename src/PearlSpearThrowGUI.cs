/*
 * Aiming control for a spear throw. Show plays the intro and measures the diamond's distance from
 * the pivot. If the player pressed during the intro, a drag starts at once; otherwise a pooled
 * helping-hand hint appears. While dragging, Update rotates the control within angleRange, records
 * angleDiff and stretches mainGUI as the pointer is pulled past the diamond. Releasing disables
 * input and clears isAiming, after which angleDiff holds the final aim.
 */
using UnityEngine;
using System.Collections;

public class PearlSpearThrowGUI : MonoBehaviour
{
	public Animation mainAnimation;
	public AEAnimationControllerTk2dNew arrowAnimator;
	public AEAnimationTk2dNew diamondAnimation;
	public Transform mainGUI;
	public Transform arrowsGUI;
	public Transform diamondGUI;
	public tk2dUIItem uiItem;
	public float animationSpeed = 1f;
	public float angleRange = 60f;
	public float maxPullDistance = 40f;
	public float minSquashScale = 0.65f;
	
	private float _baseAngle;
	private Vector3 _downPosition;
	private Vector3 _downOffset;
	private float _downAngle;
	/// <summary>
	/// Pivot-to-diamond distance measured after the intro; pull stretching is scaled against it.
	/// </summary>
	private float _diamondDist;
	private float _angleDiff;
	
	private bool _isDown;
	
	private Camera gameCamera;
	
	private Transform helpingHand;
	private bool introCanceled = false;
	
	private Transform _cachedTransform;
	
	private bool _flipped;
	private bool _isAiming = true;
	
	void OnEnable()
	{
		uiItem.OnDown += HandleOnDown;
		uiItem.OnRelease += HandleOnRelease;
	}
	
	void OnDisable()
	{
		uiItem.OnDown -= HandleOnDown;
		uiItem.OnRelease -= HandleOnRelease;
	}
	
	void Start()
	{
		foreach(AnimationState state in mainAnimation)
		{
			state.speed = animationSpeed;
		}
		
		gameCamera = GameCamera.instance == null ? Camera.main : GameCamera.instance.camera;
	}
	
	void Update()
	{
		if(_isDown)
		{
			_downPosition = gameCamera.ScreenToWorldPoint(Input.mousePosition);
			_downPosition.z = 0f;
			float currentAngle = Mathf.Atan2(_downPosition.y - cachedTransform.position.y, _downPosition.x - cachedTransform.position.x);
			cachedTransform.localRotation = Quaternion.Euler(0f, 0f, _baseAngle + (currentAngle - _downAngle) * Mathf.Rad2Deg);
			
			Vector3 euler = cachedTransform.localRotation.eulerAngles;
			float halfAngleRange = angleRange * 0.5f;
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
				
				cachedTransform.localRotation = Quaternion.Euler(euler);
			}
			
			// Positive when the control turned clockwise from its press angle. The sign is
			// inverted when flipped, so mirrored aiming reads the same way.
			_angleDiff = (_baseAngle - euler.z) * (_flipped ? -1f : 1f);
			
			float dist = Vector2.Distance(new Vector2(_downPosition.x, _downPosition.y), new Vector2(mainGUI.position.x, mainGUI.position.y));
			
			Vector3 scale = Vector3.one;
			// Width grows with the pull beyond the diamond, capped at maxPullDistance, while
			// height squashes linearly toward minSquashScale. With _diamondDist 80 and
			// maxPullDistance 40, a distance of 100 gives x 1.25 and y 0.825; 140 or more gives x
			// 1.5 and y 0.65.
			if(dist > _diamondDist)
			{
				float t = Mathf.Min((dist - _diamondDist) / maxPullDistance, 1f);
				
				scale.x = Mathf.Min(dist / _diamondDist, (_diamondDist + maxPullDistance) / _diamondDist);
				scale.y = 1f - ((1f - minSquashScale) * t);
			}
			
			mainGUI.localScale = scale;
		}
	}
	
	public IEnumerator Show(float initialAngle = 22.5f)
	{
		// A second call while already shown does nothing, so the intro and hint are not restarted.
		if(gameObject.activeSelf)
		{
			yield break;
		}
		
		introCanceled = false;
		gameObject.SetActive(true);
		uiItem.enabled = true;
		cachedTransform.localRotation = Quaternion.Euler(0f, 0f, flipped ? -initialAngle : initialAngle);
		Vector3 newPosition = arrowAnimator.transform.position;
		newPosition.z = 200f;
		arrowAnimator.transform.position = newPosition;
		mainAnimation.Play();
		
		while(mainAnimation.isPlaying)
		{
			yield return null;
		}
		
		
		_diamondDist = Vector2.Distance(new Vector2(diamondGUI.position.x, diamondGUI.position.y), new Vector2(cachedTransform.position.x, cachedTransform.position.y));
		_angleDiff = 0f;
		_isAiming = true;
		
		// A press during the intro only skipped the animation, so the drag begins here instead.
		if(introCanceled)
		{
			HandleOnDown();
		}
		else
		{
			helpingHand = ObjectPool.instance.GetObjectForType("PearlSpearThrowGUIHand", false, default(Vector3), true).transform;
			helpingHand.transform.rotation = mainGUI.rotation;
			helpingHand.transform.parent = mainGUI;
			// The hint is parented to mainGUI so it follows its rotation and flipping.
			helpingHand.transform.localPosition = new Vector3(-50f, -5f, 0f);
			helpingHand.transform.GetChild(0).animation.Play("HelpingHand_PearlSpearThrow");
		}
	}
	
	void HandleOnDown()
	{
		if(mainAnimation.isPlaying)
		{
			// Jumps the intro clip to its end, which lets Show's wait finish and start the drag.
			mainAnimation["PearlSpearThrowGUI_enable"].normalizedTime = 1f;
			introCanceled = true;
			return;
		}
		else if(helpingHand != null)
		{
			helpingHand.transform.rotation = Quaternion.identity;
			// Rotation is reset before pooling because Show copies mainGUI's rotation onto the
			// hint.
			ObjectPool.PoolObject2(helpingHand.gameObject, false);
			helpingHand = null;
		}
		
		_baseAngle = cachedTransform.localRotation.eulerAngles.z;
		_downPosition = gameCamera.ScreenToWorldPoint(Input.mousePosition);
		_downPosition.z = 0f;
		_downAngle = Mathf.Atan2(_downPosition.y - cachedTransform.position.y, _downPosition.x - cachedTransform.position.x);
		// Press point in diamond-local space, mirrored on x when flipped.
		_downOffset = diamondGUI.InverseTransformPoint(_downPosition);
		_downOffset.z = 0f;
		if(_flipped)
		{
			_downOffset.x = -_downOffset.x;
		}
		_isDown = true;
	}
	
	void HandleOnRelease()
	{
		if(_isDown)
		{
			// Only a release that ends a real drag finishes aiming; input stays off until the next
			// Show re-enables it.
			uiItem.enabled = false;
			_isDown = false;
			_isAiming = false;
		}
	}
	
	public Transform cachedTransform
	{
		get
		{
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			
			return _cachedTransform;
		}
	}
	
	public bool flipped
	{
		get {return _flipped;}
		set
		{
			if(value == _flipped) {return;}
			
			_flipped = value;
			
			Vector3 euler = mainGUI.localRotation.eulerAngles;
			// Mirrors mainGUI with a 180-degree y rotation and negates both animations'
			// zIndexFactor to match.
			euler.y = _flipped ? 180f : 0f;
			mainGUI.localRotation = Quaternion.Euler(euler);
			
			float factor = _flipped ? -1 : 1;
			arrowAnimator.zIndexFactor = factor;
			diamondAnimation.zIndexFactor = factor;
		}
	}
	
	public float angleDiff {get {return _angleDiff;}}
	public bool isAiming {get {return _isAiming;}}
}
