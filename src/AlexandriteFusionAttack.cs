using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;


/// <summary>
/// Alexandrite Fusion Attack.
/// </summary>
public class AlexandriteFusionAttack : ActionEffect {

	/// <summary>
	/// The _beam outs. Map of gemKey to stategy name
	/// </summary>
	private static Dictionary< Character, string > beamOuts = new Dictionary<Character, string>() {
        { Character.Garnet, "Garnet_Alexandrite_Intro" },
        { Character.Pearl, "Pearl_Alexandrite_Intro" },
        { Character.Amethyst, "Amethyst_Alexandrite_Intro" }
    };

	/// <summary>
	/// The land frame. The frame where the giant feet land on the ground.
	/// </summary>
	public int landFrame;

	/// <summary>
	/// The roar frame. The frame where the Alexandrite begins roaring.
	/// </summary>
	public int roarFrame;

	/// <summary>
	/// The hit frames.
	/// </summary>
	public List< int > hitFrames;

	/// <summary>
	/// The damage modifier.
	/// </summary>
	public float damageModifier = 1.0f;

	public AudioClip attackSound;
	public float attackSoundDelay;

	/// <summary>
	/// The _all targets.
	/// </summary>
	private List< BattleCharacter > allTargets;

	/// <summary>
	/// The _garnet.
	/// </summary>
	private GemBC _garnet;

	/// <summary>
	/// The _pearl.
	/// </summary>
	private GemBC _pearl;

	/// <summary>
	/// The _amethyst.
	/// </summary>
	private GemBC _amethyst;

	/// <summary>
	/// The _gems.
	/// </summary>
	private List< GemBC > _gems;

	/// <summary>
	/// The _gems as b.
	/// </summary>
	private List< BattleCharacter > _gemsAsBC;

	/// <summary>
	/// The _original camera position.
	/// </summary>
	private Vector3 _originalCameraPos;

	/// <summary>
	/// The _camera shaker.
	/// </summary>
	private Shaker _cameraShaker;

	/// <summary>
	/// The _background1.
	/// </summary>
	private Animator _background1;

	/// <summary>
	/// The _background2.
	/// </summary>
	private Animator _background2;

	/// <summary>
	/// The _gems dance.
	/// </summary>
	private AlexandriteGemsDance _gemsDance;

	/// <summary>
	/// The _fuse.
	/// </summary>
	private AlexandriteFuse _fuse;

	/// <summary>
	/// The _steven face.
	/// </summary>
	private AEAnimationControllerTk2dNew _stevenFace;

	/// <summary>
	/// The _big alexandrite.
	/// </summary>
	private AEAnimationControllerTk2dNew _bigAlexandrite;

	/// <summary>
	/// Every party member except Steven is treated as a gem. Garnet and Pearl get their own fields,
	/// and any other member is stored as _amethyst. The averaging after the giant leaves reads all
	/// three fields.
	/// </summary>
	public override void Init(BattleCharacter caster, List< BattleCharacter > targets, BattleController battleController, IAction action) {
		base.Init(caster, targets, battleController, action);

		// This is a separate copy of the targets, so the sorting restore at the end does not
		// depend on later changes to _targets.
		allTargets = new List< BattleCharacter >(_targets);

		// Get the gem battle characters.
		_gems = new List< GemBC >();
		_gemsAsBC = new List< BattleCharacter >();
		// After this loop _gems is sorted by enum name, giving Amethyst, Garnet, Pearl. That order
		// sets which gem fades in and beams out first.
		int numParty = _battleController.party.Count;
		for(int i = 0; i < numParty; i++) {
			// Skip Steven.
			if(_battleController.party[ i ].character.Equals(Character.Steven)) {
				continue;
			}

			_gems.Add((_battleController.party[ i ].battleChar as GemBC));
			_gemsAsBC.Add((_battleController.party[ i ].battleChar));

			if(_battleController.party[ i ].character.Equals(Character.Garnet)) {
				_garnet = (_battleController.party[ i ].battleChar as GemBC);
			}
			else if(_battleController.party[ i ].character.Equals(Character.Pearl)) {
				_pearl = (_battleController.party[ i ].battleChar as GemBC);
			}
			else {
				_amethyst = (_battleController.party[ i ].battleChar as GemBC);
			}
		}

		// Sort the gems by name.
		_gems.Sort((x, y) => { return (x.character.ToString().CompareTo(y.character.ToString())); } );

		// The saved position is where the camera returns after rising 20 units, and where the
		// second background and the giant are placed.
		_originalCameraPos = GameCamera.instance.position;
		_cameraShaker = GameCamera.instance.screenShaker;

		// Create FX.
		_background1 = ObjectPool.instance.GetObjectByComponent< Animator >("Alexandrite_BG1", false);
		_background1.transform.parent = GUICamera.instance.anchorMiddleCenter;
		_background1.transform.localPosition = Vector3.zero;
		// Unlike the other effects, the second background and the giant stay in world space and
		// are positioned at the saved camera position before use.
		_background2 = ObjectPool.instance.GetObjectByComponent< Animator >("Alexandrite_BG2", false);

		_gemsDance = ObjectPool.instance.GetObjectByComponent< AlexandriteGemsDance >("Alexandrite_GemsDance", false);
		_gemsDance.transform.parent = GUICamera.instance.anchorMiddleCenter;
		_gemsDance.transform.localPosition = Vector3.zero;

		_fuse = ObjectPool.instance.GetObjectByComponent< AlexandriteFuse >("Alexandrite_Fuse", false);
		_fuse.transform.parent = GUICamera.instance.anchorMiddleCenter;
		_fuse.transform.localPosition = Vector3.zero;

		_stevenFace = ObjectPool.instance.GetObjectByComponent< AEAnimationControllerTk2dNew >("Alexandrite_Steven", false);
		_stevenFace.transform.parent = GUICamera.instance.anchorMiddleCenter;
		_stevenFace.transform.localPosition = Vector3.zero;

		_bigAlexandrite = ObjectPool.instance.GetObjectByComponent< AEAnimationControllerTk2dNew >("Alexandrite_BigAlexandrite", false);
	}

