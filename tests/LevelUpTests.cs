using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: after a battle the XP bars fill and each hero on a new level picks a reward, kept in the save.</summary>
public class LevelUpTests
{
	/// <summary>Garnet punches the scorpion, with both taps in time.</summary>
	static void Punch(GameHost host)
	{
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap IndigoScorpionTap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 3");
	}

	[Fact]
	public void AfterTheBattleGarnetReachesLevelTwoAndTheAbilityPickedIsKeptInTheSave()
	{
		string data = TestHost.NewDataPath();
		GameHost host = BattleStart.Start(data);
		GameController game = GameController.instance;
		CharacterLevel garnet = game.party[1].level;
		garnet.AddXP(60);
		host.Go("north");
		GemGUI panel = GUICamera.instance.battleGUI.GetGemGUI(Character.Garnet);
		Assert.Equal(30f, panel.xpBar.fill.Width, 1);

		Punch(host);
		host.Run("tap EndTurn");
		host.TapStar();
		host.Run("wait 4");
		Punch(host);
		host.Run("wait 4");

		// The bar has filled into the new level; the popup offers the level's two rewards.
		Assert.Equal(2, garnet.level);
		Assert.Equal(140, garnet.xp);
		Assert.Equal(20f, panel.xpBar.fill.Width, 1);
		LevelUpPopup popup = Object.FindObjectsOfType<LevelUpPopup>().Single(p => p.gameObject.activeInHierarchy);
		Assert.Equal(Character.Garnet, popup.playerCharacter.character);
		Assert.Equal("2", popup.levelValueTextMesh.text);
		Assert.Equal(LevelUpRewardType.Stat, popup.button1.reward.type);
		Assert.Equal("Shield Breaker", popup.button2.reward.ability.actionName);
		Assert.False(popup.button3.gameObject.activeSelf);
		Assert.Equal(BattleState.Victory, BattleController.instance.stateType);

		host.Run("tap Reward2", "wait 4");
		Assert.NotNull(game.party[1].battleChar.GetAbilityByName("Shield Breaker"));
		Assert.False(popup.gameObject.activeInHierarchy);
		Assert.Equal(BattleResult.Victory, BattleController.instance.battleResult);
		Assert.Null(Object.FindObjectsOfType<LevelUpPopup>().FirstOrDefault(p => p.gameObject.activeInHierarchy));

		// Started again on the same save, Garnet is at level 2 with the ability.
		BattleStart.Start(data);
		BattleCharacter again = GameController.instance.party[1].battleChar;
		Assert.Equal(2, again.level.level);
		Assert.NotNull(again.GetAbilityByName("Shield Breaker"));
		Assert.Equal(4, again.stats.calculatedAttack);
	}

	[Fact]
	public void StevensLevelUpsOfferEachOfHisAbilitiesByNameTheEscapeByHisLastLevel()
	{
		// XP as battles give it: Steven reaches level 5; the popups follow the chest room's event.
		GameHost host = LevelStart.Start();
		host.Run("drag 800 400 200 400", "wait 7");
		GameController.instance.party[0].level.AddXP(400);
		host.Run("drag 800 400 200 400", "wait 2", "tap Chest", "wait 14");
		var offered = new System.Collections.Generic.List<string>();
		for (int level = 2; level <= 5; level++)
		{
			LevelUpPopup popup = Object.FindObjectsOfType<LevelUpPopup>().Single(p => p.gameObject.activeInHierarchy);
			Assert.Equal(level.ToString(), popup.levelValueTextMesh.text);
			offered.AddRange(new[] { popup.button1, popup.button2, popup.button3 }.Select(b => b.abilityNameTextMesh.text.Replace("\n", " ")));
			host.Run("tap Reward1", "wait 4");
		}
		Assert.Equal(new[] { "Strong Song", "Defense Song", "Lucky Song", "Beefy Song", "Cure Song", "Escape" }.Select(n => "Unlock " + n), offered.Distinct());
		Assert.NotNull(GameController.instance.party[0].battleChar.GetAbilityByName("Lucky Song"));
	}
}
