/*
 * Tutorial scorpion attack that pauses the game once, when the tap star is active and scaled past
 * 0.75 on x, shows a tap prompt and hand, and resumes on the next tap; ignoreCancelWindow is set
 * for the whole attack.
 */
using UnityEngine;

public class TutorialIndigoScorpionBasicAttack : IndigoScorpionBasicAttack
{
	protected bool showingLabel = false;
	protected bool isDone = false;
	
	public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		ignoreCancelWindow = true;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(tapStar == null) return;
		
		// isDone makes the prompt appear only once per effect instance.
		if(isDone) return;
		
		if(!showingLabel && tapStar.gameObject.activeSelf && tapStar.animAdapter.scale.x > 0.75f)
		{
			showingLabel = true;
			
			GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_11", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10), -1f, false, "UI");
			GUILabelManager.instance.ShowHand(TutorialHandType.Tap, new Vector3(-45, 60), GUICamera.instance.anchorLowerRight, TutorialHandDirection.Left, "UI");
			
			// Time.deltaTime becomes 0, so the base bonus countdown halts until the resuming tap,
			// which base.Update also sees.
			Time.timeScale = 0;
			
			prevTapTime = 0;
		}
		else if(showingLabel)
		{
			// check for tap
			if(Input.GetMouseButtonDown(0))
			{
				showingLabel = false;
				
				isDone = true;
				
				Time.timeScale = 1;
				
				GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BATTLE_11", "TUTORIALS"));
				GUILabelManager.instance.RemoveHand();
			}
		}
	}
}
