/*
 * Drives one tappable puzzle platform. Its type picks the icon sprites, while Activate,
 * Deactivate, PlayCorrect and PlayIncorrect play the platform's animations and track whether it is
 * currently activated. Refresh rebuilds all icon sprites on Start, on every enable, and whenever
 * type changes to a new value.
 */
using UnityEngine;
public class PuzzleDoorTapPlatform : MonoBehaviour
{
	//----------------------------------------
	// Attributes
	//----------------------------------------
	// static
	private static string spriteNameBase = "puzzlewall_platform_";
	// serialized
	public Animation						animator;
	public tk2dUIItem						uiItem;
	public tk2dSprite						icon;
	public tk2dSprite						iconCorrect;
	public tk2dSprite						iconIncorrect;
	public tk2dSprite						correctLight;	
	// hidden
	[HideInInspector]
	[SerializeField]
	private PuzzleDoorTapPlatformType		_type;
	/// <summary>
	/// Set by Activate, cleared by Deactivate and by PlayIncorrect.
	/// </summary>
	private bool							_isActivated;
	//----------------------------------------
	// MonoBehaviour Methods
	//----------------------------------------
	protected void Start()
	{
		Refresh();
	}
	protected void OnEnable()
	{
		Refresh();
	}
	//----------------------------------------
	// Getters / Setters
	//----------------------------------------
	public bool isActivated { get { return _isActivated; }}
	public PuzzleDoorTapPlatformType type {
		get { return _type; }
		set {
			// Assigning the same type again skips the sprite rebuild.
			if (value == _type) return;
			_type = value;
			Refresh();
		}
	}
	//----------------------------------------
	// Public Methods
	//----------------------------------------
	public void Activate()
	{
		// Repeated calls while activated do not restart the animation.
		if (_isActivated) return; 
		_isActivated = true;
		animator.Play("PuzzleDoor2_Platform_active");
	}
	
	public void Deactivate()
	{
		if (!_isActivated) return;
		_isActivated = false;
		
		animator.Stop();
		// The feedback sprites and light are hidden directly here rather than through an
		// animation.
		iconCorrect.gameObject.SetActive(false);
		iconIncorrect.gameObject.SetActive(false);
		correctLight.gameObject.SetActive(false);
	}
	
	public void PlayCorrect()
	{
		animator.Play("PuzzleDoor2_Platform_correct");
		// Disabling uiItem leaves the platform untappable after a correct answer; _isActivated
		// stays true.
		uiItem.enabled = false;
	}
	
	public void PlayIncorrect()
	{
		// Clears the flag without stopping anything, so a later Activate plays the active
		// animation again.
		_isActivated = false;
		animator.Play("PuzzleDoor2_Platform_incorrect");
	}
	
	//----------------------------------------
	// Private Methods
	//----------------------------------------
	private void Refresh()
	{
		// Names are the base prefix plus the enum name in lower case, with _correct and _incorrect
		// suffixes for the feedback icons.
		string typeName = _type.ToString().ToLower();
		icon.SetSprite(spriteNameBase+typeName);
		iconCorrect.SetSprite(spriteNameBase+typeName+"_correct");
		iconIncorrect.SetSprite(spriteNameBase+typeName+"_incorrect");
		ForceBuildSprite(icon);
		ForceBuildSprite(iconCorrect);
		ForceBuildSprite(iconIncorrect);
		ForceBuildSprite(correctLight);
	}
	
	/// <summary>
	/// Rebuilds the sprite with its object switched on, then restores the object's previous active
	/// state. A negative sorting order is flipped to positive for the build and put back
	/// afterwards.
	/// </summary>
	private void ForceBuildSprite(tk2dSprite sprite) {
		bool oldVisibility = sprite.gameObject.activeSelf;
		sprite.gameObject.SetActive(true);
		if (sprite.SortingOrder < 0) {
			sprite.SortingOrder = -sprite.SortingOrder;
			sprite.ForceBuild();
			sprite.SortingOrder = -sprite.SortingOrder;
		} else {
			sprite.ForceBuild();
		}
		sprite.gameObject.SetActive(oldVisibility);
	}
	//----------------------------------------
	// Event Handlers
	//----------------------------------------
}
