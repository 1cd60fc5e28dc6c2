using UnityEngine;

/// <summary>
/// A key. Keys are not kept as items: the inventory counts them by type through AddKey.
/// </summary>
[System.Serializable]
public class Key : Item
{

#region Fields

	public KeyType type = KeyType.Light;

#endregion

}
