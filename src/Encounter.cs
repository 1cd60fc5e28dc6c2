using System.Collections.Generic;

/// <summary>
/// A battle's set-up, held by the room event that starts it: the enemies to spawn (each placed by
/// its definition), the side they stand on, and what the battle allows. battleChars is filled with
/// the spawned enemies when the event prepares.
/// </summary>
[System.Serializable]
public class Encounter
{

#region Fields

	public List<EnemyDefinition> enemies = new List<EnemyDefinition>();

	/// <summary>
	/// The enemies spawned for this battle, as the battle controller fights them.
	/// </summary>
	public List<BattleCharacter> battleChars = new List<BattleCharacter>();

	/// <summary>
	/// The side of the room the enemies stand on; the party lines up facing it.
	/// </summary>
	public Direction enemySide = Direction.East;

	public bool escapeEnabled = true;

	/// <summary>
	/// When false, the item bag cannot be opened in this battle.
	/// </summary>
	public bool itemsEnabled = true;

	/// <summary>
	/// Played when the battle is won, before the victory screen (the bosses' end events).
	/// </summary>
	public BattleEvent endEvent;

	/// <summary>
	/// When false, the definitions' extra drops are not given to the enemies.
	/// </summary>
	public bool additionalLootDropsEnabled = true;

	/// <summary>
	/// Voice sounds (under Audio/SFX/) of which one plays as the party draws its weapons.
	/// </summary>
	public List<string> drawWeaponVOSounds = new List<string>();

#endregion

}
