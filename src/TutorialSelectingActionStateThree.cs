/*
 * Runs a tutorial turn where ending the turn is the only action. Enter hides the end-turn button,
 * pools every target cursor and disables the action selector. A coroutine then plays the next
 * conversation, dims the screen and points at Steven's GUI until a tap, and finally reveals and
 * points at the end-turn button. Pressing that button clears the hint and fades the overlay out,
 * and the base end-of-turn runs only when the fade completes.
 */
using System.Collections;

using UnityEngine;

using Holoville.HOTween;


public class TutorialSelectingActionStateThree : SelectingActionState
{
	public TutorialSelectingActionStateThree() {}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		
		// Remove all target cursors
		for (int i = cursors.Count - 1; i >= 0; i--)
		{
			cursors[i].isEnabled = true;
			ObjectPool.PoolObject2(cursors[i].gameObject, false);
		}
		// Cleared once after the loop, since every cursor in it was pooled.
		cursors.Clear();
		
		PlayerActionSelector.isEnabled = false;
		
		_controller.StartCoroutine(ShowConversation());
	}
	
	private IEnumerator ShowConversation()
	{
		yield return _controller.StartCoroutine(DialogueTree.Play(TutorialEncounterEvent.instance.NextConversation));
		
		// Darken the screen
		GameCamera.instance.screenFlasher.sprite.color = new Color(0f, 0f, 0f, 0.5f);
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(true);
		// From tweens from Color.clear to the half-black color just set, so the overlay fades in
		// over 0.5 seconds instead of appearing at once.
		Tweener tween = HOTween.From(GameCamera.instance.screenFlasher.sprite, 0.5f, new TweenParms().
			Prop("color", Color.clear).
			Ease(EaseType.Linear));
		yield return _controller.StartCoroutine(tween.WaitForCompletion());
		
		// Show label and hand on Steven's GUI
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_9", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowHand(
				TutorialHandType.Point, 
				new Vector3(36f, -75f, 0f), 
				GUICamera.instance.battleGUI.stevenGUI.transform, 
				TutorialHandDirection.Up, 
				"UI");
		
		// Wait for a Tap
		while ( true )
		{
			yield return null;
			
			// A left press or touch anywhere dismisses the hint; yielding first means the check
			// runs once per frame, starting the frame after the hint appears.
			if ( Input.GetMouseButtonDown(0) )
			{
				// Remove label and hand from Steven's GUI
				GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_9", "TUTORIALS"));
				GUILabelManager.instance.RemoveHand();
				break;
			}
		}
		
		// Show label and hand on the endTurnButton
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(true);
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_10", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		GUILabelManager.instance.ShowHand(
				TutorialHandType.Tap, 
				new Vector3(10f, 37f, 0f), 
				GUICamera.instance.battleGUI.endTurnButton.transform, 
				TutorialHandDirection.Left, 
				"UI");
	}
	
	/// <summary>
	/// The end-turn press does not end the turn directly: ActuallyEndTurn runs as the fade-out's
	/// OnComplete callback.
	/// </summary>
	protected override void OnEndTurnHandler()
	{
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		
		// Remove label and hand from the endTurnButton
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_10", "TUTORIALS"));
		GUILabelManager.instance.RemoveHand();
		
		// Fade out
		Tweener tween = HOTween.To(GameCamera.instance.screenFlasher.sprite, 0.5f, new TweenParms().
			Prop("color", Color.clear).
			Ease(EaseType.Linear).
			OnComplete(ActuallyEndTurn));
	}
	
	protected void ActuallyEndTurn()
	{
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(false);
		
		// Call base function
		base.OnEndTurnHandler();
	}
}
