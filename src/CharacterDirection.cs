using UnityEngine;

/// <summary>
/// Which way a character faces. Facing east or west flips the art (flipTarget's x scale: positive is east);
/// north and south keep the last side.
/// </summary>
public class CharacterDirection : MonoBehaviour
{

#region Fields

	/// <summary>
	/// What is flipped for east and west; this transform when not set.
	/// </summary>
	public Transform flipTarget;

	[SerializeField]
	private Direction _direction = Direction.East;

#endregion

#region Properties

	/// <summary>
	/// The direction faced.
	/// </summary>
	public Direction direction
	{
		get { return _direction; }
		set
		{
			_direction = value;
			Apply();
		}
	}

	/// <summary>
	/// A unit vector the way the character faces.
	/// </summary>
	public Vector3 directionVector { get { return ToVector(_direction); } }

#endregion

#region Custom Methods

	private void Awake()
	{
		Apply();
	}

	/// <summary>
	/// The unit vector of a direction; zero for Null.
	/// </summary>
	public static Vector3 ToVector(Direction direction)
	{
		switch (direction)
		{
		case Direction.North:
			return new Vector3(0f, 1f, 0f);
		case Direction.East:
			return new Vector3(1f, 0f, 0f);
		case Direction.South:
			return new Vector3(0f, -1f, 0f);
		case Direction.West:
			return new Vector3(-1f, 0f, 0f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Faces the other way.
	/// </summary>
	public void TurnAround()
	{
		switch (_direction)
		{
		case Direction.North:
			direction = Direction.South;
			break;
		case Direction.South:
			direction = Direction.North;
			break;
		case Direction.West:
			direction = Direction.East;
			break;
		default:
			direction = Direction.West;
			break;
		}
	}

	/// <summary>
	/// Faces a point: along whichever axis it is farther.
	/// </summary>
	public void FacePosition(Vector3 position)
	{
		Vector3 delta = position - transform.position;
		if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
		{
			direction = delta.y > 0f ? Direction.North : Direction.South;
		}
		else if (delta.x != 0f)
		{
			direction = delta.x > 0f ? Direction.East : Direction.West;
		}
	}

	private void Apply()
	{
		if (_direction != Direction.East && _direction != Direction.West)
		{
			return;
		}
		Transform target = flipTarget != null ? flipTarget : transform;
		Vector3 scale = target.localScale;
		scale.x = Mathf.Abs(scale.x) * (_direction == Direction.East ? 1f : -1f);
		target.localScale = scale;
	}

#endregion

}
