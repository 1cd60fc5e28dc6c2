/// <summary>
/// Whether the currency counter hides itself after showing (Auto) or stays until Hide is called (Manual).
/// </summary>
public enum CurrencyCounterMode
{
	Auto,
	Manual
}
