/// <summary>
/// Raises the defense modifier while it lasts (by the settings' defenseUpModifier, or enemyDefenseUpModifier on an enemy).
/// </summary>
public class DefenseUp : StatusEffect
{

#region Properties

	public override StatusEffectType type
	{
		get
		{
			return StatusEffectType.Buff;
		}
	}

	protected override string defaultIconSpriteName
	{
		get
		{
			return "gui_defenseup_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		ChangeStat(CharacterStatsType.Defense, isPlayer ? (GameSettings.instance != null ? GameSettings.instance.defenseUpModifier : 0.5f) : (GameSettings.instance != null ? GameSettings.instance.enemyDefenseUpModifier : 0.5f));
	}

	protected override void Remove()
	{
		RestoreStat();
	}

#endregion

}
