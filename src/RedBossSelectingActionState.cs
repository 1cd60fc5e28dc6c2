using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player turn of one Red boss phase. Once the boss is held at the phase's hit point threshold,
/// the phase ends before the player picks: its conversations play, each dropping its item from
/// the boss, then the closing conversation, and the battle moves to the next phase. The final
/// phase ends the fight instead.
/// </summary>
public class RedBossSelectingActionState : SelectingActionState
{
	/// <summary>
	/// Phases already ended, by their closing conversation; the turn and enemy states of a phase
	/// share it.
	/// </summary>
	private static HashSet<Conversation> _endedPhases = new HashSet<Conversation>();

	private List<Conversation> _conversations;
	private Conversation _postConversation;
	private int _healthThreshold;
	private List<string> _itemIds;
	private bool _isFinal;

	public RedBossSelectingActionState(List<Conversation> conversations, Conversation postConversation, int healthThreshold, List<string> itemIds, bool isFinal)
	{
		_conversations = conversations;
		_postConversation = postConversation;
		_healthThreshold = healthThreshold;
		_itemIds = itemIds;
		_isFinal = isFinal;
	}

	public override void Enter(BattleController controller, params object[] args)
	{
		base.Enter(controller, args);

		if (!IsPhaseOver(controller, _postConversation, _healthThreshold))
		{
			return;
		}

		PlayerActionSelector.isEnabled = false;
		GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(false);
		_controller.StartCoroutine(EndPhase());
	}

	private IEnumerator EndPhase()
	{
		yield return _controller.StartCoroutine(PlayPhaseEnd(_controller, _conversations, _postConversation, _itemIds, _isFinal));

		if (_controller.stateType != BattleState.SelectingAction)
		{
			yield break;
		}

		if (_isFinal)
		{
			_controller.CheckForBattleComplete(BattleState.SelectingAction);
		}
		else
		{
			GUICamera.instance.battleGUI.endTurnButton.gameObject.SetActive(true);
			PlayerActionSelector.isEnabled = true;
		}
	}

	/// <summary>
	/// True once the boss is down to the threshold and the phase has not been ended yet.
	/// </summary>
	public static bool IsPhaseOver(BattleController controller, Conversation postConversation, int healthThreshold)
	{
		BattleCharacter boss = FindBoss(controller);
		return boss != null && !_endedPhases.Contains(postConversation) && boss.stats.hitPoints <= healthThreshold;
	}

	/// <summary>
	/// Plays the phase's conversations, dropping each one's item, then the closing one. The boss
	/// can be hurt again and the next phase's states take over; after the final phase the boss
	/// leaves the battle, which is then won.
	/// </summary>
	public static IEnumerator PlayPhaseEnd(BattleController controller, List<Conversation> conversations, Conversation postConversation, List<string> itemIds, bool isFinal)
	{
		_endedPhases.Add(postConversation);
		BattleCharacter boss = FindBoss(controller);

		for (int i = 0; i < conversations.Count; i++)
		{
			if (conversations[i] != null)
			{
				yield return controller.StartCoroutine(DialogueTree.Play(conversations[i]));
			}

			Item item = (i < itemIds.Count) ? FindItem(itemIds[i]) : null;
			if (item != null)
			{
				BattleHelper.DropItem(item, 1, boss);
				yield return new WaitForSeconds(1f);
			}
		}

		if (postConversation != null)
		{
			yield return controller.StartCoroutine(DialogueTree.Play(postConversation));
		}

		if (isFinal)
		{
			RedBossEvent.instance.Done();
			controller.enemies.Remove(boss);
			_endedPhases.Clear();
		}
		else
		{
			boss.properties.isInvincible = false;
			RedBossEvent.instance.NextState();
		}
	}

	private static BattleCharacter FindBoss(BattleController controller)
	{
		return controller.startingEnemies.Find(delegate(BattleCharacter bc) { return bc is RedBossBC; });
	}

	/// <summary>
	/// Looks an item up by its sprite name, then by its name.
	/// </summary>
	private static Item FindItem(string id)
	{
		List<Item> items = ItemDatabase.instance.items;
		Item item = items.Find(delegate(Item it) { return it != null && it.spriteName == id; });
		return (item != null) ? item : items.Find(delegate(Item it) { return it != null && it.itemName == id; });
	}
}
