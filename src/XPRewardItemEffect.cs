/*
 * Gives XP to the first target after the casting part: a fixed xpAmount, or at -1 enough to reach
 * the next level. In battle the XP is added at once. Out of battle the item flies to the target, a
 * gem GUI slides down from the top, the XP is added while it shows, and the GUI slides back up and
 * returns to the pool. While AddXP runs, each Leveled event starts a level-up visual on the
 * character. After the backpack closes, a level-up popup appears when the level is above the last
 * reward level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class XPRewardItemEffect : ItemActionEffect
{
	public int xpAmount = -1;

	private BattleCharacter _target;
	private GemGUI _gemGUI;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		_target = targets[0];
	}

	public override IEnumerator Play()
	{
		// Play the basic item effect.
		yield return StartCoroutine(base.Play());

		// Go to the item effects depending on battle or not.
		if(_battleController == null)
		{
			yield return StartCoroutine(PlayOutOfBattle());
		}
		else
		{
			yield return StartCoroutine(PlayInBattle());
		}

		// Close the backpack.
		yield return StartCoroutine(CloseBackpack());

		// Show the level up popup if a level was gained.
		if(_target.level.data.lastRewardLevel < _target.level.level)
		{
			LevelUpPopup popup = ObjectPool.instance.GetObjectByComponent<LevelUpPopup>("LevelUp_Menu");
			popup.transform.parent = GUICamera.instance.anchorMiddleCenter;
			popup.transform.localPosition = new Vector3(0.0f, 0.0f, -150.0f);
			yield return StartCoroutine(popup.Show(_target.GetComponent<PlayerCharacter>()));
			ObjectPool.PoolObject2(popup.gameObject, false);
		}
	}

	private IEnumerator PlayInBattle()
	{
		// Only the backpack animation plays; the XP is the same as out of battle.
		AddXP();
		yield break;
	}

	private void AddXP()
	{
		// The handler is attached only for this call, so Leveled events raised elsewhere do not
		// start the visual.
		_target.level.Leveled += HandleLeveled;
		if(xpAmount == -1)
			_target.level.AddXP(_target.level.xpToNextLevel - _target.level.xp);
		else
			_target.level.AddXP(xpAmount);
		_target.level.Leveled -= HandleLeveled;
	}
	
	private IEnumerator PlayOutOfBattle()
	{
		// Move item to gum.
		Tweener tween = HOTween.To(itemSprite.transform, 0.5f, new TweenParms().Prop("position", _target.center).Ease(EaseType.EaseInSine));
		yield return StartCoroutine(tween.WaitForCompletion());
		itemSprite.gameObject.SetActive(false);

		var audio = (_target as GemBC).givenItemSounds;
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/"+audio[Random.Range(0,audio.Count)], GFAudioManager.SFX_GROUP, string.Empty);

		_gemGUI = ObjectPool.instance.GetObjectByComponent<GemGUI>("GemGUI");
		_gemGUI.playerCharacter = _target.GetComponent<PlayerCharacter>();
		if(_gemGUI != null)
		{
			// Setup the position.
			_gemGUI.transform.parent = GUICamera.instance.anchorUpperCenter;
			_gemGUI.transform.localPosition = new Vector3(0.0f, -25.0f, 0.0f);
			_gemGUI.gameObject.SetActive(true);

			// Slide the GUI down from the top.
			Sequence seq = new Sequence();
			// A relative From: the GUI starts 60 units above its resting spot at (0, -25) and
			// eases down to it; the later To moves it 60 units back up.
			seq.Insert(0, HOTween.From(_gemGUI.transform, 0.35f, new TweenParms().Prop("localPosition", new Vector3(0, 60, 0), true).Ease(EaseType.EaseOutBack)));
			seq.Play();
			yield return StartCoroutine(seq.WaitForCompletion());

			// Add the XP!
			AddXP();
			yield return new WaitForSeconds(1.5f);

			// Slide the gui back up.
			seq = new Sequence();
			seq.Insert(0, HOTween.To(_gemGUI.transform, 0.35f, new TweenParms().Prop("localPosition", new Vector3(0, 60, 0), true).Ease(EaseType.EaseInBack)));
			seq.Play();
			yield return StartCoroutine(seq.WaitForCompletion());

			// Kill the gui.
			_gemGUI.playerCharacter = null;
			ObjectPool.PoolObject2(_gemGUI.gameObject, false);
		}
	}

	protected void HandleLeveled(BattleCharacter battleCharacter, int level)
	{
		// This runs as its own coroutine, so AddXP does not wait for it, and each level gained
		// starts a separate effect.
		StartCoroutine(PlayLevelUpEffect(battleCharacter));
	}

	private IEnumerator PlayLevelUpEffect(BattleCharacter battleCharacter)
	{
		LevelUpFX levelUpFx = ObjectPool.instance.GetObjectByComponent<LevelUpFX>("Character_LevelUp");
		levelUpFx.transform.position = battleCharacter.transform.position;
		// One below the character's sorting order draws the glow and animation behind it.
		levelUpFx.baseGlow.SortingOrder = battleCharacter.animator.sortingOrder - 1;
		levelUpFx.aeAnimation.SortingOrder = battleCharacter.animator.sortingOrder - 1;
		levelUpFx.aeAnimation.gameObject.SetActive(true);
		
		levelUpFx.gameObject.SetActive(true);
		levelUpFx.animator.Play("CharacterLevelUp");
		levelUpFx.aeAnimation.GoToAndPlay(0);
		
		// A level-up sound still playing under the same id is stopped first, so overlapping
		// level-ups do not stack it.
		if(GFAudioManager.instance.IsPlaying("levelUpSound"))
		{
			GFAudioManager.instance.StopById("levelUpSound");
		}
		GFAudioManager.instance.PlayClip(levelUpFx.levelUpSound, "levelUpSound", 1.0f, false, 0, 128, GFAudioManager.SFX_GROUP);
		// The tint fades in from frame 3 over 7 frame durations and fades out from frame 40 over
		// 10; at 1/30 s per frame that is about 0.23 s in and 0.33 s out.
		while(levelUpFx.aeAnimation.currentFrame < 3)
		{
			yield return null;
		}
		
		// Fade the color in
		((AEAnimationControllerTk2dNew)battleCharacter.animator).tintColor = new Color(25.0f / 255.0f, 220.0f / 255.0f, 1.0f, 0.0f);
		float duration = levelUpFx.aeAnimation.frameDuration * 7.0f;
		HOTween.To(battleCharacter.animator as AEAnimationControllerTk2dNew, duration, new TweenParms().Prop("tintColor", new Color(25.0f / 255.0f, 220.0f / 255.0f, 1.0f, 1.0f)).Ease (EaseType.Linear));
		
		while(levelUpFx.aeAnimation.currentFrame < 40)
		{
			yield return null;
		}
		
		// Fade the color out
		duration = levelUpFx.aeAnimation.frameDuration * 10.0f;
		Tweener tween = HOTween.To(battleCharacter.animator as AEAnimationControllerTk2dNew, duration, new TweenParms().Prop("tintColor", new Color(25.0f / 255.0f, 220.0f / 255.0f, 1.0f, 0.0f)).Ease (EaseType.Linear));
		yield return StartCoroutine(tween.WaitForCompletion());
		
		// Set the color back to normal
		(battleCharacter.animator as AEAnimationControllerTk2dNew).UseOriginalMaterial();
		
		// Wait until the play is done
		while(levelUpFx.animator.isPlaying || levelUpFx.aeAnimation.isPlaying)
		{
			yield return null;
		}
		
		ObjectPool.PoolObject2(levelUpFx.gameObject, false);
	}
}
