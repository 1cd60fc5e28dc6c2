using UnityEngine;
using System.Collections;

/// <summary>
/// Moves a character about: runs to points (playing its run clips), runs forward, and jumps in an arc.
/// A new RunTo or CancelRunTo stops the run in progress.
/// </summary>
public class MovementControls : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The character's animation.
	/// </summary>
	public AEAnimationController animator;

	/// <summary>
	/// Which way the character faces.
	/// </summary>
	public CharacterDirection direction;

	/// <summary>
	/// Running speed in units a second.
	/// </summary>
	public float runSpeed = 150f;

	/// <summary>
	/// How long a jump takes at time scale 1.
	/// </summary>
	public float jumpTime = 0.4f;

	/// <summary>
	/// How high a jump rises.
	/// </summary>
	public float jumpHeight = 30f;

	public string runClip = "run_side";
	public string runNorthClip = "run_north";
	public string runSouthClip = "run_south";
	public string jumpClip = "jump";
	public string landClip = "land";

	private const float ARRIVE_DISTANCE = 0.5f;

	private bool _isRunning;
	private int _moveId;

#endregion

#region Properties

	/// <summary>
	/// True while a RunTo is under way.
	/// </summary>
	public bool isRunning { get { return _isRunning; } }

#endregion

#region Custom Methods

	private void Awake()
	{
		if (animator == null)
		{
			animator = GetComponentInChildren<AEAnimationController>();
		}
		if (direction == null)
		{
			direction = GetComponent<CharacterDirection>();
			if (direction == null)
			{
				direction = gameObject.AddComponent<CharacterDirection>();
			}
		}
	}

	/// <summary>
	/// The seconds a run to that point would take.
	/// </summary>
	public float GetRunTimeToPosition(Vector3 position)
	{
		position.z = transform.position.z;
		return runSpeed > 0f ? Vector3.Distance(transform.position, position) / runSpeed : 0f;
	}

	/// <summary>
	/// Runs to a point, facing it, then idles; faces faceOnArrival at the end when given.
	/// </summary>
	public IEnumerator RunTo(Vector3 position, Direction faceOnArrival = Direction.Null)
	{
		int id = ++_moveId;
		position.z = transform.position.z;
		_isRunning = true;

		if (Vector3.Distance(transform.position, position) > ARRIVE_DISTANCE)
		{
			direction.FacePosition(position);
			PlayRunClip();
		}

		while (Vector3.Distance(transform.position, position) > ARRIVE_DISTANCE)
		{
			yield return null;
			if (id != _moveId || this == null)
			{
				yield break;
			}
			transform.position = Vector3.MoveTowards(transform.position, position, runSpeed * Time.deltaTime);
		}

		transform.position = position;
		_isRunning = false;

		if (faceOnArrival != Direction.Null)
		{
			direction.direction = faceOnArrival;
		}
		PlayDefault();
	}

	/// <summary>
	/// Runs that far the way the character faces.
	/// </summary>
	public IEnumerator RunForward(float distance)
	{
		Direction facing = direction.direction;
		return RunTo(transform.position + direction.directionVector * distance, facing);
	}

	/// <summary>
	/// Stops a run in progress where it is and idles.
	/// </summary>
	public void CancelRunTo()
	{
		if (_isRunning)
		{
			_moveId++;
			_isRunning = false;
			PlayDefault();
		}
	}

	/// <summary>
	/// Jumps that far the way given, without turning.
	/// </summary>
	public IEnumerator JumpToTimed(Direction jumpDirection, float distance, bool land)
	{
		return JumpToTimed(transform.position + CharacterDirection.ToVector(jumpDirection) * distance, false, land, 1f);
	}

	/// <summary>
	/// Jumps in an arc to a point in jumpTime / timeScale seconds, first facing it when faceTarget is set.
	/// With land set, the landing clip (or idle) plays at the end; otherwise the animation is left to the caller.
	/// </summary>
	public IEnumerator JumpToTimed(Vector3 position, bool faceTarget, bool land, float timeScale = 1f)
	{
		int id = ++_moveId;
		_isRunning = false;
		position.z = transform.position.z;

		if (faceTarget)
		{
			direction.FacePosition(position);
		}
		if (animator != null && animator.ContainsClip(jumpClip))
		{
			animator.Play(jumpClip, true);
		}

		Vector3 start = transform.position;
		float duration = jumpTime / Mathf.Max(0.01f, timeScale);
		float elapsed = 0f;
		while (elapsed < duration)
		{
			yield return null;
			if (id != _moveId || this == null)
			{
				yield break;
			}
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / duration);
			transform.position = Vector3.Lerp(start, position, t) + new Vector3(0f, Mathf.Sin(t * Mathf.PI) * jumpHeight, 0f);
		}
		transform.position = position;

		if (land && animator != null)
		{
			if (animator.ContainsClip(landClip))
			{
				animator.Play(landClip, true);
			}
			else
			{
				animator.PlayDefault(true);
			}
		}
	}

	private void PlayRunClip()
	{
		if (animator == null)
		{
			return;
		}
		if (direction.direction == Direction.North && animator.ContainsClip(runNorthClip))
		{
			animator.Play(runNorthClip);
		}
		else if (direction.direction == Direction.South && animator.ContainsClip(runSouthClip))
		{
			animator.Play(runSouthClip);
		}
		else if (animator.ContainsClip(runClip))
		{
			animator.Play(runClip);
		}
	}

	private void PlayDefault()
	{
		if (animator != null && animator.defaultClip != null)
		{
			animator.PlayDefault();
		}
	}

#endregion

}
