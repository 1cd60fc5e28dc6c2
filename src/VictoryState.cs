using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The battle is won: the party shares the defeated enemies' XP, the XP bars on the battle panel
/// fill, a level-up popup is shown for each hero who went up a level, and the battle ends.
/// </summary>
public class VictoryState : IBattleState
{
#region Fields

	protected BattleController _controller;

	/// <summary>
	/// Seconds the filled XP bars stay on screen.
	/// </summary>
	protected float xpDisplayTime = 1.5f;

#endregion

#region Custom Methods

	public virtual void Enter(BattleController controller, params object[] args)
	{
		_controller = controller;
		_controller.StartCoroutine(PlaySequence());
	}

	public virtual void Exit()
	{
	}

	/// <summary>
	/// XP, then level-ups, then SequenceComplete.
	/// </summary>
	protected virtual IEnumerator PlaySequence()
	{
		GFAudioManager.instance.FadeOut("battle_music", 1f);
		GFAudioManager.instance.PlayClip("sfx_battle_victory", 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		int xp = 0;
		List<BattleCharacter> defeated = _controller.startingEnemies;
		for (int i = 0; i < defeated.Count; i++)
		{
			xp += Mathf.Max(0, defeated[i].xpReward);
		}

		if (xp > 0)
		{
			List<PlayerCharacter> party = _controller.party;
			for (int i = 0; i < party.Count; i++)
			{
				GemGUI gemGUI = GUICamera.instance.battleGUI.GetGemGUI(party[i].character);
				float oldWidth = (gemGUI != null) ? gemGUI.xpBar.fill.Width : 0f;

				party[i].level.AddXP(Mathf.CeilToInt(xp * party[i].level.xpBonus));

				// The bar grows from its old width to the new one.
				if (gemGUI != null && gemGUI.xpBar.fill.gameObject.activeSelf)
				{
					HOTween.From(gemGUI.xpBar.fill, 0.75f, new TweenParms().Prop("Width", oldWidth).Ease(EaseType.EaseOutSine).Delay(0.1f));
				}
			}

			ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage").Show(BattleMessageType.Other, "+" + xp + " XP", GameController.instance.leader.battleChar.top);
			yield return new WaitForSeconds(xpDisplayTime);
		}

		yield return _controller.StartCoroutine(ShowLevelUps());

		SequenceComplete();
	}

	/// <summary>
	/// One pooled popup shows each reward owed to each hero who levelled up.
	/// </summary>
	protected IEnumerator ShowLevelUps()
	{
		List<PlayerCharacter> party = _controller.party;
		for (int i = 0; i < party.Count; i++)
		{
			if (party[i].level.data.lastRewardLevel >= party[i].level.level)
			{
				continue;
			}

			LevelUpPopup popup = ObjectPool.instance.GetObjectByComponent<LevelUpPopup>("LevelUp_Menu", false);
			popup.transform.parent = GUICamera.instance.anchorMiddleCenter;
			popup.transform.localPosition = new Vector3(0f, 0f, -150f);

			while (party[i].level.data.lastRewardLevel < party[i].level.level)
			{
				yield return _controller.StartCoroutine(popup.Show(party[i]));
				popup.gameObject.SetActive(false);
			}

			ObjectPool.PoolObject2(popup.gameObject, false);
		}
	}

	/// <summary>
	/// Ends the battle.
	/// </summary>
	protected virtual void SequenceComplete()
	{
		_controller.CompleteVictory();
	}

#endregion
}
