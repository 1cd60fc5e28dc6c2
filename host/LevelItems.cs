// The items that the levels' rooms use beyond those of the game's data (GameData): a badge that the gems can wear.
using System.Collections.Generic;
using UnityEngine;

public static class LevelItems
{
	/// <summary>The items to list in the item database besides GameData's.</summary>
	public static List<Item> All()
	{
		return new List<Item>();
	}
}
