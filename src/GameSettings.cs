/*
 * Holds global gameplay tuning values (tap miss limits, status damage, stat modifiers, sound
 * timing) in a ScriptableObject asset that is reached through a static instance.
 */
using UnityEngine;

[System.Serializable]
public class GameSettings : ScriptableObject {

	private static GameSettings _instance;

	public bool encountersEnabled = true;
	public bool conversationsEnabled = true;

	public int numMissedOffenseTaps = 3;
	public int numMissedDefenseTaps = 3;
	public int numFailedBonusTaps = 4;

	public int poisonDamage = 2;
	public int burnDamage = 4;
	public int healOverTimeAmount = 5;

	public float attackUpModifier = 0.25f;
	public float attackDownModifier = -0.25f;
	public float defenseUpModifier = 0.5f;
	public float defenseDownModifier = -0.5f;
	public float luckUpModifier = 1;
	public float luckDownModifier = -0.25f;
	public float enemyDefenseUpModifier = 0.5f;
	public float enemyDefenseDownModifier = -0.5f;
	public float bubbleShieldDamageModifier = 1.5f;

	public int fireSaltBurnTurns = 2;

	public float threatMeterChance = 0.75f;

	public string starAppearSound = "sfx_battle_blockappear2";
	public float starAppearStartOffset = -0.449f;
	public float starAppearStartOffsetOffense = -0.35f;

	public bool saveUnlockedDoors = true;

	/// <summary>
	/// Each flag is paired by name with the amount above it; this class only stores them.
	/// </summary>
	public bool poisonDamageIsPercent = false;
	public bool burnDamageIsPercent = false;
	public bool healOverTimeAmountIsPercent = false;

	#region static access

	/// <summary>
	/// The instance is set when an asset is enabled, so it stays null until one is loaded, and the
	/// most recently enabled asset replaces any earlier one.
	/// </summary>
	void OnEnable() {
		_instance = this;
	}

	public static GameSettings instance {
		get {
			return _instance;
		}
	}

	#endregion
}
