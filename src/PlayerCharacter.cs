using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A party member: which hero it is, its fighter, level, follow and health-tap parts, and its
/// place in the battle menus.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{

#region Fields

	public Character character;
	public BattleCharacter battleChar;
	public CharacterLevel level;
	[SerializeField]
	private Follow _follow;
	public GemHealthTap gemHealthTap;

	/// <summary>
	/// Where the action selector opens, from the character.
	/// </summary>
	public Vector2 actionSelectorOffset = new Vector2(0f, 60f);

	/// <summary>
	/// Whether the action selector offers the backpack.
	/// </summary>
	public bool canUseItems;

	/// <summary>
	/// Voice sounds (under Audio/SFX/) for levelling up and for taking an upgrade.
	/// </summary>
	public List<string> levelUpSounds = new List<string>();
	public List<string> upgradeSounds = new List<string>();

	private IEnumerator _flashSequence;

#endregion

#region Properties

	public AEAnimationControllerTk2d animator
	{
		get
		{
			return battleChar.animator;
		}
	}

	/// <summary>
	/// The Follow that keeps the member behind the one before it; GameController adds it when the level starts.
	/// </summary>
	public Follow follow
	{
		get
		{
			if (_follow == null)
			{
				_follow = GetComponent<Follow>();
			}
			return _follow;
		}
	}

	public tk2dUIItem uiItem
	{
		get
		{
			return battleChar.uiItem;
		}
	}

#endregion

#region Custom Methods

	void Awake()
	{
		if (battleChar == null)
		{
			battleChar = GetComponent<BattleCharacter>();
		}
		if (level == null)
		{
			level = GetComponent<CharacterLevel>();
		}
		if (gemHealthTap == null)
		{
			gemHealthTap = GetComponent<GemHealthTap>();
		}
	}

	/// <summary>
	/// Flashes the character in the colour a number of times (as a warning).
	/// </summary>
	public void QuickFlash(Color flashColor, int count)
	{
		if (_flashSequence != null)
		{
			StopCoroutine(_flashSequence);
		}
		_flashSequence = QuickFlashSequence(flashColor, count);
		StartCoroutine(_flashSequence);
	}

	private IEnumerator QuickFlashSequence(Color flashColor, int count)
	{
		Color clear = new Color(flashColor.r, flashColor.g, flashColor.b, 0f);
		for (int i = 0; i < count; i++)
		{
			animator.tintColor = flashColor;
			yield return new WaitForSeconds(0.1f);
			animator.tintColor = clear;
			yield return new WaitForSeconds(0.1f);
		}
		animator.UseOriginalMaterial();
		_flashSequence = null;
	}

#endregion

}
