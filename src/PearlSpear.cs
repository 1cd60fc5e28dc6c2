/*
 * Moves a projectile in a straight line and reports enemies it touches. While checkForHits is set,
 * Update advances it along angle in radians. It deactivates the projectile once its lifetime runs
 * out. Each frame it scans the HitTargets layer for a living Enemy-tagged character not yet hit.
 * Deactivation clears state and raises Death.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PearlSpear : MonoBehaviour
{
	public tk2dSprite sprite;
	public float angle;
	public float speed;
	public float maxDistance;
	public float detectionRadius = 4f;
	
	private float life;
	/// <summary>
	/// Characters already hit during this activation, so each is reported at most once.
	/// </summary>
	private List<BattleCharacter> targetsHit = new List<BattleCharacter>();
	private bool _checkForHits;
	
	public event Action<BattleCharacter> TargetHit;
	public event Action<BattleCharacter, PearlSpear> TargetHitSpear;
	public event Action<PearlSpear> Death;
	
	void OnEnable()
	{
		targetsHit.Clear();
		// Lifetime is the travel time to maxDistance, e.g. 200 / 100 = 2 seconds. A speed of 0
		// when enabled gives -1, which means no limit, so speed must be set before enabling.
		life = speed > 0 ? maxDistance / speed : -1f;
	}
	
	void OnDisable()
	{
		_checkForHits = false;
		targetsHit.Clear();
		angle = speed = 0;
		
		OnDeath();
	}
	
	void Update()
	{
		if(!_checkForHits)
		{
			return;
		}
		
		
		if(life > 0)
		{
			life -= Time.deltaTime;
			if(life <= 0)
			{
				gameObject.SetActive(false);
				return;
			}
		}
		
		if(speed > 0)
		{
			Vector3 newPos = transform.position;
			newPos.x += Mathf.Cos(angle) * (speed * Time.deltaTime);
			newPos.y += Mathf.Sin(angle) * (speed * Time.deltaTime);
			transform.position = newPos;
		}
		
		
		Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), detectionRadius, 1 << LayerMask.NameToLayer("HitTargets"));
		HitTarget hitTarget = null;
		BattleCharacter target = null;
		// At most one new target is reported per frame, because the loop stops at the first match.
		for(int i = 0, count = colliders.Length; i < count; i++)
		{
			hitTarget = colliders[i].GetComponent<HitTarget>();
			if(hitTarget != null && hitTarget.battleCharacter.tag.Equals("Enemy") && !targetsHit.Contains(hitTarget.battleCharacter) && !hitTarget.battleCharacter.stats.isDead)
			{
				target = hitTarget.battleCharacter;
				targetsHit.Add(target);
				break;
			}
		}
		
		if(target != null)
		{
			OnTargetHit(target);
		}
	}
	
	protected void OnTargetHit(BattleCharacter battleCharacter)
	{
		if(TargetHit != null)
		{
			TargetHit(battleCharacter);
		}
		if(TargetHitSpear != null)
		{
			TargetHitSpear(battleCharacter, this);
		}
	}
	
	protected void OnDeath()
	{
		if(Death != null)
		{
			Death(this);
		}
	}
	
	public bool checkForHits
	{
		get {return _checkForHits;}
		set
		{
			if(value == _checkForHits) {return;}
			
			_checkForHits = value;
		}
	}
}
