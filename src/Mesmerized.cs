/// <summary>
/// Mesmerized by Pearl's wheel: the character is paralyzed for the rounds given as a beetle's knockout
/// paralyzes (it loses its turns and cannot block), then comes to, with its own icon.
/// </summary>
public class Mesmerized : BeetleKnockout
{
	#region Properties

	protected override string defaultIconSpriteName
	{
		get
		{
			return "gui_mesmerize_icon";
		}
	}

	#endregion
}
