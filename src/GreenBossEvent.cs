/*
 * Stages the green boss fight. Prepare pulls the boss and every gem from the pool, hidden,
 * parented to the room, registered for sorting and added to the encounter. The boss is placed 200
 * units right of its definition. Enter plays the scripted intro: music fade, cinema bars, the boss
 * walking in and roaring, the first gem summoned before the optional pre-battle conversation, and
 * the remaining gems together after it. It then runs the battle and restores exploration music and
 * followers. Finish completes the event and adds the green light to the player state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

[ExecuteInEditMode]
public class GreenBossEvent : RoomEvent
{
	public EnemyDefinition bossDefinition;

	/// <summary>
	/// Index 0 is summoned alone before the conversation, and the remaining entries appear together
	/// afterwards. Enter reads index 0 unchecked, so at least one entry is required.
	/// </summary>
	public List<EnemyDefinition>  gemDefinitions = new List<EnemyDefinition>();

	public Conversation preBattleConversation;

	public Conversation postBattleConversation;

	public Encounter encounter;

	public AudioClip battleMusic;

	public AudioClip roarSound;

	public AudioClip summonGemSound;

	private BattleCharacter _greenBoss;

	/// <summary>
	/// Reused by Prepare and Enter for whichever gem is currently being spawned or faded in.
	/// </summary>
	private BattleCharacter _gem;

	private List<BattleCharacter> _gems;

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
		base.Prepare();
		_greenBoss = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(bossDefinition.enemyPrefab.name, false);
		_greenBoss.gameObject.SetActive(false);
		_greenBoss.transform.parent = _room.transform;
		_greenBoss.direction.direction = bossDefinition.direction;
		_room.roomMap.sortManager.sortList.Add(_greenBoss.animator.GetComponent<Sortable>());
		// Starts 200 units right of its mark. Enter tweens it back onto the definition's position
		// during the intro.
		_greenBoss.transform.position = bossDefinition.transform.position + new Vector3(200f, 0f, 0f);
		encounter.battleChars.Add(_greenBoss);
		_gems = new List<BattleCharacter>();
		int count = gemDefinitions.Count;
		for (int i = 0; i < count; i++)
		{
			_gem = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(gemDefinitions[i].enemyPrefab.name, false);
			_gem.gameObject.SetActive(false);
			_gem.transform.parent = _room.transform;
			_gem.transform.position = gemDefinitions[i].transform.position;
			_gem.direction.direction = gemDefinitions[i].direction;
			_room.roomMap.sortManager.sortList.Add(_gem.animator.GetComponent<Sortable>());
			encounter.battleChars.Add(_gem);
			_gems.Add(_gem);
		}
	}

	public override IEnumerator Enter()
	{
		GFAudioManager.instance.FadeOut("exploreMusic", 1.5f);
		yield return new WaitForSeconds(1.5f);
		_cinemaBars.Show();
		yield return new WaitForSeconds(_cinemaBars.duration);
		_greenBoss.gameObject.SetActive(true);
		_greenBoss.animator.Play("intro", false, true, false);
		AEAnimationTk2d anim = _greenBoss.animator.currentAnim;
		// The walk-in lasts twelve intro frames. For example, at a frame duration of 0.05 s, that
		// is 12 × 0.05 = 0.6 s.
		Tweener tween = HOTween.To(_greenBoss.transform, anim.frameDuration * 12f, new TweenParms().Prop("position", bossDefinition.transform.position).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());
		_greenBoss.healthBar.RefreshPosition();
		GFAudioManager.instance.PlayClip(battleMusic, "battle_music", 1f, true, 0f, 128, GFAudioManager.MUSIC_GROUP);
		// Shaking and the roar start at intro frame 36. At frame 84 the decay is set, and the code
		// then waits for the clip to end.
		while (anim.currentFrame < 36)
		{
			yield return null;
		}
		_cameraShaker.StartShaking(new Vector3(0f, 4f, 0f), false);
		GFAudioManager.instance.PlayClip(roarSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		while (anim.currentFrame < 84)
		{
			yield return null;
		}
		_cameraShaker.intensityDecay = 0.85f;
		while (anim.isPlaying)
		{
			yield return null;
		}
		int len = _gameController.party.Count;
		for (int j = 1; j < len; j++)
		{
			_gameController.party[j].follow.enabled = false;
		}
		_greenBoss.animator.Play("attack", false, true, false);
		yield return new WaitForSeconds(0.5f);
		_gem = _gems[0];
		_gem.gameObject.SetActive(true);
		(_gem.animator as AEAnimationControllerTk2dNew).SetTintColor(Color.white);
		(_gem.animator as AEAnimationControllerTk2dNew).currentAnim.color = new Color(1f, 1f, 1f, 0f);
		tween = HOTween.To(_gem.animator.currentAnim, 1f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutSine));
		GFAudioManager.instance.PlayClip(summonGemSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		yield return StartCoroutine(tween.WaitForCompletion());
		tween = HOTween.To(_gem.animator, 1f, new TweenParms().Prop("tintColor", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		if (preBattleConversation != null)
		{
			// The conversation runs on the GameController but is still awaited here. Without one,
			// a 0.5 s pause is used instead.
			yield return _gameController.StartCoroutine(DialogueTree.Play(preBattleConversation));
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
		_greenBoss.animator.Play("attack", false, true, false);
		yield return new WaitForSeconds(0.5f);
		// All later gems share one Sequence, with every fade-in at time 0 and every tint fade at 1
		// s. Any number of extra gems therefore takes 2 s in total.
		Sequence seq = new Sequence();
		len = _gems.Count;
		for (int i = 1; i < len; i++)
		{
			_gem = _gems[i];
			_gem.gameObject.SetActive(true);
			(_gem.animator as AEAnimationControllerTk2dNew).SetTintColor(Color.white);
			(_gem.animator as AEAnimationControllerTk2dNew).currentAnim.color = new Color(1f, 1f, 1f, 0f);
			seq.Insert(0f, HOTween.To(_gem.animator.currentAnim, 1f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutSine)));
			seq.Insert(1f, HOTween.To(_gem.animator, 1f, new TweenParms().Prop("tintColor", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseInSine)));
		}
		// One summon sound covers the whole group.
		GFAudioManager.instance.PlayClip(summonGemSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		seq.Play();
		yield return StartCoroutine(seq.WaitForCompletion());
		yield return new WaitForSeconds(0.5f);
		_cinemaBars.Hide();
		_gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
		yield return StartCoroutine(_gameController.battleController.BeginBattle());
		if (postBattleConversation != null)
		{
			yield return _gameController.StartCoroutine(DialogueTree.Play(postBattleConversation));
		}
		// Exploration music is restarted under its exploreMusic id, which was faded out at the
		// start of Enter.
		GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		len = _gameController.party.Count;
		for (int i = 1; i < len; i++)
		{
			_gameController.party[i].follow.enabled = true;
		}
	}

	public override void Finish()
	{
		base.Finish();
		// Completing this event also grants the green light.
		PlayerGameState.instance.AddLight(CharacterColor.Green, true);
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
		// The definition objects used to place the boss and gems are destroyed immediately along
		// with this event.
		Object.DestroyImmediate(bossDefinition.gameObject);
		foreach (EnemyDefinition gemDefinition in gemDefinitions)
		{
			Object.DestroyImmediate(gemDefinition.gameObject);
		}
	}
}
