using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemy turn of one Red boss phase. If the boss was brought down to the phase's threshold, the
/// phase ends (see RedBossSelectingActionState) before the enemies act.
/// </summary>
public class RedBossWaitingForEnemyTurnState : WaitingForEnemyTurnState
{
	private List<Conversation> _conversations;
	private Conversation _postConversation;
	private int _healthThreshold;
	private List<string> _itemIds;
	private bool _isFinal;

	public RedBossWaitingForEnemyTurnState(List<Conversation> conversations, Conversation postConversation, int healthThreshold, List<string> itemIds, bool isFinal)
	{
		_conversations = conversations;
		_postConversation = postConversation;
		_healthThreshold = healthThreshold;
		_itemIds = itemIds;
		_isFinal = isFinal;
	}

	protected override IEnumerator PerformEnemyAttacks()
	{
		if (RedBossSelectingActionState.IsPhaseOver(_controller, _postConversation, _healthThreshold))
		{
			yield return _controller.StartCoroutine(RedBossSelectingActionState.PlayPhaseEnd(_controller, _conversations, _postConversation, _itemIds, _isFinal));
			if (_isFinal)
			{
				_controller.CheckForBattleComplete(BattleState.EndRound);
				yield break;
			}
		}

		yield return _controller.StartCoroutine(base.PerformEnemyAttacks());
	}
}
