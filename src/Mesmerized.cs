/// <summary>
/// Mesmerized by Pearl's wheel: the character is paralyzed (it loses its turns and cannot block) for the rounds
/// given, then comes to. Cures take it off like any other debuff.
/// </summary>
public class Mesmerized : StatusEffect
{
	#region Fields

	private bool _wasParalyzed;

	#endregion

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
			return "gui_mesmerize_icon";
		}
	}

	#endregion

	#region Custom Methods

	protected override void Apply()
	{
		// A character already paralyzed by something else stays so when it comes to.
		_wasParalyzed = _target.properties.isParalyzed;
		_target.properties.isParalyzed = true;
		_target.RefreshIdleState();
	}

	protected override void Remove()
	{
		if(_wasParalyzed || _target.GetComponent<Paralyze>() != null)
		{
			return;
		}

		_target.properties.isParalyzed = false;
		_target.RefreshIdleState();
	}

	#endregion
}
