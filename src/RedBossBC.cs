using UnityEngine;

/// <summary>
/// The Red boss. It first shows up as a centipede that turns into its battle form (the boss event swaps its
/// default clip and keeps it invincible between phases); a reset puts it back in its first form, visible and
/// open to damage.
/// </summary>
public class RedBossBC : BattleCharacter
{
	#region Fields

	/// <summary>
	/// The idle of the first form, played again after a reset.
	/// </summary>
	public string firstFormIdle = "centi_idle";

	#endregion

	#region Custom Methods

	public override void Reset()
	{
		base.Reset();

		properties.isInvincible = false;

		animator.tintColor = new Color(1f, 1f, 1f, 0f);

		if(animator.ContainsClip(firstFormIdle))
		{
			animator.defaultClip = animator.GetClipByName(firstFormIdle);
		}
	}

	#endregion
}
