/// <summary>
/// Lowers the defense modifier while it lasts (by the settings' defenseDownModifier, or enemyDefenseDownModifier on an enemy).
/// </summary>
public class DefenseDown : StatusEffect
{

#region Properties

	public override StatusEffectType type
	{
		get
		{
			return StatusEffectType.Debuff;
		}
	}

	protected override string defaultIconSpriteName
	{
		get
		{
			return "gui_defensedown_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		ChangeStat(CharacterStatsType.Defense, isPlayer ? (GameSettings.instance != null ? GameSettings.instance.defenseDownModifier : -0.5f) : (GameSettings.instance != null ? GameSettings.instance.enemyDefenseDownModifier : -0.5f));
	}

	protected override void Remove()
	{
		RestoreStat();
	}

#endregion

}
