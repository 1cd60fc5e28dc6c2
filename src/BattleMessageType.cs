/// <summary>
/// The kind of a battle message, which sets its colour and default text: a good tap, a missed
/// tap, a lucky hit, an escape, or any other text.
/// </summary>
public enum BattleMessageType
{
	Positive,
	Negative,
	Lucky,
	Escape,
	Other
}
