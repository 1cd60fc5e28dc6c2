/*
 * Scripted prism creature scene. Prepare takes the creature from the object pool and places it at
 * the placeholder. Enter plays its intro, fades its tint to transparent, and runs a dialogue. The
 * party leader then holds up a prism sprite while the creature's outro plays, with death particles
 * and a tint back to opaque white. Both objects go back to the pool before a second dialogue.
 * Finish grants the violet light, and OnDestroy removes the event from its room's enter list and
 * destroys the placeholder.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class VioletPrismCreatureEvent : RoomEvent {

	public PrefabPlaceholder prismCreaturePrefab;
	public Conversation conversation1;
	public Conversation conversation2;
	public AudioClip introSound;
	public AudioClip outroSound;

	private MovementControls _prismCreature;
	private AEAnimationControllerTk2dNew _animator;

	public override void Prepare () {
		// _room must already be set here, because the pooled creature is parented to it.
		_prismCreature = ObjectPool.instance.GetObjectByComponent<MovementControls>(prismCreaturePrefab.prefab.name);
		_prismCreature.transform.parent = _room.transform;
		_prismCreature.direction.direction = prismCreaturePrefab.direction;
		_prismCreature.transform.position = prismCreaturePrefab.transform.position;
		_animator = _prismCreature.animator as AEAnimationControllerTk2dNew;
	}

	public override IEnumerator Enter () {
		_prismCreature.gameObject.SetActive(true);

        // intro anim
        _animator.Play("intro");
		GFAudioManager.instance.PlayClip(introSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
        // fade out right before his standing anim
		_animator.tintColor = Color.white;
		// The intro clip is captured so the waits below poll that clip. From frame 32, a 0.6 s
		// tween takes its alpha from 1 to 0.
		AEAnimationTk2d anim = _animator.currentAnim;
		while(anim.currentFrame < 32) yield return null;
		HOTween.To(_animator, 0.6f, new TweenParms().Prop("tintColor", new Color(1, 1, 1, 0)).Ease(EaseType.EaseInSine));

		// wait for intro anim to complete
		while(anim.isPlaying) yield return null;
		
		// do dialogue
		yield return StartCoroutine(DialogueTree.Play(conversation1));

		// get item from Steven
		PlayerCharacter steven = GameController.instance.leader;
		steven.animator.Play("itemCollect_intro");
		steven.animator.AddToQueue("itemCollect_hold");
		// Waits until two frames before the end of the item-collect intro, then shows the prism 56
		// units above the leader.
		anim = steven.animator.currentAnim;
		while(anim.currentFrame < anim.lastFrame - 2) yield return null;
		tk2dSprite prismSprite = ObjectPool.instance.GetObjectByComponent<tk2dSprite>("GameSpriteSprite");
		prismSprite.transform.position = steven.transform.position + new Vector3(0, 56, 0);
		prismSprite.SetSprite("item_prism");
		prismSprite.renderer.sortingLayerName = "Effects";
		prismSprite.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		// Switched off for the outro and switched back on once the particles, the outro clip and
		// the tween have all finished.
		_animator.returnToDefault = false;
		_animator.Play("outro");
		GFAudioManager.instance.PlayClip(outroSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		yield return new WaitForSeconds(0.6f);

		BossDeathParticles deathParticles = ObjectPool.instance.GetObjectByComponent<BossDeathParticles>("Prism_Death_Particle_Violet");
		deathParticles.transform.position = _prismCreature.transform.position + new Vector3(0, 41, 0);
		deathParticles.gameObject.SetActive(true);
		// Run on the game controller, so the particle coroutine is not tied to this component's
		// lifetime.
		_gameController.StartCoroutine(deathParticles.Play(prismSprite.gameObject, 0.05f, 5f));
		// Tints back to opaque white over the outro clip's actual duration.
		Tweener tween = HOTween.To(_animator, _animator.currentAnim.actualDuration, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear));
		anim = _animator.currentAnim;
		while(deathParticles.gameObject.activeSelf || anim.isPlaying || !tween.isComplete) yield return null;
		_animator.returnToDefault = true;
		
		// hide and destroy crystal
		ObjectPool.PoolObject2(_prismCreature.gameObject);
		yield return new WaitForSeconds(0.5f);
		ObjectPool.PoolObject2(prismSprite.gameObject);

		// idle
		steven.animator.Play("itemCollect_outro");
		anim = steven.animator.currentAnim;
		while(anim.isPlaying) yield return null;
		steven.animator.PlayDefault();
		
		// do dialogue
		yield return StartCoroutine(DialogueTree.Play(conversation2));
	}

	public override void Finish () {
		base.Finish();
		PlayerGameState.instance.AddLight(CharacterColor.Violet, true);
	}
	
	void OnDestroy () {
		if(_room == null) _room = GetComponentInParent<Room>();
		if(_room != null && _room.onEnterRoomEvents.Contains(this)) _room.onEnterRoomEvents.Remove(this);
		if(prismCreaturePrefab != null) DestroyImmediate(prismCreaturePrefab.gameObject);
	}
}
