using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A hero's panel: face, level, harmony (hit points) bar and XP bar. Setting playerCharacter binds
/// it to that hero; null unbinds it before the panel goes back to the pool.
/// </summary>
public class GemGUI : MonoBehaviour
{
#region Fields

	private static Dictionary<Character, string> faceSprites = new Dictionary<Character, string>()
	{
		{ Character.Steven, "gui_charbox_steven1" },
		{ Character.Garnet, "gui_charbox_garnet" },
		{ Character.Amethyst, "gui_charbox_amethyst" },
		{ Character.Pearl, "gui_charbox_pearl" }
	};

	public tk2dUIItem uiItem;
	public tk2dSprite faceSprite;
	public tk2dTextMesh levelText;
	public XPBar xpBar;

	/// <summary>
	/// A bar without a level: its fill follows the hero's hit points.
	/// </summary>
	public XPBar harmonyBar;

	private PlayerCharacter _playerCharacter;
	private Sequence _flashSequence;

#endregion

#region Properties

	public PlayerCharacter playerCharacter
	{
		get { return _playerCharacter; }
		set
		{
			if (value == _playerCharacter)
			{
				return;
			}

			// At scene teardown the hero may already be gone.
			if (_playerCharacter != null && _playerCharacter.battleChar != null && _playerCharacter.level != null)
			{
				_playerCharacter.battleChar.stats.Changed -= Refresh;
				_playerCharacter.level.Updated -= Refresh;
			}

			_playerCharacter = value;
			xpBar.level = (_playerCharacter != null) ? _playerCharacter.level : null;

			if (_playerCharacter != null)
			{
				_playerCharacter.battleChar.stats.Changed += Refresh;
				_playerCharacter.level.Updated += Refresh;
				Refresh();
			}
		}
	}

#endregion

#region Custom Methods

	private void OnDestroy()
	{
		playerCharacter = null;
	}

	/// <summary>
	/// Flashes the harmony bar count times in color.
	/// </summary>
	public void FlashHealthBar(Color color, int count = 2)
	{
		if (_flashSequence != null)
		{
			_flashSequence.Complete();
		}

		tk2dSlicedSprite fill = harmonyBar.fill.slicedSprite;
		_flashSequence = new Sequence(new SequenceParms().Loops(count * 2, LoopType.Yoyo).OnComplete(delegate() { _flashSequence = null; }));
		_flashSequence.Insert(0f, HOTween.To(fill, 0.2f, new TweenParms().Prop("color", color).Ease(EaseType.Linear)));
		_flashSequence.Play();
	}

	private void Refresh()
	{
		if (_playerCharacter == null)
		{
			return;
		}

		string faceName;
		if (faceSprite != null && faceSprites.TryGetValue(_playerCharacter.character, out faceName))
		{
			faceSprite.SetSprite(faceName);
		}
		if (levelText != null)
		{
			levelText.text = (_playerCharacter.level.level + _playerCharacter.level.levelTable.levelOffset).ToString();
		}

		harmonyBar.fill.Width = harmonyBar.width * Mathf.Clamp01(_playerCharacter.battleChar.stats.hitPointsPercent);
	}

#endregion
}
