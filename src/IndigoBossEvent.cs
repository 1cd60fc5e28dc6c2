/*
 * Scripted boss intro for the Indigo encounter. Prepare takes a small scorpion, a dialogue box and
 * the multi-part boss from the object pool, places them, and adds the boss parts to the encounter.
 * Enter plays three conversations around a timed intro with rumble, screen shake, cinema bars, a
 * slide-in tween and a camera zoom keyed to animation frames, then runs the battle. Finish grants
 * the indigo light and returns the boss to the pool. Init must run before Prepare, and Prepare
 * before Enter, because each uses references the earlier one sets.
 */
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class IndigoBossEvent : RoomEvent {
    public EnemyDefinition bossDefinition;
    public AudioClip rumbleSound;
    public AudioClip introSound;
    public AudioClip battleMusic;
    public Vector3 rumbleIntensity = new Vector3(0f, 3f, 0f);
    public Vector3 cameraShakeIntensity = new Vector3(0f, 3f, 0f);
    /// <summary>
    /// Intro animation frame on which the roar rumble and shake start; the camera zoom begins three
    /// frames earlier.
    /// </summary>
    public int roarFrame = 32;
    public float cameraZoomFactor = 1.1f;
    /// <summary>
    /// Added to the camera position for the zoom-in and subtracted again for the zoom-out.
    /// </summary>
    public Vector3 cameraOffset = new Vector3(20, 0, 0);

    public Conversation part1, part2, part3;
    public Encounter encounter;

    private BattleCharacter _tinyScorpion;
    private DialogueTree _dialogueTree;
    private BattleCharacterMulti _indigoBoss;
    private IndigoBossBody _indigoBossBody;
    private GameCamera _gameCamera;
    private Shaker _cameraShaker;
    private CinemaBars _cinemaBars;

    /// <summary>
    /// Caches the camera, its shaker and the cinema bars from their singletons; Enter relies on
    /// these being set.
    /// </summary>
    public override void Init(GameController gameController, Room room) {
        base.Init(gameController, room);
        
        _gameCamera = GameCamera.instance;
        _cameraShaker = GameCamera.instance.screenShaker;
        _cinemaBars = GUICamera.instance.cinemaBars;
    }
    
    public override void Prepare() {
        GFAudioManager.instance.FadeTo("exploreMusic", 0.25f, 2);

        // this little bastard is your friend
        _tinyScorpion = ObjectPool.instance.GetObjectForType("IndigoScorpion", false, default(Vector3), true).GetComponent<BattleCharacter>();
        _tinyScorpion.transform.parent = _room.transform;
        // The scorpion stands 5 units below the boss spot and is shrunk to 75% until the boss
        // arrives, when its scale is reset before it goes back to the pool.
        _tinyScorpion.transform.position = bossDefinition.transform.position + new Vector3(0f, -5f, 0f);
        _tinyScorpion.direction.direction = bossDefinition.direction;
        _tinyScorpion.animator.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        
        // we need a little box to print all our words in
        _dialogueTree = ObjectPool.instance.GetObjectForType("DialogueTree", false, default(Vector3), false).GetComponent<DialogueTree>();
        _dialogueTree.transform.parent = GUICamera.instance.anchorLowerCenter;
        _dialogueTree.transform.localPosition = Vector3.zero;

        // and the bad guy
        _indigoBoss = ObjectPool.instance.GetObjectForType(bossDefinition.enemyPrefab.name, false, default(Vector3), false).GetComponent<BattleCharacterMulti>();
        _indigoBoss.transform.parent = _room.transform;
        _indigoBossBody = _indigoBoss.battleCharacters[0] as IndigoBossBody;
        _indigoBossBody.direction.direction = bossDefinition.direction;
        // Registered for depth sorting here and unregistered in Finish.
        _room.roomMap.sortManager.sortList.Add(_indigoBossBody.animator.GetComponent<Sortable>());
        // Starts 300 units to the right of its spot; Enter tweens it back onto bossDefinition's
        // position.
        _indigoBoss.transform.position = bossDefinition.transform.position + new Vector3(300f, 0f, 0f);
        
        // and put him in our battle
        encounter.battleChars.AddRange(_indigoBoss.battleCharacters);
    }

    public override IEnumerator Enter() {
        _dialogueTree.gameObject.SetActive(true);
        yield return StartCoroutine(_dialogueTree.PlayConversation(part1));
        GFAudioManager.instance.FadeOut("exploreMusic", 0.5f);
        yield return new WaitForSeconds(0.5f);
        // Looped under the id bossRumble so StopById can end it later; the same id is reused for
        // the roar rumble.
        GFAudioManager.instance.PlayClip(rumbleSound, "bossRumble", 1.0f, true, 0f, 128, GFAudioManager.SFX_GROUP);
        _cameraShaker.StartShaking(rumbleIntensity);
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(_dialogueTree.PlayConversation(part2));
        GFAudioManager.instance.PlayClip(introSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        yield return new WaitForSeconds(0.5f);
        
        // Party size is read once and reused when following is switched back on after the battle;
        // index 0's follow is never touched.
        var len = _gameController.party.Count;
        for (int i = 1; i < len; ++i) {
        	_gameController.party[i].follow.enabled = false;
        }
        
        _cinemaBars.Show();
        yield return new WaitForSeconds(_cinemaBars.duration);
        
        _cameraShaker.StopShake();
        _cameraShaker.StartShaking(cameraShakeIntensity);
        
        yield return new WaitForSeconds(0.5f);
        
        _indigoBoss.gameObject.SetActive(true);
        _indigoBossBody.PlayIntro();
        var anim = _indigoBossBody.animator.currentAnim;
        // The slide-in lasts 16 intro frames, so with a frameDuration of 0.05 s it takes 0.8 s at
        // linear speed.
        var tween = HOTween.To(_indigoBoss.transform, anim.frameDuration * 16,
            new TweenParms().Prop("position", bossDefinition.transform.position)
            .Ease(EaseType.Linear));

        while (!tween.isComplete) {
            yield return null;
        }
        
        _indigoBossBody.healthBar.RefreshPosition();
        GFAudioManager.instance.StopById("bossRumble");
        // Scale goes back to full before pooling, so the pooled scorpion is not left at 75%.
        _tinyScorpion.animator.transform.localScale = new Vector3(1f, 1f, 1f);
        ObjectPool.PoolObject2(_tinyScorpion.gameObject, false);
        // Spawned at the boss spot with a sorting order one below the boss body, so it draws
        // behind it.
        var particleSorter = ObjectPool.instance.GetObjectForType("Indigo_NPC_Death_Particle", false, bossDefinition.transform.position, true).GetComponent<ParticleSorter>();
        particleSorter.sortingOrder = _indigoBossBody.animator.sortingOrder - 1;
        _cameraShaker.StopShake();
        
        while (anim.currentFrame < roarFrame - 3) {
            yield return null;
        }

        // Zoom time covers the frames left until the roar. At frame 29 with roarFrame 32 it is 3 ×
        // frameDuration, at frame 31 only one, so the zoom ends on the roar frame either way.
        var zoomTime = (roarFrame - anim.currentFrame) * anim.frameDuration;
        var newPos = _gameCamera.position + cameraOffset;
        HOTween.To(_gameCamera, zoomTime, new TweenParms().Prop("zoom", cameraZoomFactor).Ease(EaseType.EaseOutSine));
        HOTween.To(_gameCamera, zoomTime, new TweenParms().Prop("position", newPos).Ease(EaseType.EaseOutSine));
        
        while (anim.currentFrame < roarFrame) {
            yield return null;
        }

        GFAudioManager.instance.PlayClip(rumbleSound, "bossRumble", 1.0f, true, 0f, 128, GFAudioManager.SFX_GROUP);
        _cameraShaker.StartShaking(false);
        
        while (anim.currentFrame < 62) {
            yield return null;
        }
        
        _cameraShaker.StopShake();
        GFAudioManager.instance.StopById("bossRumble");
        
        while (anim.isPlaying) {
            yield return null;
        }

        // Subtracting cameraOffset from the current position moves the camera back by the same
        // amount it moved in, over the same zoomTime.
        newPos = _gameCamera.position - cameraOffset;
        HOTween.To(_gameCamera, zoomTime, new TweenParms().Prop("zoom", 1f).Ease(EaseType.EaseOutSine));
        HOTween.To(_gameCamera, zoomTime, new TweenParms().Prop("position", newPos).Ease(EaseType.EaseOutSine));
        
        _cinemaBars.Hide();

        GFAudioManager.instance.PlayClip(battleMusic, "battle_music", 1.0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);

        yield return new WaitForSeconds(0.2f);
        
        yield return StartCoroutine(_dialogueTree.PlayConversation(part3));
        
        // The battle coroutine is awaited, so music and following are restored only after it ends.
        _gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
        yield return StartCoroutine(_gameController.battleController.BeginBattle());
        
        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1.0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
        for (int i = 1; i < len; ++i) {
        	_gameController.party[i].follow.enabled = true;
        }
    }

    /// <summary>
    /// After base.Finish, this grants the indigo light, unlocks an achievement, removes the boss
    /// body from sorting, pools the boss object and clears both boss references.
    /// </summary>
    public override void Finish() {
        base.Finish();
        PlayerGameState.instance.AddLight(CharacterColor.Indigo, true);
        SocialSystem.UnlockAchievementId("SUATL_onedownabunchtogo");
        _room.roomMap.sortManager.sortList.Remove(_indigoBossBody.animator.GetComponent<Sortable>());
        ObjectPool.PoolObject2(_indigoBoss.gameObject, false);
        _indigoBoss = null;
        _indigoBossBody = null;
    }

    /// <summary>
    /// Runs in the editor too because of ExecuteInEditMode. It finds the room from the parent when
    /// Init never set it, unregisters this event from the room's enter events, and destroys the
    /// bossDefinition object immediately.
    /// </summary>
    void OnDestroy() {
        if (_room == null) {
            _room = GetComponentInParent<Room>();
        }
        
        if (_room != null && _room.onEnterRoomEvents.Contains(this)) {
            _room.onEnterRoomEvents.Remove(this);
        }
        
        if (bossDefinition != null) {
            DestroyImmediate(bossDefinition.gameObject);
        }
    }
}
