using System.Collections;
using UnityEngine;

/// <summary>
/// Last tutorial table: the next conversation plays on the first turn, then the player fights
/// freely for the rest of the battle.
/// </summary>
public class TutorialSelectingActionStateFive : SelectingActionState
{
	private bool _conversationPlayed;

	public TutorialSelectingActionStateFive()
	{
	}

	public override void Enter(BattleController controller, params object[] args)
	{
		base.Enter(controller, args);

		if (_conversationPlayed)
		{
			return;
		}
		_conversationPlayed = true;

		PlayerActionSelector.isEnabled = false;
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		_controller.StartCoroutine(ShowConversation());
	}

	private IEnumerator ShowConversation()
	{
		yield return _controller.StartCoroutine(DialogueTree.Play(TutorialEncounterEvent.instance.NextConversation));

		// Only if the turn is still being chosen; the battle may have moved on meanwhile.
		if (_controller.stateType == BattleState.SelectingAction)
		{
			GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(true);
			PlayerActionSelector.isEnabled = true;
			GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BATTLE_14", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 3f, false, "UI");
		}
	}
}
