/*
 * Prism creature scene that first stops the followers and moves the party into a formation with
 * the leader facing west. It then plays the creature's intro and fade, a dialogue, the leader
 * holding up a prism sprite, and the creature's outro with death particles. Both objects go back
 * to the pool, a second dialogue runs, and the followers follow again. Finish grants the yellow
 * light.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[ExecuteInEditMode]
public class YellowPrismCreatureSecondEvent : RoomEvent {

	public PrefabPlaceholder prismCreaturePrefab;
	public Conversation conversation1;
	public Conversation conversation2;
	public AudioClip introSound;
	public AudioClip outroSound;
	public PartyFormation partyFormation;

	private MovementControls _prismCreature;
	private AEAnimationControllerTk2dNew _animator;

	void Start () {
		// A formation assigned in the Inspector takes precedence; otherwise the PartyFormation on
		// this GameObject is used.
		if(partyFormation == null) partyFormation = GetComponent<PartyFormation>();
	}

	public override void Prepare () {
		_prismCreature = ObjectPool.instance.GetObjectByComponent<MovementControls>(prismCreaturePrefab.prefab.name);
		_prismCreature.transform.parent = _room.transform;
		_prismCreature.direction.direction = prismCreaturePrefab.direction;
		_prismCreature.transform.position = prismCreaturePrefab.transform.position;
		_animator = _prismCreature.animator as AEAnimationControllerTk2dNew;
	}

	public override IEnumerator Enter () {
		// disable followers
		int len = _gameController.party.Count;
		// Starting at 1 leaves the leader under control; every other member stops following until
		// the end of Enter.
		for(int i = 1; i < len; i++) _gameController.party[i].follow.enabled = false;

        // face toward yellow prism
        _gameController.leader.battleChar.direction.direction = Direction.West;
		// The creature is activated only after the party has reached the formation.
		yield return StartCoroutine(partyFormation.MoveIntoFormation(_gameController.partyBC));
        
        _prismCreature.gameObject.SetActive(true);

        // intro anim
        _animator.Play("intro");
		GFAudioManager.instance.PlayClip(introSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		
        // fade out right before his standing anim
		_animator.tintColor = Color.white;
		// From intro frame 32, the tint's alpha tweens from 1 to 0 over 0.6 s with ease-in-sine.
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
		// The prism appears two frames before the item-collect intro ends, placed 56 units above
		// the leader.
		anim = steven.animator.currentAnim;
		while(anim.currentFrame < anim.lastFrame - 2) yield return null;
		tk2dSprite prismSprite = ObjectPool.instance.GetObjectByComponent<tk2dSprite>("GameSpriteSprite");
		prismSprite.transform.position = steven.transform.position + new Vector3(0, 56, 0);
		prismSprite.SetSprite("item_prism");
		prismSprite.renderer.sortingLayerName = "Effects";
		prismSprite.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		_animator.returnToDefault = false;
		_animator.Play("outro");
		GFAudioManager.instance.PlayClip(outroSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		yield return new WaitForSeconds(0.6f);

		BossDeathParticles deathParticles = ObjectPool.instance.GetObjectByComponent<BossDeathParticles>("Prism_Death_Particle_Yellow");
		deathParticles.transform.position = _prismCreature.transform.position + new Vector3(0, 41, 0);
		deathParticles.gameObject.SetActive(true);
		// Started on the game controller, so the particles run apart from this component's
		// coroutines.
		_gameController.StartCoroutine(deathParticles.Play(prismSprite.gameObject, 0.05f, 5f));
		Tweener tween = HOTween.To(_animator, _animator.currentAnim.actualDuration, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear));
		// The wait ends only when all three have finished: the particles are deactivated, the
		// outro clip is done and the tint tween is complete.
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
        
		// enable followers
		for(int i = 1; i < len; i++) _gameController.party[i].follow.enabled = true;
    }


    public override void Finish () {
		// The light is added after base.Finish has run.
		base.Finish();
		PlayerGameState.instance.AddLight(CharacterColor.Yellow, true);
	}
	
	void OnDestroy () {
		if(_room == null) _room = GetComponentInParent<Room>();
		if(_room != null && _room.onEnterRoomEvents.Contains(this)) _room.onEnterRoomEvents.Remove(this);
		if(prismCreaturePrefab != null) DestroyImmediate(prismCreaturePrefab.gameObject);
	}
}
