/*
 * Shield Breaker follow-up turn. The first time it is entered, the base Enter is held off until a
 * tap dismisses an on-screen message, and a static flag makes later entries skip the message. Once
 * a character is selected a further label is shown, and deselecting removes it.
 */
using System.Collections;

using UnityEngine;


public class Tutorial_ShieldBreaker_SelectingActionState_2 : SelectingActionState
{
	public Tutorial_ShieldBreaker_SelectingActionState_2()
	{
	}
	
	/// <summary>
	/// Static, so once ShowMessage completes the flag stays set for every later instance in the
	/// same run.
	/// </summary>
	public static bool seenDefenseDownMessage = false;
	
	public override void Enter (BattleController controller, params object[] args)
	{
		if ( seenDefenseDownMessage )
		{
			base.Enter(controller, args);
		}
		else
		{
			controller.StartCoroutine( ShowMessage(controller, args) );
		}
	}
	
	private IEnumerator ShowMessage(BattleController controller, params object[] args)
	{
		GUILabelManager.instance.ShowLabel(Language.Get("USE_SHIELDBREAKER", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, false, "UI");
		
		while (true)
		{
			yield return null;
			
			// GetMouseButtonDown is true only in the frame of a press, so a press still held when
			// the label appears does not dismiss it.
			if ( Input.GetMouseButtonDown(0) )
			{
				break;
			}
		}
		
		GUILabelManager.instance.RemoveLabel(Language.Get("USE_SHIELDBREAKER", "TUTORIALS"));
		
		seenDefenseDownMessage = true;
		
		base.Enter(controller, args);
	}
	
	protected override void OnCharacterSelected(PlayerCharacter character)
	{
		base.OnCharacterSelected(character);
		
		// Checked after the base call, since the base handler may leave no character selected.
		if ( selectedCharacter != null )
		{
			GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_ABILITYDESCS", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), -1f, true, "UI");
		}
	}
	
	protected override void OnDeselectHandler()
	{
		base.OnDeselectHandler ();
		
		GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_ABILITYDESCS", "TUTORIALS"));
	}
}
