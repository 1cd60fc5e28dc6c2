using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Ends the Red boss fight: fades to white over the boss death, plays the outro movie, saves,
/// unlocks levels and goes straight to the title scene.
/// </summary>
public class RedBossEndEvent : BattleEvent
{
	public List<string> unlockLevels;
	
	private BattleController _controller;
	private PlayerCharacter _steven;
	private BattleCharacter _redBoss;
	
	public RedBossEndEvent ()
	{
	}
	
	public override IEnumerator Play (BattleController controller)
	{
		_controller = controller;
		_steven = GameController.instance.leader;
		// Null if no starting enemy is named "RedBoss"; the boss is required.
		_redBoss = _controller.startingEnemies.Find(delegate (BattleCharacter obj) 
		{
			return obj.name.Equals("RedBoss");
		});
		
		// stop boss animation
		_redBoss.animator.currentAnim.Stop();
		
		// stop music
		GFAudioManager.instance.FadeOut("battle_music", 1.5f);
		
		// delay a moment
		yield return new WaitForSeconds(1f);
		
		// flash screen initially
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, Color.white, true);
		
		// wait for flash to end
		yield return new WaitForSeconds(0.25f);
		
		// flash screen again
		GameCamera.instance.screenFlasher.FlashScreen(0.25f, Color.white, true);
		
		// wait one more moment
		yield return new WaitForSeconds(0.5f);
		
		// play death of red boss
		_redBoss.PlayDeath();
		
		AEAnimationTk2d anim = _redBoss.animator.currentAnim;
		
		// set flasher to white
		GameCamera.instance.screenFlasher.sprite.color = new Color(1f, 1f, 1f, 0f);
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(true);
		GameCamera.instance.screenFlasher.sprite.renderer.sortingLayerName = "Tutorial";
		
		// fade to white
		Tweener tween = HOTween.To(GameCamera.instance.screenFlasher.sprite, 
			anim.lastFrame * anim.frameDuration, new TweenParms().
			Prop("color", Color.white).
			Ease(EaseType.EaseInSine));
		
		// fade out all SFX
		GFAudioManager.instance.FadeOutGroup(GFAudioManager.SFX_GROUP, tween.duration - 0.05f);
		
		// Waits for the last frame rather than isPlaying, so the movie starts as the clip ends.
		while (anim.currentFrame < anim.lastFrame)
		{
			yield return null;
		}
		
		// make sure screen is already covered
		// about to play a movie, no pausing!
		PauseManager.instance.isEnabled = false;
		
		// play animatic
		Handheld.PlayFullScreenMovie("Videos/SU_ATL_Outro_Animatic.mp4", Color.white, 
			FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		
		// force tween to end
		if (!tween.isComplete)
		{
			tween.Complete();
		}
		
		// switch to full black
		GameCamera.instance.screenFlasher.sprite.color = Color.black;
		
		// wait a little while to not cause a flicker
		yield return new WaitForSeconds(0.3f);
		
		// enable pausing
		PauseManager.instance.isEnabled = true;
		
		// make sure sfx volume is correct
		GFAudioManager.instance.SetGroupVolume(GFAudioManager.SFX_GROUP, 1.0f);
		
		// let's save game
		PlayerGameState.instance.FinishLevel(PlayerGameState.instance.activeLevel, true);
		
		// unlock level
		int len = unlockLevels.Count;
		for (int i = 0; i < len; i++)
		{
			PlayerGameState.instance.UnlockLevel(unlockLevels[i], true);
		}
		
		// add red star to title screen
		TitleScreenController.addRedLight = true;
		
		// return to title screen, no battle results for you!
		Application.LoadLevel(1);
	}
}
