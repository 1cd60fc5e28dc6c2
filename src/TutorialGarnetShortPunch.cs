/*
 * Tutorial Garnet attack that pauses at the hit frame of a non-final attack, shows a tap prompt
 * and hand, and resumes on the next tap; ignoreCancelWindow stops taps around the window being
 * cancelled or counted late.
 */
using UnityEngine;

public class TutorialGarnetShortPunch : GarnetBasicAttack
{
	private bool showingLabel = false;
	
	public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		ignoreCancelWindow = true;
	}
	
	protected override void OnEnterFrame(int frame)
	{
		base.OnEnterFrame(frame);
		
		// hit frame
		if(!isFinalAttack && frame == hitFrame)
		{
			showingLabel = true;
			
			GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_5", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10), -1f, false, "UI");
			GUILabelManager.instance.ShowHand(TutorialHandType.Tap, new Vector3(-45, 60), GUICamera.instance.anchorLowerRight, TutorialHandDirection.Left, "UI");
			
			// With timeScale at 0, Time.deltaTime is 0, so the base bonus countdown stops until
			// the tap.
			Time.timeScale = 0;
			
			prevTapTime = 0;
		}
	}
	
	protected override void Update()
	{
		// base.Update runs first in the same frame, so the tap that resumes time also reaches the
		// bonus-tap logic.
		base.Update();
		
		if(showingLabel)
		{
			// check for tap
			if(Input.GetMouseButtonDown(0))
			{
				Time.timeScale = 1;
				
				showingLabel = false;
				
				GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_5", "TUTORIALS"));
				GUILabelManager.instance.RemoveHand();
			}
		}
	}
}
