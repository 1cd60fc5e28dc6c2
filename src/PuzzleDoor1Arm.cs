/*
 * Shows one socket arm of the gem-collection puzzle door and keeps whether it holds a gem, saved
 * under its guid as a PlayerGameState trigger. Start restores the filled look on load. Activate
 * stores the state, and PlayActivate only plays the sound and animation, so callers invoke both.
 */
using UnityEngine;

public class PuzzleDoor1Arm : MonoBehaviour {	
	public Animator animator;
	public tk2dSprite armSprite;
	public tk2dSprite gemHoleSprite;
	public tk2dSlicedSprite gemHoleLineSprite;
	public tk2dSprite gemSprite;
	public tk2dSlicedSprite lineSprite;
	public tk2dUIItem uiItem;
	public float lineHeight;
	
	[SerializeField]
	PuzzleDoor1ArmType _type;
	bool _isActivated = false;

	public string guid = string.Empty;

	void Awake()
	{
		if(uiItem == null)
		{
			uiItem = GetComponent<tk2dUIItem>();
		}

		Refresh();
	}

	void Start()
	{
		// A filled arm skips the animation and shows the gem and a full-height line at once. The
		// height is set on both the sprite and its animation adapter so that both hold the same
		// dimensions.
		if(PlayerGameState.instance.IsTriggerSet(guid))
		{
			_isActivated = true;
			animator.enabled = false;
			gemSprite.gameObject.SetActive(true);
			lineSprite.gameObject.SetActive(true);
			Vector2 d = lineSprite.dimensions;
			d.y = lineHeight;
			lineSprite.dimensions = d;
			lineSprite.GetComponent<tk2dAnimationAdapter>().dimensions = d;

			return;
		}
	}

	public bool isActivated
	{
		get{ return _isActivated; }
	}
	
	/// <summary>
	/// Only the first call sets the flag and saves the trigger; later calls return at once.
	/// </summary>
	public void Activate()
	{
		if(_isActivated)
		{
			return;
		}

		_isActivated = true;

		PlayerGameState.instance.SetTrigger(guid, true);
	}

	public void PlayActivate()
	{
		GFAudioManager.instance.PlayClip("sfx_stage_puzzledoor_gemstoneplace", 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		animator.Play("Activate");
	}
	
	/// <summary>
	/// For each sprite with a negative SortingOrder, the order is made positive for the ForceBuild
	/// call and then set back to its negative value. gemHoleLineSprite is optional and is skipped
	/// when unassigned.
	/// </summary>
	void Refresh()
	{
		if(armSprite.SortingOrder < 0)
		{
			armSprite.SortingOrder = -armSprite.SortingOrder;
			armSprite.ForceBuild();
			armSprite.SortingOrder = -armSprite.SortingOrder;
		}

		if(gemHoleSprite.SortingOrder < 0)
		{
			gemHoleSprite.SortingOrder = -gemHoleSprite.SortingOrder;
			gemHoleSprite.ForceBuild();
			gemHoleSprite.SortingOrder = -gemHoleSprite.SortingOrder;
		}

		if((gemHoleLineSprite != null) && (gemHoleLineSprite.SortingOrder < 0))
		{
			gemHoleLineSprite.SortingOrder = -gemHoleLineSprite.SortingOrder;
			gemHoleLineSprite.ForceBuild();
			gemHoleLineSprite.SortingOrder = -gemHoleLineSprite.SortingOrder;
		}

		if(gemSprite.SortingOrder < 0)
		{
			gemSprite.SortingOrder = -gemSprite.SortingOrder;
			gemSprite.ForceBuild();
			gemSprite.SortingOrder = -gemSprite.SortingOrder;
		}

		if(lineSprite.SortingOrder < 0)
		{
			lineSprite.SortingOrder = -lineSprite.SortingOrder;
			lineSprite.ForceBuild();
			lineSprite.SortingOrder = -lineSprite.SortingOrder;
		}
	}
	
	public PuzzleDoor1ArmType type
	{
		get {
			return _type;
		}
		set {
			if(value == _type)
			{
				return;
			}
			
			_type = value;
			
			Refresh();
		}
	}
}
