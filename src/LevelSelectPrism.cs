using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The prism on the level map: one light per colour, lit once the player has gained that light.
/// </summary>
public class LevelSelectPrism : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The colour of each light, matching lights by index.
	/// </summary>
	public List<CharacterColor> colors = new List<CharacterColor>();

	/// <summary>
	/// The light objects, shown when their colour is gained.
	/// </summary>
	public List<GameObject> lights = new List<GameObject>();

#endregion

#region Custom Methods

	private void OnEnable()
	{
		int len = Mathf.Min(colors.Count, lights.Count);
		for (int i = 0; i < len; ++i)
		{
			if (lights[i] != null)
			{
				lights[i].SetActive(PlayerGameState.instance.HasLight(colors[i]));
			}
		}
	}

#endregion

}
