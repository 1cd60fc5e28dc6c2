/*
 * Prism creature scene. Prepare takes the creature from the pool and places it at the placeholder.
 * Enter plays its intro with a sound and, from frame 32, fades its tint to transparent over 0.6 s.
 * It then runs the first dialogue, turns the creature around, runs it forward, returns it to the
 * pool, and runs the second dialogue. OnDestroy removes the event from its room's enter list and
 * destroys the placeholder.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class YellowPrismCreatureFirstEvent : RoomEvent {

	public PrefabPlaceholder prismCreaturePrefab;
	public Conversation conversation1;
	public Conversation conversation2;
	public AudioClip introSound;

	private MovementControls _prismCreature;
	private AEAnimationControllerTk2dNew _animator;

	public override void Prepare () {
		_prismCreature = ObjectPool.instance.GetObjectByComponent<MovementControls>(prismCreaturePrefab.prefab.name);
		_prismCreature.transform.parent = _room.transform;
		_prismCreature.direction.direction = prismCreaturePrefab.direction;
		_prismCreature.transform.position = prismCreaturePrefab.transform.position;
		_animator = _prismCreature.animator as AEAnimationControllerTk2dNew;
	}

	public override IEnumerator Enter () {
		_prismCreature.gameObject.SetActive(true);

		// intro anim and play sound
		_animator.Play("intro");
		GFAudioManager.instance.PlayClip(introSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
		// fade out before running to start dialogue
		_animator.tintColor = Color.white;
		AEAnimationTk2d anim = _animator.currentAnim;
		while(anim.currentFrame < 32) yield return null;
		HOTween.To(_animator, 0.6f, new TweenParms().Prop("tintColor", new Color(1, 1, 1, 0)).Ease(EaseType.EaseInSine));
		
		// wait for intro anim to complete
		while(anim.isPlaying) yield return null;
		
		// start dialogue
		yield return StartCoroutine(DialogueTree.Play(conversation1));
		
		// run forward
		_prismCreature.direction.TurnAround();
		// RunForward is awaited, so the creature is pooled only after its run of 300 has finished.
		yield return StartCoroutine(_prismCreature.RunForward(300));

		// remove prismCreature
		ObjectPool.PoolObject2(_prismCreature.gameObject);
		
		// do dialogue
		yield return StartCoroutine(DialogueTree.Play(conversation2));
	}

	void OnDestroy () {
		// _room may still be unset here, since the class also runs in edit mode, so it is looked
		// up from the parents.
		if(_room == null) _room = GetComponentInParent<Room>();
		if(_room != null && _room.onEnterRoomEvents.Contains(this)) _room.onEnterRoomEvents.Remove(this);
		if(prismCreaturePrefab != null) DestroyImmediate(prismCreaturePrefab.gameObject);
	}
}
