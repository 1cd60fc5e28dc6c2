using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pause screen's character panels; each is given the party member of its character when shown.
/// </summary>
public class CharacterStatsPanels : MonoBehaviour
{

#region Fields

	public List<CharacterStatsPanel> panels = new List<CharacterStatsPanel>();

#endregion

#region Custom Methods

	private void OnEnable()
	{
		if (GameController.instance == null)
		{
			return;
		}

		int len = panels.Count;
		for (int i = 0; i < len; ++i)
		{
			PlayerCharacter member = null;
			GameController.instance.playerCharacterDict.TryGetValue(panels[i].character, out member);
			panels[i].gameObject.SetActive(member != null);
			panels[i].playerCharacter = member;
			if (member != null)
			{
				panels[i].EnableInput(true);
			}
		}
	}

	/// <summary>
	/// Turns the badge slots of every panel on or off.
	/// </summary>
	public void EnableInput(bool enable)
	{
		int len = panels.Count;
		for (int i = 0; i < len; ++i)
		{
			panels[i].EnableInput(enable);
		}
	}

#endregion

}
