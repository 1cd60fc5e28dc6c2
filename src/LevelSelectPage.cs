using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage page of one chapter on the level map: a button per level. Tapping an unlocked level raises
/// LevelSelected with it.
/// </summary>
public class LevelSelectPage : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised with the level whose button was tapped.
	/// </summary>
	public event System.Action<Level> LevelSelected;

	public List<LevelSelectButton> levelButtons = new List<LevelSelectButton>();

#endregion

#region Properties

	/// <summary>
	/// The mean progress (0 to 1) of the chapter's levels.
	/// </summary>
	public float chapterProgress
	{
		get
		{
			FindButtons();
			int count = 0;
			float total = 0f;
			for (int i = 0; i < levelButtons.Count; ++i)
			{
				if (levelButtons[i] != null && levelButtons[i].level != null)
				{
					total += PlayerGameState.instance.GetPlayerLevelProgress(levelButtons[i].level);
					count++;
				}
			}
			return count > 0 ? total / count : 0f;
		}
	}

	/// <summary>
	/// True when a level of the chapter is unlocked but not yet complete.
	/// </summary>
	public bool isNewContent
	{
		get
		{
			FindButtons();
			for (int i = 0; i < levelButtons.Count; ++i)
			{
				LevelSelectButton button = levelButtons[i];
				if (button == null || button.level == null || button.isLocked || !PlayerGameState.instance.IsLevelUnlocked(button.level))
				{
					continue;
				}
				PlayerGameStateLevel data = PlayerGameState.instance.GetPlayerLevelData(button.level);
				if (data == null || !data.isComplete)
				{
					return true;
				}
			}
			return false;
		}
	}

#endregion

#region Custom Methods

	private void Awake()
	{
		FindButtons();
	}

	private void FindButtons()
	{
		if (levelButtons.Count == 0)
		{
			levelButtons.AddRange(GetComponentsInChildren<LevelSelectButton>(true));
		}
	}

	private void OnEnable()
	{
		for (int i = 0; i < levelButtons.Count; ++i)
		{
			levelButtons[i].uiItem.OnClickUIItem += HandleButtonClick;
		}
	}

	private void OnDisable()
	{
		for (int i = 0; i < levelButtons.Count; ++i)
		{
			levelButtons[i].uiItem.OnClickUIItem -= HandleButtonClick;
		}
	}

	/// <summary>
	/// Turns the level buttons' input on or off (locked levels stay off).
	/// </summary>
	public void EnableInput(bool enable)
	{
		for (int i = 0; i < levelButtons.Count; ++i)
		{
			levelButtons[i].EnableInput(enable);
		}
	}

	private void HandleButtonClick(tk2dUIItem item)
	{
		LevelSelectButton button = item.GetComponent<LevelSelectButton>();
		if (button == null)
		{
			button = item.GetComponentInParent<LevelSelectButton>();
		}
		if (button != null && LevelSelected != null)
		{
			LevelSelected(button.level);
		}
	}

#endregion

}
