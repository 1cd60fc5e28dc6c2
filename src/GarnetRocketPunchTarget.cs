using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A crosshair of Garnet's rocket punch. Once started it sweeps a figure eight over the enemy side around
/// where it was placed; the enemy under it (centre within hitRadius) is its current target and is shown by
/// the highlight colour. Stop freezes it with whatever it is over, which the fist then flies to.
/// </summary>
public class GarnetRocketPunchTarget : MonoBehaviour
{
	#region Fields

	public tk2dSprite targetSprite;
	/// <summary>
	/// Turns of the sweep per second.
	/// </summary>
	public float speed = 0.35f;
	public float rangeX = 70f;
	public float rangeY = 35f;
	public float hitRadius = 22f;
	public Color idleColor = Color.white;
	public Color highlightColor = Color.red;
	public AudioClip lockSound;

	private Vector3 _origin;
	private float _time;
	private bool _isMoving;
	private BattleCharacter _curTarget;

	#endregion

	#region Properties

	/// <summary>
	/// The living enemy under the crosshair, or null.
	/// </summary>
	public BattleCharacter curTarget
	{
		get { return _curTarget; }
	}

	#endregion

	#region Custom Methods

	void Awake()
	{
		if(targetSprite == null)
		{
			targetSprite = GetComponentInChildren<tk2dSprite>();
		}
	}

	/// <summary>
	/// Starts the sweep around the current position.
	/// </summary>
	public void Start()
	{
		_origin = transform.position;
		_time = 0f;
		_isMoving = true;
		RefreshTarget();
	}

	/// <summary>
	/// Freezes the crosshair and keeps its current target.
	/// </summary>
	public void Stop()
	{
		if(!_isMoving)
		{
			return;
		}

		_isMoving = false;
		RefreshTarget();
		GFAudioManager.instance.PlayClip(lockSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		Debug.Log("Rocket punch target: " + (_curTarget != null ? _curTarget.name : "none"));
	}

	void Update()
	{
		if(!_isMoving)
		{
			return;
		}

		_time += Time.deltaTime;
		float angle = _time * speed * Mathf.PI * 2f;
		transform.position = _origin + new Vector3(Mathf.Sin(angle) * rangeX, Mathf.Sin(angle * 2f) * rangeY, 0f);
		RefreshTarget();
	}

	void OnDisable()
	{
		_isMoving = false;
		_curTarget = null;
	}

	/// <summary>
	/// Picks the nearest living, targetable enemy whose centre is within hitRadius of the crosshair.
	/// </summary>
	private void RefreshTarget()
	{
		_curTarget = null;

		if(BattleController.instance != null)
		{
			Vector2 position = new Vector2(targetSprite.transform.position.x, targetSprite.transform.position.y);
			float bestDistance = hitRadius;
			List<BattleCharacter> enemies = BattleController.instance.enemies;
			for(int i = 0; i < enemies.Count; i++)
			{
				BattleCharacter enemy = enemies[i];
				if(enemy == null || enemy.stats.isDead || !enemy.properties.isTargetable)
				{
					continue;
				}

				float distance = Vector2.Distance(position, new Vector2(enemy.center.x, enemy.center.y));
				if(distance <= bestDistance)
				{
					bestDistance = distance;
					_curTarget = enemy;
				}
			}
		}

		targetSprite.color = _curTarget != null ? highlightColor : idleColor;
	}

	#endregion
}
