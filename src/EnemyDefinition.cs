using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places one enemy of an encounter: its prefab (pooled by name), its position (this object's),
/// the way it faces, its level and scale, and the XP and extra drops it gives.
/// </summary>
public class EnemyDefinition : MonoBehaviour
{

#region Fields

	public GameObject enemyPrefab;
	public Direction direction = Direction.West;
	public int level = 1;
	public float scale = 1f;

	/// <summary>
	/// The XP the enemy gives; a negative value keeps the prefab's own reward.
	/// </summary>
	public int xpReward = -1;

	/// <summary>
	/// When false, the prefab's own drops are skipped and only the items below can drop.
	/// </summary>
	public bool includeDefaultLootDrops = true;

	/// <summary>
	/// Extra drops, with their chances in percent at the same index.
	/// </summary>
	public List<Item> items = new List<Item>();
	public List<int> chances = new List<int>();

#endregion

}
