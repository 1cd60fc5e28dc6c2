using UnityEngine;

/// <summary>
/// The way a character (or a projectile, a bubble, ...) faces. Its art is drawn facing east, so
/// facing west mirrors the object's animation controller. North and south keep the last side.
/// </summary>
public class CharacterDirection : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised after the direction changes.
	/// </summary>
	public event System.Action DirectionChanged;

	/// <summary>
	/// The controller mirrored with the direction; found on the object or its children when not
	/// set.
	/// </summary>
	public AEAnimationControllerTk2d animator;

	[SerializeField]
	private Direction _direction = Direction.East;

#endregion

#region Properties

	public Direction direction
	{
		get
		{
			return _direction;
		}
		set
		{
			Direction newDirection = Normalize(value);
			if (newDirection == _direction)
			{
				return;
			}
			_direction = newDirection;
			Refresh();
			if (DirectionChanged != null)
			{
				DirectionChanged();
			}
		}
	}

	/// <summary>
	/// One unit towards the direction: x is 1 east and -1 west.
	/// </summary>
	public Vector3 directionVector
	{
		get
		{
			return ToVector(_direction);
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// The unit vector pointing in a direction.
	/// </summary>
	public static Vector3 ToVector(Direction direction)
	{
		switch (Normalize(direction))
		{
			case Direction.East:
				return new Vector3(1f, 0f, 0f);
			case Direction.West:
				return new Vector3(-1f, 0f, 0f);
			case Direction.North:
				return new Vector3(0f, 1f, 0f);
			case Direction.South:
				return new Vector3(0f, -1f, 0f);
		}
		return Vector3.zero;
	}

	void Awake()
	{
		_direction = Normalize(_direction);
		Refresh();
	}

	/// <summary>
	/// Faces the other way.
	/// </summary>
	public void TurnAround()
	{
		switch (_direction)
		{
			case Direction.East:
				direction = Direction.West;
				break;
			case Direction.West:
				direction = Direction.East;
				break;
			case Direction.North:
				direction = Direction.South;
				break;
			case Direction.South:
				direction = Direction.North;
				break;
		}
	}

	/// <summary>
	/// Faces the position: east or west, or north or south when it is more above or below than
	/// beside.
	/// </summary>
	public void FacePosition(Vector3 position)
	{
		Vector3 delta = position - transform.position;
		if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
		{
			direction = delta.y > 0 ? Direction.North : Direction.South;
		}
		else if (delta.x != 0)
		{
			direction = delta.x > 0 ? Direction.East : Direction.West;
		}
	}

	private void Refresh()
	{
		if (animator == null)
		{
			BattleCharacter battleCharacter = GetComponent<BattleCharacter>();
			animator = battleCharacter != null && battleCharacter.animator != null ? battleCharacter.animator : GetComponentInChildren<AEAnimationControllerTk2d>();
		}
		if (animator != null && (_direction == Direction.East || _direction == Direction.West))
		{
			animator.flipH = _direction == Direction.West;
		}
	}

	private static Direction Normalize(Direction value)
	{
		if (value == Direction.LEFT)
		{
			return Direction.West;
		}
		if (value == Direction.RIGHT)
		{
			return Direction.East;
		}
		return value;
	}

#endregion

}
