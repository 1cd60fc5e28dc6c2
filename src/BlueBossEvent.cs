/*
 * Plays a scripted entrance for a boss and then fights it. Init caches the camera shaker and the
 * cinema bars. Prepare pulls the boss from the object pool, places it, and adds it to the
 * encounter and the sort list. Enter runs the intro under the cinema bars, then starts the battle
 * and afterwards restores exploration music and party following. Finish adds the blue light to the
 * player's game state, and OnDestroy, which also runs in edit mode, detaches the event from its
 * room and deletes the boss definition object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class BlueBossEvent : RoomEvent {
    public EnemyDefinition bossDefinition;
    public Encounter encounter;
    public AudioClip entranceSound;
    public AudioClip bossMusic;
    public float entranceSoundDelay = 2.0f;

    private BattleCharacter _blueBoss;
    private Shaker _cameraShaker;
    private CinemaBars _cinemaBars;

    public override void Init(GameController gameController, Room room)
    {
        base.Init(gameController, room);
        _cameraShaker = GameCamera.instance.screenShaker;
        _cinemaBars = GUICamera.instance.cinemaBars;
    }

	public override void Prepare()
    {
        _blueBoss = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(bossDefinition.enemyPrefab.name);
        _blueBoss.transform.parent = _room.transform;
        _blueBoss.direction.direction = bossDefinition.direction;
        _blueBoss.transform.position = bossDefinition.transform.position;

        _room.roomMap.sortManager.sortList.Add(_blueBoss.animator.GetComponent<Sortable>());
        encounter.battleChars.Add(_blueBoss);
    }

	public override IEnumerator Enter()
	{
        GFAudioManager.instance.FadeOut("exploreMusic", 2.0f);
        yield return new WaitForSeconds(1.0f);

		//show them
        _cinemaBars.Show();
        // Waits for the bars to finish showing, plus half a second.
        yield return new WaitForSeconds(_cinemaBars.duration + 0.5f);

        //start the intro animation
        _blueBoss.gameObject.SetActive(true);
        _blueBoss.animator.Play("intro");

        //start the physical shake animation
        AEAnimationTk2d anim = _blueBoss.animator.currentAnim;

        _cameraShaker.StartShaking(new Vector3(0.1f, 0.1f, 0.0f), false);
        // Ramps the shake intensity linearly to 2 over the length of 54 intro frames, so it peaks
        // about where the stronger shake takes over at frame 55.
        HOTween.To(_cameraShaker, anim.frameDuration * 54, new TweenParms().Prop("positionIntensity", new Vector3(2.0f, 2.0f, 0.0f)).Ease(EaseType.Linear));
        GFAudioManager.instance.PlayClip(entranceSound, 1.0f, false, this.entranceSoundDelay, 128, GFAudioManager.SFX_GROUP);

        // Polled each frame; the strong shake starts once the intro reaches frame 55.
        while(anim.currentFrame < 55)
        {
            yield return null;
        }
        _cameraShaker.StartShaking(new Vector3(3, 30, 0), true);
        _cameraShaker.intensityDecay = 0.96f;

        while (anim.isPlaying)
        {
            yield return null;
        }
        GFAudioManager.instance.PlayClip(this.bossMusic, "battle_music", 1.0f, true, 0.75f, 0, GFAudioManager.MUSIC_GROUP);

        yield return new WaitForSeconds(1.0f);
        _cinemaBars.Hide();
        
		//turn off all the character's AI controllers
		int len = _gameController.party.Count;
        for (int i = 1; i < len; i++)
        {
            _gameController.party[i].follow.enabled = false;
        }

        _gameController.battleController.Init(_gameController.party, encounter, _gameController);
        yield return StartCoroutine(_gameController.battleController.BeginBattle());

        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1.0f, true, 0.0f, 0, GFAudioManager.MUSIC_GROUP);

        //turn back on all ai controllers
        for (int i = 1; i < len; i++)
        {
            _gameController.party[i].follow.enabled = true;
        }
	}
    

    public override void Finish()
    {
        base.Finish();
        PlayerGameState.instance.AddLight(CharacterColor.Blue, true);
    }


    void OnDestroy()
    {
        if (_room == null)
        {
            // Falls back to the parent Room when Init never set _room.
            _room = gameObject.GetComponentInParent<Room>();
        }

        if (_room != null && _room.onEnterRoomEvents.Contains(this))
        {
            _room.onEnterRoomEvents.Remove(this);
        }

        if (bossDefinition != null)
        {
            // DestroyImmediate is used because Destroy is not allowed in edit mode.
            DestroyImmediate(bossDefinition.gameObject);
        }
    }
}
