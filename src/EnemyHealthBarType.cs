/// <summary>
/// The look of an enemy's health bar: normal, yellow for enemies above level 1, boss for elites.
/// </summary>
public enum EnemyHealthBarType
{
	Normal,
	Yellow,
	Boss
}
