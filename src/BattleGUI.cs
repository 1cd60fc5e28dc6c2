using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The GUI shown in battle: the leader's star counter, a health GUI per gem and the end turn button.
/// Hide slides it off the screen and Reveal brings it back.
/// </summary>
public class BattleGUI : MonoBehaviour
{

#region Fields

	public StevenGUI stevenGUI;
	public List<GemGUI> gemGUIs = new List<GemGUI>();
	public tk2dUIItem endTurnButton;

	/// <summary>
	/// How far Hide moves the GUI from its place.
	/// </summary>
	public Vector3 hideOffset = new Vector3(0f, 120f, 0f);

	public float slideTime = 0.25f;

	private Vector3 _shownPosition;
	private bool _positionSaved;

#endregion

#region Custom Methods

	private void Awake()
	{
		SavePosition();
	}

	private void SavePosition()
	{
		if (!_positionSaved)
		{
			_shownPosition = transform.localPosition;
			_positionSaved = true;
		}
	}

	/// <summary>
	/// The health GUI showing that character, or null.
	/// </summary>
	public GemGUI GetGemGUI(Character character)
	{
		int len = gemGUIs.Count;
		for (int i = 0; i < len; ++i)
		{
			if (gemGUIs[i] != null && gemGUIs[i].playerCharacter != null && gemGUIs[i].playerCharacter.character == character)
			{
				return gemGUIs[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Slides the GUI off the screen.
	/// </summary>
	public void Hide()
	{
		SavePosition();
		HOTween.To(transform, slideTime, new TweenParms().Prop("localPosition", _shownPosition + hideOffset).Ease(EaseType.EaseInSine));
	}

	/// <summary>
	/// Slides the GUI back to its place.
	/// </summary>
	public void Reveal()
	{
		SavePosition();
		HOTween.To(transform, slideTime, new TweenParms().Prop("localPosition", _shownPosition).Ease(EaseType.EaseOutSine));
	}

#endregion

}
