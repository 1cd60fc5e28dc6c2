/*
 * Runs the orange boss's scripted ending as a coroutine started by the battle controller. Play
 * finds the boss among the starting enemies, plays an enraged red tint and screen shake, and sends
 * a meteor whose Hit callback leaves each living player after index 0 at 1 HP. Dialogue then
 * alternates with heal animations that revive and heal those players. After an item reward, a
 * tutorial waits on static PlayerActionSelector events for a character and then the "Alexandrite
 * Fusion" action. That action's effect is played on the boss before a death sequence, and the
 * fields carry state between the main coroutine, its helpers and the event handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class OrangeBossEndEvent : BattleEvent
{
	public Conversation part1;
	public Conversation part2;
	public Conversation part3;
	public AudioClip healClip;
	
	private BattleController _controller;
	private PlayerCharacter steven;
	private BattleCharacter orangeBoss;
	/// <summary>
	/// Set by HandleMeteorHit; Play checks it every frame to know when the meteor has landed.
	/// </summary>
	private bool isMeteorHit = false;
	/// <summary>
	/// Filled by the selector event handlers; the tutorial polls for each to become non-null.
	/// </summary>
	private PlayerCharacter _selectedCharacter;
	private IAction _selectedAction;
	
	public OrangeBossEndEvent ()
	{
	}
	
	public override IEnumerator Play (BattleController controller)
	{
		_controller = controller;
		
		int len = controller.startingEnemies.Count;
		for (int i = 0; i < len; i++)
		{
			// Matching uses the exact object name, and the first match is kept.
			if (controller.startingEnemies[i].name.Equals("OrangeBoss"))
			{
				orangeBoss = controller.startingEnemies[i];
				break;
			}
		}
		
		// CUT SCENE!
		steven = GameController.instance.leader;
		
		yield return new WaitForSeconds(2f);
		
		// switch to boss mad state, play idle animation
		orangeBoss.animator.returnToDefault = false;
		orangeBoss.animator.Play("idle_battle");
		// Runs the enraged idle at double speed.
		orangeBoss.animator.currentAnim.timeScale = 2f;
		
		// set red tint animation
		HOTween.Kill(orangeBoss.animator);
		(orangeBoss.animator as AEAnimationControllerTk2dNew).tintColor = Color.clear;
		HOTween.To(orangeBoss.animator, 0.5f, new TweenParms().
			Prop("tintColor", new Color(1, 0, 0, 0.25f)).
			Ease(EaseType.EaseInOutSine).
			Loops(-1, LoopType.Yoyo));
		
		yield return new WaitForSeconds(0.5f);
		
		// play shake animation
		orangeBoss.animator.PlayFromFrame("intro", 130, true);
		
		AEAnimationTk2d anim = orangeBoss.animator.currentAnim;
		
		// wait till frame 200
		while (anim.currentFrame < 200)
		{
			yield return null;
		}
		
		// start screen shake
		GameCamera.instance.screenShaker.StartShaking(new Vector3(10, 10, 0), true);
		GameCamera.instance.screenShaker.intensityDecay = 0.98f;
		
		// wait till animation ends
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		orangeBoss.animator.Play("idle_battle");
		
		// play meteor animation
		isMeteorHit = false;
		// Uses a pooled meteor aimed at Garnet's battle character; equal min and max scale fix its
		// size at 3.
		OrangeBossMeteor meteor = ObjectPool.instance.GetObjectByComponent<OrangeBossMeteor>("OrangeBossMeteor");
		meteor.character = controller.GetPlayerCharacter(Character.Garnet).battleChar;
		meteor.minScale = 3f;
		meteor.maxScale = 3f;
		meteor.speed = 1000f;
		meteor.Hit += HandleMeteorHit;
		meteor.gameObject.SetActive(true);
		
		// wait till meteor hits
		while (!isMeteorHit)
		{
			yield return null;
		}
		
		// new game state, begin cutscene & tutorial
		yield return new WaitForSeconds(2.5f);
		
		// Yielding on the started coroutine pauses the cutscene until the dialogue finishes.
		yield return _controller.StartCoroutine(DialogueTree.Play(part1));
		
		// Steven waves, all are revived, hp recovery
		steven.animator.Play("heal");

		anim = steven.animator.currentAnim;

		// Waiting for frame 18 lines up the heal sound and the revives with that point in the
		// leader's animation.
		while (anim.currentFrame < 18)
		{
			yield return null;
		}
		
		GFAudioManager.instance.PlayClip(healClip, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		// One ReviveAndHeal is queued per player after index 0, and the cutscene waits on
		// join.Start before continuing.
		CoroutineJoin join = new CoroutineJoin();
		len = _controller.players.Count;
		for (int a = 1; a < len; a++)
		{
			join.Add(ReviveAndHeal(_controller.players[a] as GemBC));
		}
		yield return _controller.StartCoroutine(join.Start(_controller));

		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// everyone is healed & another speech
		yield return _controller.StartCoroutine(DialogueTree.Play(part2));
		
		// Steven revives other's, give them full hp
		steven.animator.Play("heal");

		anim = steven.animator.currentAnim;

		while (anim.currentFrame < 18)
		{
			yield return null;
		}
		
		GFAudioManager.instance.PlayClip(healClip, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		
		len = _controller.players.Count;
		for (int b = 1; b < len; b++)
		{
			_controller.players[b].Heal(-1);
		}

		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// Steven shows off Alexandrite item
		yield return _controller.StartCoroutine(DialogueTree.Play(part3));

		// award gems with Alexandrite item
		len = _controller.players.Count;
		for (int c = 1; c < len; c++)
		{
			// Gives each player after index 0 the "alexandrite" misc reward from its level table
			// before the tutorial looks for the matching button.
			_controller.players[c].level.AddMiscReward(_controller.players[c].level.levelTable.GetMiscReward("alexandrite"));
		}
		// Must complete before the next step, which reads _selectedAction set during the tutorial.
		yield return _controller.StartCoroutine(PlayAlexandriteTutorial());
		
		// play Alexandrite fusion effect on the boss
		ActionEffect effect = ObjectPool.instance.GetObjectByComponent<ActionEffect>
			(_selectedAction.effect.name);
		// If the pool returns no effect, the error is logged and the effect is skipped, but the
		// death sequence still plays.
		if (effect == null)
		{
			Debug.LogError("Unable to retrieve ActionEffect object");
		}
		else
		{
			effect.gameObject.SetActive(true);
			// The effect is cast by players[1] on the boss alone.
			yield return _controller.StartCoroutine(PlayPlayerActionEffect(effect,
				_controller.players[1], new List<BattleCharacter>() {orangeBoss}, _selectedAction));
		}

		// play boss death sequence
		yield return _controller.StartCoroutine(PlayDeathSequence());
	}
	
	/// <summary>
	/// Each living player after index 0 takes damage of their hit points minus one, so 40 HP
	/// becomes 1 HP; dead players are skipped, and the flag is set last so Play resumes only after
	/// all damage is applied.
	/// </summary>
	private void HandleMeteorHit (BattleCharacter character)
	{
		// meteor explodes, nearly killing everyone, except Steven
		GameCamera.instance.screenFlasher.FlashScreen(2f, true);
		GameCamera.instance.screenShaker.StartShaking(new Vector3(8, 8, 0), true);
		GameCamera.instance.screenShaker.intensityDecay = 0.95f;
		
		int len = _controller.players.Count;
		for (int i = 1; i < len; i++)
		{
			if (!_controller.players[i].stats.isDead)
			{
				_controller.players[i].DoDamage(new DamageResult(_controller.players[i].stats.hitPoints - 1, false), false);
				_controller.players[i].PlayIdle(true);
				_controller.players[i].RemoveAllStatusEffects();
			}
		}
		
		isMeteorHit = true;
	}
	
	/// <summary>
	/// A fallen gem is revived and its flags reset once ReviveComplete fires, then it heals by half
	/// its calculated hit points rounded down, so 45 heals 22.
	/// </summary>
	private IEnumerator ReviveAndHeal (GemBC gem)
	{
		// revive if fallen
		if (gem.properties.isFallen)
		{
			bool isRevived = false;
			
			// The callback flags completion and removes all revive listeners, so it runs once.
			gem.ReviveComplete += delegate(GemBC obj) 
			{
				isRevived = true;
				obj.RemoveReviveCompleteListeners();
			};
			
			gem.PlayRevive();
			
			while (!isRevived)
			{
				yield return null;
			}
			
			gem.properties.isFallen = false;
			gem.properties.isTargetable = true;
		}
		
		gem.Heal(Mathf.FloorToInt(gem.stats.calculatedHitPoints * 0.5f));
		
		gem.animator.PlayDefault(true);
	}
	
	#region Battle Tutorial
	/// <summary>
	/// Damage numbers are hidden only while the effect plays, then the effect is finished and
	/// returned to the pool.
	/// </summary>
	protected virtual IEnumerator PlayPlayerActionEffect (ActionEffect effect, BattleCharacter caster, 
		List<BattleCharacter> targets, IAction action)
	{
		effect.Init(caster, targets, _controller, action);
		
		BattleHelper.showDamagePoints = false;
		yield return _controller.StartCoroutine(effect.Play());
		BattleHelper.showDamagePoints = true;
		
		effect.Done();
		
		ObjectPool.PoolObject2(effect.gameObject, false);
	}
	
	private IEnumerator PlayAlexandriteTutorial ()
	{
		// Screen touches, deselection and star cost checks are suspended for the tutorial and
		// restored at its end; the boss health bar and player taps come back in PlayDeathSequence.
		GameCamera.instance.screenTouch.enabled = false;
		PlayerActionSelector.canDeselect = false;
		ActionSelector.ignoreStarCost = true;
		
		// do not show health bar for boss
		orangeBoss.healthBar.healthBar.isEnabled = false;
		// do not show targeting arrow on Steven
		steven.battleChar.uiItemEnabled = false;
		
		GUILabelManager.instance.ShowLabel(Language.Get("TAP_ONE_GEM", "TUTORIALS"), TextAnchor.LowerCenter,
			new Vector3(0f, 10f, 0f), -1f, false, "UI");
		
		// show targeting arrows on all gems
		List<TargetCursor> cursors = new List<TargetCursor>();
		int len = _controller.players.Count;
		for (int i = 1; i < len; i++)
		{
			BattleCharacter character = _controller.players[i];
			// Each cursor is parented to its character so it follows them, then pooled again once
			// a character is picked.
			TargetCursor cursor = ObjectPool.instance.GetObjectForType
					("TargetCursor", false, Vector3.zero, true).GetComponent<TargetCursor>();
			cursor.transform.position = character.top;
			cursor.transform.parent = character.transform;
			
			cursors.Add(cursor);
		}
		
		// enable player action selector, wait for select character, disable player action selector
		PlayerActionSelector.ActionSelected += HandleActionSelected;
		PlayerActionSelector.CharacterSelected += HandleCharacterSelected;
		PlayerActionSelector.isEnabled = true;
		
		while (_selectedCharacter == null)
		{
			yield return null;
		}
		
		// hide cursors
		len = cursors.Count;
		for (int a = 0; a < len; a++)
		{
			ObjectPool.PoolObject2(cursors[a].gameObject, false);
		}
		cursors.Clear();
		
		// show Alexandrite button & text
		GUILabelManager.instance.ShowLabel(Language.Get("TAP_TO_FUSE", "TUTORIALS"), TextAnchor.LowerCenter,
			new Vector3(0f, 10f, 0f), -1f, true, "UI");
		// The Alexandrite Fusion button is looked up by its display name, and its star cost badge
		// is hidden for the tutorial.
		ActionButton button = PlayerActionSelector.GetActionButtonByName("Alexandrite Fusion");
		button.starCost.gameObject.SetActive(false);
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, new Vector3(70f, 0f, 0f), 
			button.transform, TutorialHandDirection.Left, 1f, "Tutorial");
		
		// reset item count to 0
		BattleController.instance.actionUseCounts[button.action] = 0;
		
		// wait until Alexandrite button is pressed, disable it, disable player action selector, clear objects
		while (_selectedAction == null)
		{
			yield return null;
		}
		
		// Restores deselection and closes the selector before the fusion effect plays.
		PlayerActionSelector.canDeselect = true;
		PlayerActionSelector.ForceClose();
		PlayerActionSelector.isEnabled = false;
		
		GUILabelManager.instance.RemoveLabel(Language.Get("TAP_TO_FUSE", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		GameCamera.instance.screenTouch.enabled = true;
		ActionSelector.ignoreStarCost = false;
	}
	#endregion
	
	#region Event Handlers
	private void HandleActionSelected (PlayerCharacter character, IAction action)
	{
		// Other actions are ignored and leave the handler attached.
		if (action.actionName.Equals("Alexandrite Fusion"))
		{
			PlayerActionSelector.ActionSelected -= HandleActionSelected;
			_selectedAction = action;
		}
	}
	
	private void HandleCharacterSelected (PlayerCharacter character)
	{
		// Only the first selection is taken. Taps are then switched off for every player, and
		// PlayDeathSequence switches them back on at its end.
		PlayerActionSelector.CharacterSelected -= HandleCharacterSelected;
		
		_selectedCharacter = character;
		
		// no character tapping allowed, except for chosen character
		int len = _controller.players.Count;
		for (int i = 0; i < len; i++)
		{
			_controller.players[i].uiItemEnabled = false;
		}
	}
	#endregion
	
	#region Death Sequence
	/// <summary>
	/// The boss is stopped and the screen flashes twice, then a prism appears above the leader.
	/// Boss death particles run until they deactivate, the boss health bar is shown again, and taps
	/// on all players are re-enabled after the leader's outro.
	/// </summary>
	private IEnumerator PlayDeathSequence ()
	{
		// stop boss animation
		orangeBoss.animator.currentAnim.Stop();
		
		// delay a moment
		yield return new WaitForSeconds(1f);
		
		// flash screen initially
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, true);
		
		// wait for flash to end
		yield return new WaitForSeconds(0.25f);
		
		// flash screen again
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, true);
		
		// wait one more moment
		yield return new WaitForSeconds(0.5f);
		
		// play item collect animation for Steven
		steven.animator.Play("itemCollect_intro", false, true);
		steven.animator.AddToQueue("itemCollect_hold", false, true);
		
		AEAnimationTk2d anim = steven.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// get prism sprite
		tk2dSprite prismSprite = ObjectPool.instance.GetObjectByComponent<tk2dSprite>("GameSpriteSprite");
		// Places the prism 56 units above the leader.
		prismSprite.transform.position = steven.transform.position + new Vector3(0, 56, 0);
		prismSprite.SetSprite("item_prism");
		prismSprite.renderer.sortingLayerName = "Effects";
		prismSprite.gameObject.SetActive(true);
		
		// start to shake screen
		GameCamera.instance.screenShaker.StartShaking(new Vector3(0.1f, 0.1f, 0f), true);
		// Ramps the shaker's position intensity up to 2 over one second.
		HOTween.To(GameCamera.instance.screenShaker, 1f, new TweenParms().
			Prop("positionIntensity", new Vector3(2f, 2f, 0)));
		
		// play death of boss
		orangeBoss.PlayDeath();
		
		// show death particles
		BossDeathParticles deathParticles = ObjectPool.instance.GetObjectByComponent<BossDeathParticles>
			(orangeBoss.effects.deathParticlePrefab.name);
		deathParticles.transform.position = orangeBoss.center;
		deathParticles.gameObject.SetActive(true);
		// The particles run on their own coroutine; the wait loop below treats their GameObject
		// going inactive as the end signal.
		_controller.StartCoroutine(deathParticles.Play(prismSprite.gameObject, 0.05f, 6f));
		
		anim = orangeBoss.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		// show boss health bar again
		orangeBoss.healthBar.healthBar.isEnabled = true;
		
		// shake again!
		GameCamera.instance.screenShaker.StartShaking(new Vector3(6f, 6f, 0f), true);
		HOTween.To(GameCamera.instance.screenShaker, 1.0f, new TweenParms().
			Prop("positionIntensity", new Vector3(1f, 1f, 0)));
		
		// wait for particles to end
		while (deathParticles.gameObject.activeSelf)
		{
			yield return null;
		}
		
		// stop shake
		GameCamera.instance.screenShaker.StopShake();
		
		// wait half a second more
		yield return new WaitForSeconds(0.5f);
		
		// remove prism
		ObjectPool.PoolObject2(prismSprite.gameObject, false);
		
		// play outro & idle for Steven
		steven.animator.Play("itemCollect_outro", false, true);
		
		anim = steven.animator.currentAnim;
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		steven.animator.PlayDefault(true);
		
		// allowed to tap characters again
		int len = _controller.players.Count;
		for (int i = 0; i < len; i++)
		{
			_controller.players[i].uiItemEnabled = true;
		}
	}
	#endregion
}
