using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The asset that lists every level. Like GameSettings, the asset sets the static instance when
/// it loads (OnEnable).
/// </summary>
[System.Serializable]
public class LevelDatabase : ScriptableObject
{

#region Fields

	public List<Level> levels = new List<Level>();

	private static LevelDatabase _instance;

#endregion

#region Properties

	public static LevelDatabase instance
	{
		get
		{
			return _instance;
		}
	}

#endregion

#region Custom Methods

	void OnEnable()
	{
		_instance = this;
	}

#endregion

}
