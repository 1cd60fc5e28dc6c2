using System.Collections.Generic;

/// <summary>
/// A knockout blow: the character loses all its hit points at once (elite characters are immune
/// and are never given it). The attacker then marks it dead.
/// </summary>
public class KnockoutKill : StatusEffect
{

#region Properties

	public override StatusEffectType type
	{
		get
		{
			return StatusEffectType.Debuff;
		}
	}

#endregion

#region Custom Methods

	protected override void Apply()
	{
		_target.properties.isKnockedOut = true;
		_target.PlayHit();
		_target.DoDamage(new DamageResult(_target.stats.hitPoints), false);
	}

	protected override void Remove()
	{
		_target.properties.isKnockedOut = false;
	}

#endregion

}
