using UnityEngine;

/// <summary>
/// Dice rolls with the engine's random numbers.
/// </summary>
public static class Roll
{

#region Custom Methods

	/// <summary>
	/// Rolls count dice of the given sides and adds modifier: QuickRoll(5, 20, 0) is 5d20, from 5
	/// to 100.
	/// </summary>
	public static int QuickRoll(int count, int sides, int modifier)
	{
		int total = modifier;
		for (int i = 0; i < count; i++)
		{
			total += Random.Range(1, sides + 1);
		}
		return total;
	}

#endregion

}