	public override IEnumerator Play() {
		// The base coroutine runs alongside this one and is not awaited.
		StartCoroutine(base.Play());

        if ((_caster as GemBC).alexandriteSuccessSounds.Count > 0)
        {
			// Random.Range with ints excludes its upper bound, so the index stays below Count. The
			// Count check above is needed because an empty list would still yield index 0.
			GFAudioManager.instance.PlayClip((_caster as GemBC).alexandriteSuccessSounds[UnityEngine.Random.Range(0, (_caster as GemBC).alexandriteSuccessSounds.Count)], 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        }

		GFAudioManager.instance.PlayClip(attackSound, 1f, false, attackSoundDelay, 129, GFAudioManager.SFX_GROUP);

		// Remove the targets from the sorting.
		int len = _targets.Count;
		for(int i = 0; i < len; i++) {
			// Targets leave the sort manager and move to the Effects layer for the whole attack.
			// The loop at the end puts them back on the Character layer.
			_battleController.sortManager.sortList.Remove(_targets[ i ].sortable);

			_targets[ i ].animator.sortingLayer = "Effects";
			_targets[ i ].sortable.sortingOrder = 1;
		}

		GUICamera.instance.battleGUI.Hide();

		// Pause for a little before starting.
		yield return new WaitForSeconds(0.5f);

		// Tween each gem in so they aren't all there at once.
		Sequence seq = new Sequence();
		Tweener tween = null;
		len = _gems.Count;
		float startTime = 0;
		for(int i = 0; i < len; i++) {
			(_gems[ i ].animator as AEAnimationControllerTk2dNew).tintColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			// Each gem starts fully transparent and fades to white over 1 second, each one 4/60 s
			// after the previous. With three gems the last starts about 0.133 s in.
			seq.Insert(startTime, HOTween.To(_gems[ i ].animator, 1.0f, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear)));
			startTime += 4.0f / 60.0f;
		}

		seq.Play();

		// Wait a little before beginning the beaming.
		yield return new WaitForSeconds(1.0f);

		CoroutineJoin join = new CoroutineJoin();
		len = _gems.Count;
		for(int i = 0; i < len; i++) {
			// Beam-outs start 4/60 s apart but run concurrently, and the join waits until all of
			// them have finished.
			join.Add(BeamOutGem(_gems[ i ]), true, this);
			yield return new WaitForSeconds(4.0f/60.0f);
		}

		yield return StartCoroutine(join.Wait());

		// This camera rise is not awaited. The camera tweens back to the saved position once the
		// fusion video has ended.
		tween = HOTween.To(GameCamera.instance, 0.25f, new TweenParms().Prop("position", _originalCameraPos + new Vector3(0, 20.0f, 0)).Ease(EaseType.EaseInSine));

		_background1.gameObject.SetActive(true);

		// Pause before starting gems dance.
		yield return new WaitForSeconds(0.5f);

		// Start the gems dance.
		_gemsDance.gameObject.SetActive(true);
		_gemsDance.dance.PlayFromFrame("default", 0, true);
		_gemsDance.gems.PlayFromFrame("default", 0, true);

		// Wait for the two animations to drift.
		AEAnimationTk2d anim = _gemsDance.dance.currentAnim;
		// From here the sequence advances by polling the current animation frame once per rendered
		// frame, so the cues follow the animation rather than wall time.
		while(anim.currentFrame < 46) {
			yield return null;
		}

		// Show Steven's face.
		_stevenFace.gameObject.SetActive(true);
		_stevenFace.PlayFromFrame("default", 0, true);

		_gemsDance.dance.tintColor = Color.clear;
		// Tween lengths are given in animation frames: 23 frames of the dance animation for this
		// fade, 11 for the next fade-in, and 19 for the alexandrite fade below.
		HOTween.To(_gemsDance.dance, anim.frameDuration * 23, new TweenParms().Prop("tintColor", Color.black).Ease(EaseType.Linear));

		// Wait until the gems black-out
		while(anim.currentFrame < 77) {
			yield return null;
		}

		_gemsDance.gems.tintColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		seq = new Sequence();
		seq.Insert(0, HOTween.To(_gemsDance.dance, anim.frameDuration * 11, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear)));
		seq.Insert(0, HOTween.To(_gemsDance.gems, anim.frameDuration * 11, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear)));
		seq.Play();
		yield return StartCoroutine(seq.WaitForCompletion());
			
		// Materials are restored before each tinted animator goes back to the pool, the same order
		// used for the fuse and the giant below.
		_gemsDance.dance.UseOriginalMaterial();
		_gemsDance.gems.UseOriginalMaterial();

		ObjectPool.PoolObject2(_gemsDance.gameObject);

		_fuse.alexandrite.tintColor = Color.black;
		_fuse.gameObject.SetActive(true);
		_fuse.alexandrite.PlayFromFrame("default", 0, true);
		_fuse.gems.PlayFromFrame("default", 0, true);

		// Wait for the gems to come back into video.
		anim = _fuse.alexandrite.currentAnim;
		while(anim.currentFrame < 33) {
			yield return null;
		}

		tween = HOTween.To(_fuse.alexandrite, anim.frameDuration * 19, new TweenParms().Prop("tintColor", Color.clear).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());

		// Wait for the fusion video end.
		while(anim.currentFrame < 75) {
			yield return null;
		}

		ObjectPool.PoolObject2(_background1.gameObject);
		_fuse.alexandrite.UseOriginalMaterial();
		_fuse.gems.UseOriginalMaterial();
		ObjectPool.PoolObject2(_fuse.gameObject);

		ObjectPool.PoolObject2(_stevenFace.gameObject);

		_background2.transform.position = new Vector3(_originalCameraPos.x, _originalCameraPos.y, -100);
		_background2.gameObject.SetActive(true);

		tween = HOTween.To(GameCamera.instance, 0.125f, new TweenParms().Prop("position", _originalCameraPos).Ease(EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());

		_bigAlexandrite.transform.position = new Vector3(_originalCameraPos.x, _originalCameraPos.y, -200);
		_bigAlexandrite.gameObject.SetActive(true);
		_bigAlexandrite.PlayFromFrame("default", 0, true);
		// The giant mirrors the caster's facing. The flip is cleared before pooling so the next
		// use starts unflipped.
		_bigAlexandrite.flipH = (_caster.direction.direction == Direction.West);

		// Wait for landing.
		anim = _bigAlexandrite.currentAnim;
		while(anim.currentFrame < landFrame) {
			yield return null;
		}
			
		_cameraShaker.Shake(0.5f, new Vector3(2.0f, 10.0f, 0.0f), true, 1.0f);

		// Wait for roar.
		while(anim.currentFrame < roarFrame) {
			yield return null;
		}

		_cameraShaker.StartShaking(new Vector3(8.0f, 8.0f, 0.0f), false);

		// Wait for the roar to eventually just end and go to Steven stable.
		while(anim.currentFrame < 60) {
			yield return null;
		}

		_cameraShaker.intensityDecay = 0.85f;
		// Hits are dealt only while this handler is attached, from frame 60 or later until frame
		// 157, so hitFrames entries outside that range deal no damage.
		anim.OnEnterFrame += HandleOnEnterFrame;

		while(anim.currentFrame < 157) {		
			yield return null;
		}

		// The handler is detached before the debuffs so no hit lands after this point.
		anim.OnEnterFrame -= HandleOnEnterFrame;

		_bigAlexandrite.tintColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		tween = HOTween.To(_bigAlexandrite, anim.frameDuration * 25, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.Linear));

		// Reverse loop in case any targets die.
		for(int i = _targets.Count - 1; i >= 0; i--) {
			if(_battleController.battleFinished) {
				break;
			}

			// Dead targets are marked dead, and living ones receive AttackDown and DefenseDown,
			// each with a value of 2. The loop stops as soon as the battle is finished.
			if(_targets[ i ].stats.isDead) {
				_targets[ i ].MarkAsDead();
			}
			else {
				_targets[ i ].AddStatusEffect(typeof(AttackDown), 2, string.Empty);
				_targets[ i ].AddStatusEffect(typeof(DefenseDown), 2, string.Empty);
			}
		}

		_cameraShaker.StartShaking(new Vector3(8.0f, 8.0f, 0.0f), true);
			
		while(anim.isPlaying) {
			yield return null;
		}

		_bigAlexandrite.UseOriginalMaterial();
		_bigAlexandrite.flipH = false;
		ObjectPool.PoolObject2(_bigAlexandrite.gameObject);
		ObjectPool.PoolObject2(_background2.gameObject);

		_cameraShaker.intensityDecay = 0.85f;

		GUICamera.instance.battleGUI.Reveal();

		// Wait a little before showing the gems return.
		yield return new WaitForSeconds(0.5f);

		// The gems return by tweening from the centre of the three gem positions back to their own
		// positions over 2 seconds.
		Vector3 averagePosition = (_amethyst.transform.position + _garnet.transform.position + _pearl.transform.position) / 3.0f;

		AEAnimationTk2d maxReviveAnim = null;
		len = _gems.Count;
		for(int i = 0; i < len; i++) {
			_gems[ i ].animator.gameObject.SetActive(true);
			_gems[ i ].statusIcons.gameObject.SetActive(true);
			_gems[ i ].animator.Play("revive", false, true, false);

			// The longest revive animation is kept so the wait below covers every gem.
			if(maxReviveAnim == null || _gems[ i ].animator.currentAnim.actualDuration > maxReviveAnim.actualDuration) {
				maxReviveAnim = _gems[ i ].animator.currentAnim;
			}

			HOTween.From(_gems[ i ].transform, 2.0f, new TweenParms().Prop("position", averagePosition).Ease(EaseType.EaseInOutSine));
		}

		// Social System : Achievment.
		SocialSystem.UnlockAchievementId("SUATL_reallyreallygiantwoman");

		// Pause a little so the revive animation carries without the gems quickly fading
		// in after they start,
		yield return new WaitForSeconds(2.0f);

		// Fade in the gems out of their revive animatinos.
		for(int i = 0; i < len; i++) {
			HOTween.To(_gems[ i ].animator, 0.25f, new TweenParms().Prop("tintColor", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseInOutSine));
		}

		// Wait for the animation to end if it hasn't already.
		while(maxReviveAnim.isPlaying) {
			yield return null;
		}

		// Add the targets back into the sorting.
		len = allTargets.Count;
		for(int i = 0; i < len; i++) {
			allTargets[ i ].animator.sortingLayer = "Character";

			// All targets go back to the Character layer, but only living ones rejoin the sort
			// list. The forced re-sort then applies the new order.
			if(allTargets[ i ].stats.isDead == false) {
				_battleController.sortManager.sortList.Add(allTargets[ i ].sortable);
			}
		}

		_battleController.sortManager.ForceReSort();
	}

	/// <summary>
	/// Handles the on enter frame.
	/// </summary>
	/// <param name="frame">Frame.</param>
	private void HandleOnEnterFrame(int frame) {
		// Because of Contains, a frame listed twice in hitFrames still hits once. Every target is
		// hit with all gems as attackers, scaled by damageModifier.
		if(hitFrames.Contains(frame)) {
			int numTargets = _targets.Count;
			for(int i = 0; i < numTargets; i++) {
				HitTarget(_gemsAsBC, _targets[ i ], damageModifier);
			}

			_cameraShaker.Shake(0.5f, new Vector3(2.0f, 10.0f, 0.0f), true, 1.0f);
		}
	}

	/// <summary>
	/// Beams the out gem.
	/// </summary>
	/// <returns>The out gem.</returns>
	/// <param name="gem">Gem.</param>
	private IEnumerator BeamOutGem(GemBC gem) {
		// gem.character must be a key of beamOuts, since the Dictionary indexer throws for any
		// other character.
		ObjectPool.instance.GetObjectForType(beamOuts[ gem.character ], false, gem.transform.position, true);

		yield return new WaitForSeconds(0.05f);

		// The gem is hidden 0.05 s after its intro effect spawns. The further 0.117 s keeps the
		// join waiting about 0.167 s per gem.
		gem.animator.gameObject.SetActive(false);
		gem.statusIcons.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.117f);
	}
}
