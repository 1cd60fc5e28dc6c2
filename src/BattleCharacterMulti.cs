using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One enemy made of several fighters (a boss's body and its parts), each a BattleCharacter that
/// the battle fights on its own.
/// </summary>
public class BattleCharacterMulti : MonoBehaviour
{

#region Fields

	public List<BattleCharacter> battleCharacters = new List<BattleCharacter>();

#endregion

#region Custom Methods

	void Awake()
	{
		if (battleCharacters.Count == 0)
		{
			battleCharacters.AddRange(GetComponentsInChildren<BattleCharacter>(true));
		}
	}

#endregion

}
