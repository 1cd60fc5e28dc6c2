using UnityEngine;

/// <summary>
/// Marks in a room where a pooled prefab appears and which way it faces; the event that spawns it reads this.
/// </summary>
public class PrefabPlaceholder : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The prefab to spawn (its name is the pool type).
	/// </summary>
	public GameObject prefab;

	/// <summary>
	/// The way the spawned object faces.
	/// </summary>
	public Direction direction = Direction.West;

#endregion

}
