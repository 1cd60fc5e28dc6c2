/*
 * Links a hit collider to its BattleCharacter, falling back to this object's own collider and the
 * parent BattleCharacter when unassigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitTarget : MonoBehaviour {
	public Collider hitCollider;
	public List<Collider> hitColliders;
	public BattleCharacter battleCharacter;
	
	void Awake() {
		if (hitCollider == null) {
			hitCollider = collider;
		}
		if (battleCharacter == null) {
			battleCharacter = GetComponentInParent<BattleCharacter>();
		}
	}
}
