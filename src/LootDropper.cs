using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Rolls this character's drops on death, or when ForceDropLoot is called.
/// </summary>
[RequireComponent(typeof(BattleCharacter))]
public class LootDropper : MonoBehaviour {
	
	// PUBLIC MEMBERS ////////////////////////////////////////////////// PUBLIC MEMBERS //
	public List<Item> items = new List<Item>();
	public List<int> chances = new List<int>();
	
	public List<Item> additionalItems = new List<Item>();
	public List<int> additionalChances = new List<int>();
	
	public float dropBitsChance = 0.75f;
	public int minBits = 5;
	public int maxBits = 15;
	
	[HideInInspector]
	public bool includeDefault = true;
	
	/// <summary>
	/// If true, loot will drop on death complete, else it will drop on death.
	/// </summary>
	public bool dropOnDeathComplete = true;
	
	/// <summary>
	/// If true, this component will respond to death events and drop loot. 
	/// Otherwise, please call ForceDropLoot()
	/// </summary>
	public bool isActive = true;
	
	// PRIVATE MEMBERS ////////////////////////////////////////////////// PRIVATE MEMBERS //
	private BattleCharacter _battleCharacter;
	private LightBitParticles _lightBits;
	private static int starPointUID = 5; // earth star point
	// MONOBEHAVIOUR METHODS ////////////////////////////////////////// MONOBEHAVIOUR METHODS //
	void Awake () {
		_battleCharacter = GetComponent<BattleCharacter>();
		_battleCharacter.Death += HandleDeath;
		_battleCharacter.DeathComplete += HandleOnDeathComplete;
	}	
	
	// PUBLIC METHODS ////////////////////////////////////////////////// PUBLIC METHODS //
	public void SetAdditionalItems(List<Item> items, List<int> chances) {
		// Copies the caller's lists, so later edits to them don't change the drops.
		additionalItems.Clear();
		additionalChances.Clear();
		
		additionalItems.AddRange(items);
		additionalChances.AddRange(chances);
	}
	
	
	public void ForceDropLoot() {
		// make sure object actually IS alive..
		if (_battleCharacter.gameObject.activeSelf) {
			DropLoot();
		}
	}
	
	// EVENT HANDLERS ///////////////////////////////////////////////////////////////
	private void HandleDeath (BattleCharacter character) {
		// dropOnDeathComplete picks which of the two events drops loot, so only one of them ever
		// does.
		if (isActive && !dropOnDeathComplete) {
			DropLoot();
		}
	}
	
	private void HandleOnDeathComplete (BattleCharacter obj) {
		if (isActive && dropOnDeathComplete) {
			DropLoot();
		}
	}
	
	private void DropLoot() { // acutally drops the loot
		int quantity = 1;
		int count;
		
		// default items
		if (includeDefault) {
			count = items.Count;
			for (int i=0 ; i<count; i++) {
				// The item with starPointUID is skipped once no enemies remain.
				if (items[i].uid.Equals(starPointUID) && BattleController.instance.enemies.Count == 0) {
					continue;
				}
				// The chance lists run parallel to the item lists and must be at least as long.
				// The roll is 0 to 99 and compared with <=, so chance 30 drops 31 times in 100, 0
				// still drops 1 in 100, and 99 or more always drops.
				if (Random.Range(0, 100) <= chances[i]) {
					BattleHelper.DropItem( items[i], quantity, _battleCharacter);
				}
			}
		}
		
		// additional items
		if (additionalItems.Count > 0) {
			count = additionalItems.Count;
			for (int i=0 ; i<count; i++) {
				if (additionalItems[i].uid.Equals(starPointUID) && BattleController.instance.enemies.Count == 0) {
					continue;
				}
				if (Random.Range(0, 100) <= additionalChances[i]) {
					BattleHelper.DropItem( additionalItems[i], quantity, _battleCharacter);
				}
			}
		}
		
		if (Random.value < dropBitsChance) {
			// The int overload excludes the max, so the defaults give 5 to 14 bits.
			int bitsQuantity = Random.Range(minBits, maxBits);
			// drop light bits here
			_lightBits = ObjectPool.instance.GetObjectByComponent<LightBitParticles>("LightBit_ParticleSystem", false);
			_lightBits.transform.position = _battleCharacter.center; // right now, only works on one battle character
			
			_lightBits.gameObject.SetActive(true);
			_lightBits.Send(bitsQuantity, GUICamera.instance.currencyCounter.sprite.gameObject, 0.25f, 30, 1.06f);
			GUICamera.instance.currencyCounter.Show();
		}
	}
}
