using System.Collections.Generic;

/// <summary>
/// The saved game state: the progress of each level played or unlocked, the chapters unlocked
/// and the lights gained.
/// </summary>
[System.Serializable]
public class PlayerGameStateData
{

#region Fields

	public List<PlayerGameStateLevel> levels = new List<PlayerGameStateLevel>();
	public List<LevelChapter> unlockedChapters = new List<LevelChapter>();
	public List<CharacterColor> lights = new List<CharacterColor>();

#endregion

}
