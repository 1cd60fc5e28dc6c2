/// <summary>
/// Raises the attack modifier (by the settings' attackUpModifier, +25%) while it lasts.
/// </summary>
public class AttackUp : StatusEffect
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
			return "gui_attackup_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		ChangeStat(CharacterStatsType.Attack, GameSettings.instance != null ? GameSettings.instance.attackUpModifier : 0.25f);
	}

	protected override void Remove()
	{
		RestoreStat();
	}

#endregion

}
