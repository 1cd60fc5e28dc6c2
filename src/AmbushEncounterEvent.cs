/*
 * Turns a room entry into a random ambush fight. Prepare runs first and decides whether to fight,
 * using the backtracking rule and a random roll, and stores the answer in doBattle. On a hit it
 * pulls each enemy of the encounter from the object pool, places and configures it, hides it, and
 * registers it with the encounter and the room's sort list. Enter runs the battle only when
 * doBattle was set, pausing party following and exploration music around it, and Finish calls the
 * base finish only in that case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmbushEncounterEvent : EncounterEvent
{
    /// <summary>
    /// Should this ambush only occur when players backtrack?
    /// </summary>
    public bool backtrackOnly;

    /// <summary>
    /// Chance of an ambush on each Prepare, compared with Random.value, which lies in 0..1; the
    /// default 0.20 gives roughly one fight in five entries.
    /// </summary>
    public float ambushChance = 0.20f;
    /// <summary>
    /// Set by Prepare and read by Enter and Finish, so Prepare must run before them on each entry.
    /// </summary>
    private bool doBattle;

    public override void Prepare()
    {
        // Reset first so that an early return carries no fight over from a previous entry.
        doBattle = false;

        //just exit if we aren't backtracking
        if (backtrackOnly && _room.entryCount == 0)
        {
            return;
        }

        //flip a coin
        if (Random.value <= ambushChance)
        {
            doBattle = true;

            //setup the encougner
            EnemyDefinition enemyDef;
            BattleCharacter enemy;

            // Multiplies each enemy's local x; -1 mirrors the layout about the parent's origin.
            int dirOffsetSign = 1;

            //if your flip you should respawn on the opposite side that your
            //normally would
            Direction battleDirection = Direction.Null;

            // When the party arrives on the side the enemies would hold, the enemies move to the
            // opposite side and face back toward the party. For example, waypoint East with
            // enemySide East gives enemySide West, an enemy at local x 3 is placed at -3, and it
            // faces East.
            if (_gameController.curRoomWaypoint.side == Direction.East && encounter.enemySide == Direction.East)
            {
                encounter.enemySide = Direction.West;
                dirOffsetSign = -1;
                battleDirection = Direction.East;

            }
            else if (_gameController.curRoomWaypoint.side == Direction.West && encounter.enemySide == Direction.West)
            {
                encounter.enemySide = Direction.East;
                dirOffsetSign = -1;
                battleDirection = Direction.West;
            }

            int enemiesLen = encounter.enemies.Count;
            Vector3 offset;
            for (int i = 0; i < enemiesLen; i++)
            {
                enemyDef = encounter.enemies[i];

                enemy = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(enemyDef.enemyPrefab.name);
                enemy.transform.parent = _room.transform;

                offset = enemyDef.transform.localPosition;
                offset.x *= dirOffsetSign;

                enemyDef.transform.localPosition = offset;

                if (battleDirection != Direction.Null)
                {
                    enemyDef.direction = battleDirection;
                }

                //add level
                if (enemy.level != null)
                {
                    enemy.level.SetLevel(encounter.enemies[i].level);
                }

                // Elite takes precedence over level: an elite at level 3 still gets the Boss bar,
                // a non-elite at level 2 gets Yellow, and level 1 or no level component gets
                // Normal.
                if (enemy.healthBar != null)
                {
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

                Vector3 s = enemy.animator.transform.localScale;
                s.x = s.y = encounter.enemies[i].scale;
                enemy.animator.transform.localScale = s;

                //set its xp value
                enemy.xpReward = enemyDef.xpReward < 0 ? enemyDef.enemyPrefab.GetComponent<BattleCharacter>().xpReward : enemyDef.xpReward;

                if (encounter.additionalLootDropsEnabled && enemy.lootDropper != null)
                {
                    enemy.lootDropper.includeDefault = enemyDef.includeDefaultLootDrops;
                    enemy.lootDropper.SetAdditionalItems(enemyDef.items, enemyDef.chances);
                }

                //add it to the battle_chars list for future ref
                enemy.transform.localPosition = enemyDef.transform.localPosition;
                enemy.direction.direction = enemyDef.direction;
                enemy.gameObject.SetActive(false);

                encounter.battleChars.Add(enemy);

                _room.roomMap.sortManager.sortList.Add(enemy.animator.GetComponent<Sortable>());
            }
        }
    }

    public override IEnumerator Enter()
    {
        if (doBattle)
        {
            GFAudioManager.instance.StopById("exploreMusic");
            //turn off all the character's AI controllers
            int len = _gameController.party.Count;
            // The loop starts at 1, so party[0] keeps its follow component untouched while the
            // others stop following during the battle.
            for (int i = 1; i < len; i++)
            {
                _gameController.party[i].follow.enabled = false;
            }

            // Only the PreparingForBattle state is supplied, mapped to the ambush version.
            Dictionary<BattleState, IBattleState> states = new Dictionary<BattleState, IBattleState>
            {
                {BattleState.PreparingForBattle, new PreparingForAmbushState()}
            };

            _gameController.battleController.Init(_gameController.party, encounter, _gameController, states);
            // Waits for the whole battle to end before music and following are restored.
            yield return StartCoroutine(_gameController.battleController.BeginBattle());

            GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1.0f, true, 0.0f, 0, GFAudioManager.MUSIC_GROUP);

            //turn back on all ai controllers
            for (int i = 1; i < len; i++)
            {
                // Any pending run-to move left from the battle is cancelled before following
                // resumes.
                _gameController.party[i].battleChar.movement.CancelRunTo();
                _gameController.party[i].follow.enabled = true;
            }
        }
    }

    public override void Finish()
    {
        if (doBattle)
        {
            base.Finish();
        }
    }
}
