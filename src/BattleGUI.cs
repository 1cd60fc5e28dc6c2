using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The battle panel along the top of the screen: Steven's star counter, one GemGUI for each other
/// hero, and the end turn button.
/// </summary>
public class BattleGUI : MonoBehaviour
{
#region Fields

	public StevenGUI stevenGUI;
	public tk2dUIItem endTurnButton;

	/// <summary>
	/// Panels for the heroes after the leader, in party order.
	/// </summary>
	public List<GemGUI> gemGUIs = new List<GemGUI>();

	/// <summary>
	/// How far above its place the panel waits while hidden.
	/// </summary>
	public float hiddenOffset = 80f;

	private Vector3 _shownPosition;
	private bool _positionKnown;

#endregion

#region Custom Methods

	/// <summary>
	/// Binds the panels to the party: the leader to the star counter, the others to the gem panels.
	/// </summary>
	public void Init(List<PlayerCharacter> party)
	{
		stevenGUI.steven = party[0];
		for (int i = 0; i < gemGUIs.Count; i++)
		{
			PlayerCharacter pc = (i + 1 < party.Count) ? party[i + 1] : null;
			gemGUIs[i].playerCharacter = pc;
			gemGUIs[i].gameObject.SetActive(pc != null);
		}
		endTurnButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Slides the panel in.
	/// </summary>
	public void Reveal()
	{
		if (!_positionKnown)
		{
			_shownPosition = transform.localPosition;
			_positionKnown = true;
		}

		HOTween.Kill(transform);
		gameObject.SetActive(true);
		transform.localPosition = _shownPosition + new Vector3(0f, hiddenOffset, 0f);
		HOTween.To(transform, 0.25f, new TweenParms().Prop("localPosition", _shownPosition).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Slides the panel out and hides it.
	/// </summary>
	public void Hide()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (!_positionKnown)
		{
			_shownPosition = transform.localPosition;
			_positionKnown = true;
		}

		HOTween.Kill(transform);
		HOTween.To(transform, 0.25f, new TweenParms()
			.Prop("localPosition", _shownPosition + new Vector3(0f, hiddenOffset, 0f))
			.Ease(EaseType.EaseInBack)
			.OnComplete(delegate() { gameObject.SetActive(false); }));
	}

	/// <summary>
	/// The panel of that hero, or null (Steven has none).
	/// </summary>
	public GemGUI GetGemGUI(Character character)
	{
		for (int i = 0; i < gemGUIs.Count; i++)
		{
			if (gemGUIs[i].playerCharacter != null && gemGUIs[i].playerCharacter.character == character)
			{
				return gemGUIs[i];
			}
		}
		return null;
	}

#endregion
}
