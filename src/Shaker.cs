using UnityEngine;

/// <summary>
/// Shakes its object: for a time (Shake) or until stopped (StartShaking). Every frame the intensity is
/// multiplied by intensityDecay, and the shake ends by itself once it has died out.
/// </summary>
public class Shaker : MonoBehaviour
{

#region Fields

	/// <summary>
	/// How long Shake() and Shake(duration) last when not given.
	/// </summary>
	public float duration = 0.5f;

	/// <summary>
	/// The largest offset on each axis.
	/// </summary>
	public Vector3 positionIntensity = new Vector3(2f, 2f, 0f);

	/// <summary>
	/// Multiplies the intensity every frame; 1 keeps it steady.
	/// </summary>
	public float intensityDecay = 1f;

	private const float STOP_INTENSITY = 0.05f;

	private bool _isShaking;
	private bool _endless;
	private bool _ignoreTimeScale = true;
	private float _timeLeft;
	private Vector3 _offset;

#endregion

#region Properties

	/// <summary>
	/// True while shaking.
	/// </summary>
	public bool isShaking { get { return _isShaking; } }

	/// <summary>
	/// The offset the shake adds to the object's place this frame.
	/// </summary>
	public Vector3 offset { get { return _offset; } }

#endregion

#region Custom Methods

	/// <summary>
	/// Shakes for duration with the current intensity and decay.
	/// </summary>
	public void Shake()
	{
		Begin(duration, false, _ignoreTimeScale);
	}

	/// <summary>
	/// Shakes for a time with the current intensity and decay.
	/// </summary>
	public void Shake(float time)
	{
		Begin(time, false, _ignoreTimeScale);
	}

	/// <summary>
	/// Shakes for a time with this intensity, steady. ignoreTimeScale keeps it going while the game is paused.
	/// </summary>
	public void Shake(float time, Vector3 intensity, bool ignoreTimeScale = true)
	{
		Shake(time, intensity, ignoreTimeScale, 1f);
	}

	/// <summary>
	/// Shakes for a time with this intensity and decay.
	/// </summary>
	public void Shake(float time, Vector3 intensity, bool ignoreTimeScale, float decay)
	{
		positionIntensity = intensity;
		intensityDecay = decay;
		Begin(time, false, ignoreTimeScale);
	}

	/// <summary>
	/// Shakes with this intensity until StopShake, or until a decay below 1 has worn it out.
	/// </summary>
	public void StartShaking(Vector3 intensity, bool ignoreTimeScale = true)
	{
		positionIntensity = intensity;
		intensityDecay = 1f;
		Begin(0f, true, ignoreTimeScale);
	}

	/// <summary>
	/// Shakes with the set intensity until StopShake.
	/// </summary>
	public void StartShaking(bool ignoreTimeScale)
	{
		StartShaking(positionIntensity, ignoreTimeScale);
	}

	/// <summary>
	/// Stops at once and puts the object back in place.
	/// </summary>
	public void StopShake()
	{
		_isShaking = false;
		SetOffset(Vector3.zero);
	}

	private void Begin(float time, bool endless, bool ignoreTimeScale)
	{
		_timeLeft = time;
		_endless = endless;
		_ignoreTimeScale = ignoreTimeScale;
		_isShaking = true;
	}

	private void LateUpdate()
	{
		if (!_isShaking)
		{
			return;
		}

		float dt = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (dt <= 0f)
		{
			return;
		}

		_timeLeft -= dt;
		positionIntensity *= Mathf.Pow(intensityDecay, dt * 30f);

		if ((!_endless && _timeLeft <= 0f) || positionIntensity.magnitude < STOP_INTENSITY)
		{
			StopShake();
			return;
		}

		SetOffset(new Vector3(Random.Range(-1f, 1f) * positionIntensity.x,
		                      Random.Range(-1f, 1f) * positionIntensity.y,
		                      Random.Range(-1f, 1f) * positionIntensity.z));
	}

	private void OnDisable()
	{
		StopShake();
	}

	private void SetOffset(Vector3 newOffset)
	{
		transform.localPosition += newOffset - _offset;
		_offset = newOffset;
	}

#endregion

}
