using UnityEngine;

/// <summary>
/// The bubble an angler fish blows around an ally: its art, facing and sorting, the fish that blew it, and where
/// it sits on the ally (offset, x mirrored by the ally's facing). BlueAnglerFishBubble pops it.
/// </summary>
public class BlueAnglerFishBubbleDisplay : MonoBehaviour
{
	#region Fields

	public AEAnimationControllerTk2d animator;
	public CharacterDirection direction;
	public Sortable sortable;
	public Vector3 offset = new Vector3(0f, 0f, 0f);
	public string popClip = "pop";
	public AudioClip popSound;

	/// <summary>
	/// The angler fish that blew the bubble. Its sortable carries the bubble's until the bubble pops.
	/// </summary>
	public BattleCharacter caster;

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

	/// <summary>
	/// Unhooks the bubble from its fish's sorting.
	/// </summary>
	void OnDisable()
	{
		if(caster != null && caster.sortable != null && sortable != null)
		{
			caster.sortable.RemoveLinkedSortable(sortable);
		}

		caster = null;
	}

	#endregion
}
