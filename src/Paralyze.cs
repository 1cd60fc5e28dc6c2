/// <summary>
/// The character cannot act nor block while it lasts, and idles in its paralyzed pose.
/// </summary>
public class Paralyze : StatusEffect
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
			return "gui_paralyze_icon";
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		_target.properties.isParalyzed = true;
		_target.RefreshIdleState();
	}

	protected override void Remove()
	{
		_target.properties.isParalyzed = false;
		_target.RefreshIdleState();
	}

#endregion

}
