/// <summary>
/// The saved base stats of a character: its harmony (max hit points), attack, defense and luck
/// before modifiers and badge bonuses.
/// </summary>
[System.Serializable]
public class CharacterStatsData
{
	public int hitPoints = 10;
	public int attack = 1;
	public int defense = 0;
	public int luck = 0;
}
