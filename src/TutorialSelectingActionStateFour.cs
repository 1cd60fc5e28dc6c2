/// <summary>
/// Fourth tutorial turn: after the next conversation, the given character (Steven) must use the
/// named action, taken as tapped.
/// </summary>
public class TutorialSelectingActionStateFour : TutorialSelectingActionState
{
	public TutorialSelectingActionStateFour(Character character, string actionName)
		: base(character, actionName, null)
	{
		selectCharacterKey = "TUTORIAL_BATTLE_12";
		selectActionKey = "TUTORIAL_BATTLE_13";
	}
}
