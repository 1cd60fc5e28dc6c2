/*
 * Stages the red boss fight as a room event. Awake turns fractional health thresholds into
 * hit-point floors and builds three phases of battle-state overrides. Prepare takes the boss from
 * the object pool and hooks its damage event. The Enter coroutine then scripts the intro, the
 * transformation and two conversations, and hands the current phase to the battle controller.
 * During battle, HandleDamageDealt holds the boss at the current phase's floor, and NextState
 * swaps in the next phase's states or, after the last phase, the default ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class RedBossEvent : RoomEvent
{
    public EnemyDefinition bossDefinition;
    public Encounter encounter;
    public Conversation conversationPart1;
    public Conversation conversationPart2;

    public List<Conversation> battleConversations;
    public List<Conversation> postConversations;
    /// <summary>
    /// Fractions of the boss prefab's calculated hit points, one per phase; Awake reads the first
    /// three.
    /// </summary>
    public List<float> healthThresholds;

    public AudioClip introSound;
    public AudioClip transformSound;
    public AudioClip bossMusic;

    /// <summary>
    /// Frame numbers of the transform clip on which HandleOnEnterFrame flashes the screen white.
    /// </summary>
    public List<int> flashFrames;

    /// <summary>
    /// Hit-point floors derived from healthThresholds and indexed by battleStateIndex, so each
    /// phase has its own floor.
    /// </summary>
    private List<int> _healthThresholds;

    /// <summary>
    /// One override dictionary per boss phase; battleStateIndex picks the one in use.
    /// </summary>
    private List<Dictionary<BattleState, IBattleState>> battleStates;
    private int battleStateIndex;

    private RedBossBC _redBoss;
    private StevenBC _steven;
    private List<PlayerCharacter> _players;
    private Shaker _cameraShaker;

    private bool _done = false;

    /// <summary>
    /// Set in Awake only during play mode; the last instance to wake replaces any earlier one.
    /// </summary>
    private static RedBossEvent _instance;
    public static RedBossEvent instance
    {
        get
        {
            return _instance;
        }
    }

    public bool done
    {
        get
        {
            return _done;
        }
    }

    private void Awake()
    {
        // Because of ExecuteInEditMode, Awake also runs in the editor; setup happens only in play
        // mode, so _instance and the phase lists stay unset there.
        if (!Application.isPlaying)
            return;
        
        _instance = this;

        _healthThresholds = new List<int>();
        var count = healthThresholds.Count;
        for (var i = 0; i < count; ++i)
        {
            // Rounds up: a prefab with 301 calculated hit points and a fraction of 0.5 gives
            // 150.5, which becomes a floor of 151.
            _healthThresholds.Add(Mathf.CeilToInt(bossDefinition.enemyPrefab.GetComponent<BattleCharacter>().stats.calculatedHitPoints * healthThresholds[i]));
        }

        // Needs at least five battleConversations, three postConversations and three thresholds.
        // Each phase replaces only the WaitingForEnemyTurn and SelectingAction states. The last
        // phase passes three conversations, three item names and true, where the first two pass
        // one of each and false.
        battleStates = new List<Dictionary<BattleState, IBattleState>>(){
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.WaitingForEnemyTurn, new RedBossWaitingForEnemyTurnState(new List<Conversation>(){battleConversations[0]}, postConversations[0], _healthThresholds[0], new List<string>(){"item_5"}, false)},
                { BattleState.SelectingAction, new RedBossSelectingActionState(new List<Conversation>(){battleConversations[0]}, postConversations[0], _healthThresholds[0], new List<string>(){"item_5"}, false) },
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.WaitingForEnemyTurn, new RedBossWaitingForEnemyTurnState(new List<Conversation>(){battleConversations[1]}, postConversations[1], _healthThresholds[1], new List<string>(){"item_4"}, false)},
                { BattleState.SelectingAction, new RedBossSelectingActionState(new List<Conversation>(){battleConversations[1]}, postConversations[1], _healthThresholds[1], new List<string>(){"item_4"}, false) },
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.WaitingForEnemyTurn, new RedBossWaitingForEnemyTurnState(new List<Conversation>(){battleConversations[2], battleConversations[3], battleConversations[4]}, postConversations[2], _healthThresholds[2], new List<string>(){"item_4", "item_7", "item_19"}, true)},
                { BattleState.SelectingAction, new RedBossSelectingActionState(new List<Conversation>(){battleConversations[2], battleConversations[3], battleConversations[4]}, postConversations[2], _healthThresholds[2], new List<string>(){"item_4", "item_7", "item_19"}, true) },
            }
        };
        battleStateIndex = 0;
    }

    public override void Init(GameController gameController, Room room)
    {
        base.Init(gameController, room);

        _cameraShaker = GameCamera.instance.screenShaker;
        _done = false;
    }

    public override void Prepare()
    {
        GFAudioManager.instance.FadeTo("exploreMusic", 0.25f, 2.0f);

        // Detaching from the boss used before keeps a repeated Prepare from leaving the handler on
        // an old pooled instance.
        if (_redBoss != null)
            _redBoss.DamageDealt -= HandleDamageDealt;
        // The pooled boss takes its facing and position from bossDefinition, then joins the room's
        // sort list and the encounter's battle characters.
        _redBoss = ObjectPool.instance.GetObjectByComponent<RedBossBC>(bossDefinition.enemyPrefab.name, false);
        _redBoss.transform.parent = _room.transform;
        _redBoss.direction.direction = bossDefinition.direction;
        _redBoss.transform.position = bossDefinition.transform.position;
        _redBoss.DamageDealt += HandleDamageDealt;

        _steven = _gameController.leader.battleChar as StevenBC;
        _players = _gameController.party;

        _room.roomMap.sortManager.sortList.Add(_redBoss.sortable);
        encounter.battleChars.Add(_redBoss);
    }

    private void HandleDamageDealt(int amount, bool blocked)
    {
        // Any hit that takes the boss to or below the current floor leaves it exactly at the floor
        // and invincible; with a floor of 151, a hit down to 120 resets hit points to 151.
        if(_redBoss.stats.hitPoints <= _healthThresholds[battleStateIndex])
        {
            _redBoss.stats.hitPoints = _healthThresholds[battleStateIndex];
            _redBoss.properties.isInvincible = true;
        }
    }

    public override IEnumerator Enter()
    {
        GFAudioManager.instance.FadeOut("exploreMusic", 2.0f);

        //Pause follower AI
        var len = GameController.instance.party.Count;
        // Index 0 is skipped, so only the other members' follow behaviour is paused here and
        // restored after the battle.
        for (int i = 1; i < len; ++i)
        {
            GameController.instance.party[i].follow.enabled = false;
        }

        //Move players into position
        var leaderPosition = GameController.instance.curRoom.transform.position + new Vector3(encounter.enemySide == Direction.East ? -180f : 180f, -45f, 0f);
        // The leader stands 180 units from the room centre on the side away from the enemies and
        // 45 units below it; when enemies are on the west, the formation offsets are mirrored on
        // x.
        var offsetModifier = Vector3.one;
        if (encounter.enemySide == Direction.West)
        {
            offsetModifier.x = -1f;
        }

        var join = new CoroutineJoin();
        GameController.instance.leader.battleChar.movement.CancelRunTo();
        // CancelRunTo before each RunTo drops any run that is already in progress.
        join.Add(GameController.instance.leader.battleChar.movement.RunTo(leaderPosition, encounter.enemySide));

        len = GameController.instance.partyBC.Count;
        for (var i = 1; i < len; ++i)
        {
            GameController.instance.partyBC[i].movement.CancelRunTo();
            // Formation offsets begin at index 0 for the second party member, hence i - 1.
            join.Add(GameController.instance.partyBC[i].movement.RunTo(leaderPosition + Vector3.Scale(BattleController.instance.partyFormation.offsets[i - 1], offsetModifier), encounter.enemySide));
        }
        // The joined runs are started but not awaited, so the party moves during the following
        // two-second wait.
        StartCoroutine(join.Start(this));

        //Wait for other stuff
        yield return new WaitForSeconds(2.0f);

        //Shake Camera
        GFAudioManager.instance.PlayClip(introSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        _cameraShaker.StartShaking(new Vector3(4f, 4f, 0f), false);

        yield return new WaitForSeconds(1.4f);

        //Boss Intro Anim
        _redBoss.gameObject.SetActive(true);
        _redBoss.animator.Play("centi_intro", false, true, false);

        var anim = _redBoss.animator.currentAnim;

        // The intro is timed by animation frames: the shake stops at 38, the zoom starts at 57, a
        // second shake runs from the end of the zoom to frame 85, and the music waits for the clip
        // to end.
        while (anim.currentFrame < 38)
            yield return null;

        _cameraShaker.StopShake();

        while (anim.currentFrame < 57) //action frame
            yield return null;

        //Zoom camera
        var tween = HOTween.To(GameCamera.instance, anim.frameDuration * 7, new TweenParms().Prop("zoom", 0.8f).Ease(EaseType.EaseInOutSine));
        yield return StartCoroutine(tween.WaitForCompletion());

        _cameraShaker.StartShaking(false);

        while (anim.currentFrame < 85)
            yield return null;

        _cameraShaker.StopShake();

        while (anim.isPlaying)
            yield return null;

        GFAudioManager.instance.PlayClip(bossMusic, "battle_music", 1f, true, 0.2f, 0, GFAudioManager.MUSIC_GROUP);

        //SetBattleReady after animation
        len = _players.Count;
        for (var i = 0; i < len; ++i)
        {
            _players[i].battleChar.PlayActivate();
        }
        GFAudioManager.instance.PlayClip("sfx_battle_team_activate", 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        
        // Plays one randomly chosen draw-weapon voice clip when the encounter lists any.
        if (encounter.drawWeaponVOSounds.Count > 0)
            GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + encounter.drawWeaponVOSounds[UnityEngine.Random.Range(0, encounter.drawWeaponVOSounds.Count)], GFAudioManager.SFX_GROUP, "");
        
        yield return new WaitForSeconds(2.0f);

        if(conversationPart1 != null)
            yield return StartCoroutine(DialogueTree.Play(conversationPart1));
        
        yield return new WaitForSeconds(0.5f);

        //Transformation begins
        var glow = ObjectPool.instance.GetObjectForType("RedBoss_StevenGlow", false, _steven.transform.position + new Vector3(-2f, 22f, 0f), true);

        _redBoss.animator.Play("centi_transform", false, true, false);
        anim = _redBoss.animator.currentAnim;
        // Subscribed only for the transform clip and removed once it ends, so the flashes fire
        // only during the transformation.
        anim.OnEnterFrame += HandleOnEnterFrame;

        _cameraShaker.StartShaking(new Vector3(2f, 2f, 0f), true);
        GFAudioManager.instance.PlayClip(transformSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

        yield return new WaitForSeconds(1.25f);

        //Steven shoot prism
        var prismSprite = ObjectPool.instance.GetObjectForType("GameSpriteSprite", false, _steven.center, true).GetComponent<tk2dTintAdapter>();
        prismSprite.sprite.SetSprite("item_prism");
        prismSprite.sprite.renderer.sortingLayerName = "Character";
        prismSprite.sprite.SortingOrder = _steven.animator.sortingOrder - 1;
        prismSprite.sprite.scale = new Vector3(1.3f, 1.3f, 1);

        // Relative tween: the prism rises 50 units from Steven's centre.
        tween = HOTween.To(prismSprite.transform, 1f, new TweenParms().Prop("position", new Vector3(0f, 50f, 0f), true).Ease(EaseType.EaseInOutSine));
        yield return StartCoroutine(tween.WaitForCompletion());

        yield return new WaitForSeconds(0.25f);

        // The prism moves to the Effects layer, then flies to 52 units in front of the boss along
        // its facing and 45 units up. This tween is not awaited; the coroutine waits for frame 100
        // instead.
        prismSprite.renderer.sortingLayerName = "Effects";

        tween = HOTween.To(prismSprite.transform, 1.5f, new TweenParms().Prop("position", _redBoss.transform.position + new Vector3(52f * _redBoss.direction.directionVector.x, 45f, 0f)).Ease(EaseType.EaseInOutSine));

        while (anim.currentFrame < 100)
            yield return null;

        //transition

        (_redBoss.animator as AEAnimationControllerTk2dNew).tintColor = new Color(1, 1, 1, 0f);
        // The boss and the prism fade in from transparent over fifteen frames together; only the
        // boss tween is awaited.
        tween = HOTween.To(_redBoss.animator, anim.frameDuration * 15, new TweenParms().Prop("tintColor", Color.white));

        prismSprite.tintColor = new Color(1, 1, 1, 0f);
        HOTween.To(prismSprite, tween.duration, new TweenParms().Prop("tintColor", Color.white));
        // Set while the transform clip is still playing, so the boss falls back to the battle idle
        // clip when it ends.
        _redBoss.animator.defaultClip = _redBoss.animator.GetClipByName("idle_battle");

        yield return StartCoroutine(tween.WaitForCompletion());

        //poooool
        prismSprite.tintColor = Color.clear;
        // Tint and scale are reset before pooling, so the reused sprite starts clear and at normal
        // scale.
        prismSprite.sprite.scale = Vector3.one;
        ObjectPool.PoolObject2(prismSprite.gameObject, false);
        prismSprite = null;

        while (anim.isPlaying)
            yield return null;

        //RedBoss enter battle
        anim.OnEnterFrame -= HandleOnEnterFrame;
        _cameraShaker.intensityDecay = 0.95f;

        ObjectPool.PoolObject2(glow, false);

        tween = HOTween.To(_redBoss.animator, 0.75f, new TweenParms().Prop("tintColor", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseInSine));
        // Both tweens last 0.75 seconds, so waiting on the zoom also covers the boss fade-out.
        tween = HOTween.To(GameCamera.instance, 0.75f, new TweenParms().Prop("zoom", 1f).Ease(EaseType.EaseInOutSine));
        yield return StartCoroutine(tween.WaitForCompletion());

        yield return new WaitForSeconds(1.0f);

        if(conversationPart2 != null)
            yield return StartCoroutine(DialogueTree.Play(conversationPart2));

        // The battle starts with the phase chosen by battleStateIndex, which NextState advances
        // during the fight.
        _gameController.battleController.Init(_gameController.party, encounter, _gameController, battleStates[battleStateIndex], false);

        yield return StartCoroutine(_gameController.battleController.BeginBattle());

        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0.0f, 0, GFAudioManager.MUSIC_GROUP);

        //Restore follower AI
        for (int i = 1; i < len; ++i)
        {
            _gameController.party[i].follow.enabled = true;
        }
    }

    private void HandleOnEnterFrame(int frame)
    {
        // Each listed frame gives a 0.1-second white flash.
        if (flashFrames.Contains(frame))
            GameCamera.instance.screenFlasher.FlashScreen(0.1f, Color.white, true);
    }

    private void OnDestroy()
    {
        // The room may not be set when OnDestroy runs, so it is looked up among the parents before
        // the event removes itself from the room's list.
        if (_room == null)
            _room = GetComponentInParent<Room>();
        if (_room != null && _room.onEnterRoomEvents.Contains(this))
            _room.onEnterRoomEvents.Remove(this);
        if (_redBoss != null)
            _redBoss.DamageDealt -= HandleDamageDealt;

        // The boss definition object is destroyed along with this event.
        if (bossDefinition != null)
            DestroyImmediate(bossDefinition.gameObject);
    }

    public void NextState()
    {
        battleStateIndex++;
        // Past the last phase, the battle falls back to the default states.
        if(battleStateIndex < battleStates.Count)
        {
            _gameController.battleController.SetBattleState(battleStates[battleStateIndex]);
        }
        else
        {
            _gameController.battleController.SetDefaultBattleStates();
        }
    }

    public void Done()
    {
        // Only sets the flag exposed through done.
        _done = true;
    }
}
