/*
 * Target-selection step that shows a targeting hint on entry and removes it on Exit, leaving the
 * base behavior otherwise unchanged.
 */
using UnityEngine;


public class TutorialSelectingTargetsStateOne : SelectingTargetsState
{
	public TutorialSelectingTargetsStateOne()
	{
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		// Show instruction on how to select a target
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_4", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		Vector3 pos = GUICamera.instance.transform.position;
		// Keeps the GUI camera's x and y with z forced to zero; no parent is passed to
		// ShowGameHand, so the hand sits at this position.
		pos.z = 0f;
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Point, pos, null, TutorialHandDirection.Right, 1f, "Tutorial");
	}
	
	public override void Exit ()
	{
		base.Exit ();
		
		// Remove instructions
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_4", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
	}
}
