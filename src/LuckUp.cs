/// <summary>
/// Raises the luck modifier (by the settings' luckUpModifier, doubling the chance of a lucky hit) while it lasts.
/// </summary>
public class LuckUp : StatusEffect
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
			return "gui_luckup_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		ChangeStat(CharacterStatsType.Luck, GameSettings.instance != null ? GameSettings.instance.luckUpModifier : 1f);
	}

	protected override void Remove()
	{
		RestoreStat();
	}

#endregion

}
