/*
 * Plays a teaser of the green boss. It walks in, roars and summons a single gem as in the full
 * boss event, then turns and runs off before the battle starts. Prepare adds only the gem to the
 * encounter, so the battle that follows is against the gem without the boss. After it, an optional
 * conversation plays and exploration music and followers come back. No battle music is started, so
 * the battle begins after the exploration music has faded.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class GreenBossTeaseEvent : RoomEvent
{
	public EnemyDefinition bossDefinition;

	public EnemyDefinition gemDefinition;

	public Conversation preBattleConversation;

	public Conversation postBattleConversation;

	public Encounter encounter;

	public AudioClip roarSound;

	public AudioClip summonGemSound;

	private BattleCharacter _greenBoss;

	private BattleCharacter _gem;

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
		// Starts 200 units right of its mark, and Enter tweens it back onto the definition's
		// position.
		_greenBoss.transform.position = bossDefinition.transform.position + new Vector3(200f, 0f, 0f);
		_gem = ObjectPool.instance.GetObjectByComponent<BattleCharacter>(gemDefinition.enemyPrefab.name, false);
		_gem.gameObject.SetActive(false);
		_gem.transform.parent = _room.transform;
		_gem.transform.position = gemDefinition.transform.position;
		_gem.direction.direction = gemDefinition.direction;
		_room.roomMap.sortManager.sortList.Add(_gem.animator.GetComponent<Sortable>());
		// The boss is never added to the encounter's battle characters, only the gem.
		encounter.battleChars.Add(_gem);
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
		// The walk-in lasts twelve intro frames, with the roar and shake timed to frames 36 and 84
		// below.
		Tweener tween = HOTween.To(_greenBoss.transform, anim.frameDuration * 12f, new TweenParms().Prop("position", bossDefinition.transform.position).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());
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
		// This count is taken once and reused to re-enable following after the battle.
		int count = _gameController.party.Count;
		for (int j = 1; j < count; j++)
		{
			_gameController.party[j].follow.enabled = false;
		}
		_greenBoss.animator.Play("attack", false, true, false);
		yield return new WaitForSeconds(0.5f);
		// The gem first fades in opaque under a white tint, then the tint fades to transparent.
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
			yield return _gameController.StartCoroutine(DialogueTree.Play(preBattleConversation));
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
		// The boss turns, runs 200 units forward, and only then leaves the sort list and goes back
		// to the pool. The field is cleared so nothing keeps using the pooled object.
		_greenBoss.direction.TurnAround();
		yield return StartCoroutine(_greenBoss.movement.RunForward(200f));
		_room.roomMap.sortManager.sortList.Remove(_greenBoss.animator.GetComponent<Sortable>());
		ObjectPool.PoolObject2(_greenBoss.gameObject, false);
		_greenBoss = null;
		// The cinema bars are hidden after the boss has left and before the battle starts.
		_cinemaBars.Hide();
		_gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
		yield return StartCoroutine(_gameController.battleController.BeginBattle());
		if (postBattleConversation != null)
		{
			yield return _gameController.StartCoroutine(DialogueTree.Play(postBattleConversation));
		}
		GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		for (int i = 1; i < count; i++)
		{
			_gameController.party[i].follow.enabled = true;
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
		// Both definition objects are destroyed immediately along with this event.
		Object.DestroyImmediate(bossDefinition.gameObject);
		Object.DestroyImmediate(gemDefinition.gameObject);
	}
}
