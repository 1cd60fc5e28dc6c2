/*
 * Runs a spinning-arrow wheel whose stopping sector sets a turn count. Spin speeds the arrow up to
 * maxSpeed and waits for a mouse press at that speed. It may then play a one-revolution ease-out.
 * Next it reads the arrow angle against the pie sectors of the current upgrade level, which sets
 * numTurns and picks a flash. upgradeLevel chooses the active pie graphic through Refresh. After
 * flashing, Spin calls Hide, which only plays the Outro state.
 */
using UnityEngine;
using System.Collections;

public class PearlMesmerizeGUI : MonoBehaviour
{
	public Animator animator;
	public float startSpeed = 1.0f;
	public float maxSpeed = 300f;
	public float acceleration = 1.1f;
	public float deceleration = 0.98f;
	public Transform arrow;
	public float startAngle;
	public SpinDirection spinDirection;
	public Transform pieUpgrade0;
	public Transform pieUpgrade1;
	
	public Transform flash1;
	public Transform flash2Upgrade0;
	public Transform flash2Upgrade1;
	public Transform flash3Upgrade0;
	public Transform flash3Upgrade1;
	public float stopTime = 0.25f;
	public bool instantStop;
	public float pie2StartAngle0;
	public float pie2EndAngle0;
	public float pie2StartAngle1;
	public float pie2EndAngle1;
	public float pie3StartAngle0;
	public float pie3EndAngle0;
	public float pie3StartAngle1;
	public float pie3EndAngle1;
	public int flashCount = 4;
	public float flashInterval = 0.05f;
	
	public AudioClip startSound;
	public AudioClip stopSound;
	
	private int _upgradeLevel;
	/// <summary>
	/// Stays 1 unless the last Spin stopped inside a 2- or 3-turn sector.
	/// </summary>
	private int _numTurns = 1;

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
		
		Refresh();
	}
	
	void OnEnable()
	{
		arrow.transform.localRotation = Quaternion.Euler(0f, 0f, startAngle);
	}
	
	void OnDisable()
	{
		arrow.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Shows exactly one of the two pie graphics: upgrade-1 for any level of 1 or more, otherwise
	/// upgrade-0.
	/// </summary>
	private void Refresh()
	{
		if(upgradeLevel >= 1)
		{
			pieUpgrade0.gameObject.SetActive(false);
			pieUpgrade1.gameObject.SetActive(true);
		}
		else
		{
			pieUpgrade0.gameObject.SetActive(true);
			pieUpgrade1.gameObject.SetActive(false);
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		animator.Play("Outro");
	}
	
	public IEnumerator Spin()
	{
		float speed = startSpeed;
		GFAudioManager.instance.PlayClip(startSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		
		while(true)
		{
			Vector3 newEuler = arrow.transform.localRotation.eulerAngles;
			float currentAngle = newEuler.z;
			float currentDistance = speed * Time.deltaTime;
			float dir = spinDirection == SpinDirection.Clockwise ? -1f : 1f;
			newEuler.z = currentAngle + currentDistance * dir;
			
			arrow.transform.localRotation = Quaternion.Euler(newEuler);
			
			
			
			// Speed grows geometrically and is clamped to maxSpeed, and a press only counts once
			// speed equals maxSpeed. With startSpeed 1 and acceleration 1.1 that takes about 60
			// frames.
			if(speed < maxSpeed)
			{
				speed = Mathf.Min(speed * acceleration, maxSpeed);
			}
			else if(speed > maxSpeed)
			{
				speed = maxSpeed;
			}
			else
			{
				if(Input.GetMouseButton(0))
				{
					break;
				}
			}
			
			yield return null;
		}
		
		GFAudioManager.instance.PlayClip(stopSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		// The ease-out adds a sine-shaped full turn over stopTime, then snaps back to startAngles,
		// so the final angle is where the press stopped the arrow.
		if(!instantStop)
		{
			Vector3 startAngles = arrow.transform.eulerAngles;
			float time = 0f;
			while(time < stopTime)
			{
				float value = 360f * Mathf.Sin((time / stopTime) * (Mathf.PI/2f));
				arrow.transform.localRotation = Quaternion.Euler(startAngles + new Vector3(0f, 0f, (spinDirection == SpinDirection.Clockwise ? -value : value)));
				time += Time.deltaTime;
				yield return null;
			}
			
			arrow.transform.localRotation = Quaternion.Euler(startAngles);
		}
		
		// Defaults to one turn and flash1 when the arrow lies in neither sector.
		_numTurns = 1;
		Transform flash = flash1;
		if(_upgradeLevel >= 1)
		{
			if(IsWithinAngles(arrow.transform.localEulerAngles.z, pie2StartAngle1, pie2EndAngle1))
			{
				_numTurns = 2;
				flash = flash2Upgrade1;
			}
			else if(IsWithinAngles(arrow.transform.localEulerAngles.z, pie3StartAngle1, pie3EndAngle1))
			{
				_numTurns = 3;
				flash = flash3Upgrade1;
			}
		}
		else
		{
			if(IsWithinAngles(arrow.transform.localEulerAngles.z, pie2StartAngle0, pie2EndAngle0))
			{
				_numTurns = 2;
				flash = flash2Upgrade0;
			}
			else if(IsWithinAngles(arrow.transform.localEulerAngles.z, pie3StartAngle0, pie3EndAngle0))
			{
				_numTurns = 3;
				flash = flash3Upgrade0;
			}
		}
		
		
		// Each flash cycle lasts two flashIntervals, so the defaults give 4 × 0.1 = 0.4 seconds of
		// flashing.
		int count = flashCount;
		while(count > 0)
		{
			flash.gameObject.SetActive(true);
			yield return new WaitForSeconds(flashInterval);
			flash.gameObject.SetActive(false);
			yield return new WaitForSeconds(flashInterval);
			count--;
		}
		
		yield return new WaitForSeconds(0.5f);
		Hide();
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Normalizes both bounds to [0, 360) and tests the rounded angle with end as the lower bound
	/// and start as the upper. For example, start 90 and end 30 match 45, while start 30 and end 90
	/// match nothing.
	/// </summary>
	private bool IsWithinAngles(float angle, float start, float end)
	{
		float startInRange = Quaternion.Euler(0f, 0f, start).eulerAngles.z;
		float endInRange = Quaternion.Euler(0f, 0f, end).eulerAngles.z;
		
		int inAngle = Mathf.RoundToInt(angle);
		return (inAngle >= endInRange && inAngle <= startInRange);
	}
	
	
	public int upgradeLevel
	{
		set
		{
			if(value == _upgradeLevel) {return;}
			
			_upgradeLevel = value;
			Refresh();
		}
		
		get {return _upgradeLevel;}
	}
	
	public int numTurns {get {return _numTurns;}}
}
