/// <summary>
/// Lowers the attack modifier (by the settings' attackDownModifier, -25%) while it lasts.
/// </summary>
public class AttackDown : StatusEffect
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
			return "gui_attackdown_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		ChangeStat(CharacterStatsType.Attack, GameSettings.instance != null ? GameSettings.instance.attackDownModifier : -0.25f);
	}

	protected override void Remove()
	{
		RestoreStat();
	}

#endregion

}
