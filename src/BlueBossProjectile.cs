using UnityEngine;

/// <summary>
/// What the whale spits.
/// </summary>
public enum BlueBossProjectileType
{
	/// <summary>
	/// Can be deflected back into the whale's mouth by a block.
	/// </summary>
	Fish,
	/// <summary>
	/// Splashes on its target, blocked or not.
	/// </summary>
	WaterBall
}

/// <summary>
/// A fish or water ball spat by the Blue boss. The fish attack moves it; it carries its art, facing and
/// sorting.
/// </summary>
public class BlueBossProjectile : MonoBehaviour
{
	#region Fields

	public BlueBossProjectileType type;
	public AEAnimationControllerTk2d animator;
	public CharacterDirection direction;
	public Sortable sortable;

	#endregion

	#region Custom Methods

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponentInChildren<AEAnimationControllerTk2d>();
		}

		if(direction == null)
		{
			direction = GetComponent<CharacterDirection>();
		}

		if(sortable == null)
		{
			sortable = GetComponentInChildren<Sortable>();
		}
	}

	#endregion
}
