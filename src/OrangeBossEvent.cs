/*
 * Scripted intro for the Orange boss encounter. Prepare takes the boss from the object pool,
 * places it on bossDefinition's spot, registers it for depth sorting and adds it to the encounter.
 * Enter fades out exploration music, shows cinema bars and shakes the screen for approaching
 * steps. It then plays the intro animation while a frame handler and frame waits drive sound and
 * shake. After that it starts the battle and restores music and following. Finish grants the
 * orange light.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class OrangeBossEvent : RoomEvent {
    public EnemyDefinition bossDefinition;
    public AudioClip walkSound;
    public AudioClip roarSound;
    public AudioClip battleMusic;
    public int numPreSteps = 2;
    public Vector3 stepIntensity = new Vector3(0f, 4f, 0f);
    public Vector3 roarIntensity = new Vector3(0f, 3f, 0f);
    public Vector3 stompIntensity = new Vector3(0f, 10f, 0f);
    /// <summary>
    /// Intro frames that each trigger a short step shake through HandleOnEnterFrame.
    /// </summary>
    public List<int> stepFrames = new List<int>{25, 55, 85, 115};
    public int roarStartFrame = 151;
    public int roarEndFrame = 194;
    public int stompFrame = 200;
    /// <summary>
    /// Applied as the shaker's intensityDecay once the stomp shake starts.
    /// </summary>
    public float stompShakeDecay = 0.97f;
    
    public Encounter encounter;

    private BattleCharacter _orangeBoss;
    private Shaker _cameraShaker;
    private CinemaBars _cinemaBars;

    public override void Init(GameController gameController, Room room) {
        base.Init(gameController, room);
        _cameraShaker = GameCamera.instance.screenShaker;
        _cinemaBars = GUICamera.instance.cinemaBars;
    }
    
    public override void Prepare() {
        _orangeBoss = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(bossDefinition.enemyPrefab.name);
        _orangeBoss.transform.parent = _room.transform;
        _orangeBoss.direction.direction = bossDefinition.direction;
        _orangeBoss.transform.position = bossDefinition.transform.position;
        _room.roomMap.sortManager.sortList.Add(_orangeBoss.animator.GetComponent<Sortable>());
        encounter.battleChars.Add(_orangeBoss);
    }

    public override IEnumerator Enter() {
        GFAudioManager.instance.FadeOut("exploreMusic", 2.0f);
        yield return new WaitForSeconds(1f);
        
        _cinemaBars.Show();
        yield return new WaitForSeconds(_cinemaBars.duration + 0.5f);
        
        int preStepCount = 0;
        // With numPreSteps at 2 this shakes twice, 1.25 s apart, and the shake after the loop adds
        // a third step.
        while (preStepCount < numPreSteps) {
            _cameraShaker.Shake(0.25f, stepIntensity);
            
            ++preStepCount;
            yield return new WaitForSeconds(1.25f);
        }
        
        _cameraShaker.Shake(0.25f, stepIntensity);
        
        // 25/120 s is about 0.21 s before the boss appears.
        yield return new WaitForSeconds(25f / 120f);
        
        _orangeBoss.gameObject.SetActive(true);
        _orangeBoss.animator.Play("intro");
        
        var anim = _orangeBoss.animator.currentAnim;
        // Subscribed here and removed once the animation stops playing, so the handler only fires
        // during this intro.
        anim.OnEnterFrame += HandleOnEnterFrame;
        
        GFAudioManager.instance.PlayClip(walkSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        
        while (anim.currentFrame < roarStartFrame) {
            yield return null;
        }

        GFAudioManager.instance.PlayClip(roarSound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        
        while (anim.currentFrame < roarStartFrame) {
            yield return null;
        }
        
        // The continuous roar shake lasts from roarStartFrame until roarEndFrame, which is frames
        // 151 to 194 by default.
        _cameraShaker.StartShaking(roarIntensity);
        
        while (anim.currentFrame < roarEndFrame) {
            yield return null;
        }
        
        _cameraShaker.StopShake();
        
        while (anim.isPlaying) {
            yield return null;
        }
        anim.OnEnterFrame -= HandleOnEnterFrame;
        
        yield return new WaitForSeconds(1.5f);
        
        GFAudioManager.instance.PlayClip(battleMusic, "battle_music", 1.0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);

        yield return new WaitForSeconds(2f);
        
        _cinemaBars.Hide();

        // Followers from index 1 stop following for the battle and resume after BeginBattle
        // completes.
        var len = _gameController.party.Count;
        for (int i = 1; i < len; ++i) {
            _gameController.party[i].follow.enabled = false;
        }
        _gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
        yield return StartCoroutine(_gameController.battleController.BeginBattle());
        
        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1.0f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
        for (int i = 1; i < len; ++i) {
            _gameController.party[i].follow.enabled = true;
        }
    }

    /// <summary>
    /// Step frames get a 0.25 s shake, and the stomp frame starts a continuous shake that decays by
    /// stompShakeDecay. A frame that is both in stepFrames and equal to stompFrame only gets the
    /// step shake.
    /// </summary>
    private void HandleOnEnterFrame(int frame) {
        if (stepFrames.Contains(frame)) {
            _cameraShaker.Shake(0.25f, stepIntensity);
        } else if (frame == stompFrame) {
            _cameraShaker.StartShaking(stompIntensity);
            _cameraShaker.intensityDecay = stompShakeDecay;
        }
    }

    public override void Finish() {
        base.Finish();
        PlayerGameState.instance.AddLight(CharacterColor.Orange, true);
    }

    /// <summary>
    /// Also runs in the editor through ExecuteInEditMode. It finds the room from the parent if
    /// needed, unregisters this event and destroys the bossDefinition object immediately.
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
