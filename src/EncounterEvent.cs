/*
 * Spawns an encounter's enemies into the room and runs the battle on entry. Prepare turns each
 * EnemyDefinition into a pooled BattleCharacter configured from it, adding it to
 * encounter.battleChars and to the room's sort list. Enter pauses the followers, runs the battle
 * controller over the party and this encounter, then restores music and following. Finish
 * completes the event on victory, and on escape it pools the spawned enemies and clears the list.
 * Any other result does nothing here.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class EncounterEvent : RoomEvent
{
	public Encounter encounter;

	public override void Init(GameController gameController, Room room)
	{
		base.Init(gameController, room);
		// In gauntlet levels, escape is disabled for this encounter.
		if (PlayerGameState.instance.activeLevel != null && PlayerGameState.instance.activeLevel.isGauntlet)
		{
			encounter.escapeEnabled = false;
		}
	}

	public override void Prepare()
	{
		int count = encounter.enemies.Count;
		for (int i = 0; i < count; i++)
		{
			EnemyDefinition enemyDefinition = encounter.enemies[i];
			GameObject enemyObject = ObjectPool.instance.GetObjectForType(enemyDefinition.enemyPrefab.name, false, enemyDefinition.transform.position, true);
			enemyObject.transform.parent = _room.transform;
			BattleCharacter enemy = enemyObject.GetComponent<BattleCharacter>();
			enemy.direction.direction = enemyDefinition.direction;
			// Starts the idle clip at a random frame so enemies of one type don't animate in step.
			// The integer Random.Range excludes its upper bound, so lastFrame itself is never
			// picked.
			enemy.animator.PlayFromFrame(enemy.animator.defaultClip.name, Random.Range(0, enemy.animator.defaultClip.anim.lastFrame), true);
			if (enemy.level != null)
			{
				enemy.level.SetLevel(encounter.enemies[i].level, true);
			}
			if (enemy.healthBar != null)
			{
				// Elite becomes Boss; otherwise a level above 1 becomes Yellow; otherwise Normal.
				// For example, a level-2 non-elite gets Yellow.
				if (enemy.properties.isElite)
				{
					enemy.healthBar.SetType(EnemyHealthBarType.Boss);
				}
				else if (enemy.level != null && enemy.level.level > 1)
				{
					enemy.healthBar.SetType(EnemyHealthBarType.Yellow);
				}
				else
				{
					enemy.healthBar.SetType(EnemyHealthBarType.Normal);
				}
				enemy.healthBar.RefreshPosition();
			}
			Vector3 localScale = enemy.animator.transform.localScale;
			// The definition's scale is applied to x and y only; z keeps its value.
			localScale.x = (localScale.y = encounter.enemies[i].scale);
			enemy.animator.transform.localScale = localScale;
			// A negative definition value means the prefab's own reward is used. For example, -1
			// falls back to the prefab's value, while 0 gives no XP.
			enemy.xpReward = ((enemyDefinition.xpReward < 0) ? enemyDefinition.enemyPrefab.GetComponent<BattleCharacter>().xpReward : enemyDefinition.xpReward);
			if (encounter.additionalLootDropsEnabled && enemy.lootDropper != null)
			{
				enemy.lootDropper.includeDefault = enemyDefinition.includeDefaultLootDrops;
				enemy.lootDropper.SetAdditionalItems(enemyDefinition.items, enemyDefinition.chances);
			}
			encounter.battleChars.Add(enemy);
			_room.roomMap.sortManager.sortList.Add(enemy.animator.GetComponent<Sortable>());
		}
	}

	public override IEnumerator Enter()
	{
		GFAudioManager.instance.StopById("exploreMusic");
		int count = _gameController.party.Count;
		// Index 0 is skipped. Members from index 1 stop following for the battle and resume
		// afterwards, with any leftover run cancelled first.
		for (int i = 1; i < count; i++)
		{
			_gameController.party[i].follow.enabled = false;
		}
		_gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
		yield return StartCoroutine(_gameController.battleController.BeginBattle());
		GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		for (int j = 1; j < count; j++)
		{
			_gameController.party[j].battleChar.movement.CancelRunTo();
			_gameController.party[j].follow.enabled = true;
		}
	}

	public override void Finish()
	{
		if (_gameController.battleController.battleResult == BattleResult.Victory)
		{
			base.Finish();
		}
		else if (_gameController.battleController.battleResult == BattleResult.Escape)
		{
			// The escaped enemies leave the room, so the next entry spawns the encounter once, fresh.
			for (int i = 0; i < encounter.battleChars.Count; i++)
			{
				_room.roomMap.sortManager.sortList.Remove(encounter.battleChars[i].animator.GetComponent<Sortable>());
				ObjectPool.PoolObject2(encounter.battleChars[i].gameObject, false);
			}
			encounter.battleChars.Clear();
		}
	}

	private void OnDestroy()
	{
		if (_room == null)
		{
			_room = GetComponentInParent<Room>();
		}
		if (_room != null && _room.onEnterRoomEvents.Contains(this))
		{
			_room.onEnterRoomEvents.Remove(this);
		}
		int count = encounter.enemies.Count;
		for (int i = 0; i < count; i++)
		{
			if (encounter.enemies[i] != null)
			{
				Object.DestroyImmediate(encounter.enemies[i].gameObject);
			}
		}
	}
}
