/*
 * Gathers the party at a healing pool and heals them. Prepare caches the leader's battle character
 * and the party list. Enter runs the leader and every follower to spots around the pool in
 * parallel and waits for all of them to arrive. It then plays the pool animation and sound, heals
 * the followers and switches following back on. Finish drops the cached references.
 */
using UnityEngine;
using System.Collections;

public class HealingPoolEvent : RoomEvent {
	public HealingPool healingPool;
	public AudioClip healingPoolSound;
	
	private StevenBC stevenBC;
	
	private System.Collections.Generic.List<PlayerCharacter> _party;
	
	public override void Prepare() {
		base.Prepare();
		
		stevenBC = _gameController.leader.battleChar as StevenBC;
        _party = _gameController.party;
	}
	
    public override IEnumerator Enter() {
        Vector3 leaderPosition = healingPool.transform.position + new Vector3(0, -40, 0);
        
        var coroutineJoin = new CoroutineJoin();
        
        stevenBC.movement.CancelRunTo();
        coroutineJoin.Add(stevenBC.movement.RunTo(leaderPosition));

        var len = _party.Count;
        // Index 0 is skipped here. Follower i goes to the leader spot plus diamondNorth[i-1], so a
        // party of three uses offsets 0 and 1.
        for (int i = 1; i < len; ++i) {
        	_party[i].follow.enabled = false;
        	coroutineJoin.Add(_party[i].battleChar.movement.RunTo(leaderPosition + PartyFormation.diamondNorth[i-1]));
        }

        yield return StartCoroutine(coroutineJoin.Start(this));
                
        healingPool.animator.Play("Activate");
        GFAudioManager.instance.PlayClip(healingPoolSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);

        yield return new WaitForSeconds(1f);

        stevenBC.animator.Play("heal");
        
        for (int i = 1; i < len; ++i) {
        	_party[i].battleChar.Heal(-1);
        	_party[i].animator.Play("healed");
        }
        
        yield return new WaitForSeconds(1f);

        healingPool.animator.enabled = false;
        for (int i = 1; i < len; ++i) {
        	_party[i].follow.enabled = true;
        }
    }
    
	public override void Finish() {
		stevenBC = null;
		_party = null;
		base.Finish();
	}
}
