/*
 * Target-selection step that shows a targeting label and a tapping hand at the first enemy on
 * entry, blocks deselection, and removes both hints before the base Exit runs.
 */
using UnityEngine;


public class Tutorial_ShieldBreaker_SelectingTargetsState_1 : SelectingTargetsState
{
	public Tutorial_ShieldBreaker_SelectingTargetsState_1()
	{
	}
	
	public override void Enter (BattleController controller, params object[] args)
	{
		base.Enter (controller, args);
		
		GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_4", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		// controller.enemies must hold at least one entry, or indexing [0] throws; the hand is
		// offset from that enemy's transform.
		GUILabelManager.instance.ShowGameHand(TutorialHandType.Tap, new Vector3(-7f, 57f, 0f), controller.enemies[0].transform, TutorialHandDirection.Right, 1f, "Tutorial");
	}
	
	protected override void OnDeselectTargetHandler ()
	{
		// Disable the ability to deselect
	}
	
	public override void Exit ()
	{
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_4", "TUTORIALS"));
		GUILabelManager.instance.RemoveGameHand();
		
		base.Exit ();
	}
}
