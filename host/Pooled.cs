// The prefabs that a level's code takes from the ObjectPool by name, built in code with blank art.
using System.Collections.Generic;
using UnityEngine;

public static class Pooled
{
	/// <summary>The level's pooled prefabs, each named as the code asks for it.</summary>
	public static List<GameObject> Prefabs()
	{
		return new List<GameObject>();
	}
}
