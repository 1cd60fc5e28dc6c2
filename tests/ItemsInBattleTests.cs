using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: items used in battle (and the XP gem, while exploring too) do their work on their targets and are used up.</summary>
public class ItemsInBattleTests
{
	[Fact]
	public void StevenGivesAPotionFromTheBackpackOnceATurnAndItIsUsedUp()
	{
		GameHost host = BattleStart.Start();
		Item potion = GameData.items["Heal Potion"];
		PlayerInventory.instance.AddItem(potion, 2, false);
		host.Go("north");
		GameController game = GameController.instance;
		game.party[1].battleChar.stats.hitPoints = 5;

		// The first tap on the item shows its description; the second picks it; then the target.
		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("Heal Potion");
		Assert.Equal(BattleState.SelectingAction, BattleController.instance.stateType);
		host.TapAction("Heal Potion");
		host.Run("tap GarnetTap", "wait 4");
		Assert.Equal(15, game.party[1].battleChar.stats.hitPoints);
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(potion));
		Assert.True(BattleController.instance.itemUsed);

		// Only one item a turn: the backpack is now closed to Steven.
		host.Run("tap StevenTap");
		Assert.False(PlayerActionSelector.GetItemsButton().isEnabled);
	}

	[Fact]
	public void EachItemEffectDoesItsWorkOnItsTarget()
	{
		GameHost host = BattleStart.Start();
		foreach (Consumable item in BattleItems.items.Values) PlayerInventory.instance.AddItem(item, 1, false);
		host.Go("north");
		BattleController battle = BattleController.instance;
		GameController game = GameController.instance;
		PlayerCharacter steven = game.party[0];
		BattleCharacter garnet = game.party[1].battleChar, amethyst = game.party[2].battleChar, pearl = game.party[3].battleChar;
		System.Action<string, BattleCharacter> use = (name, target) =>
		{
			battle.PerformAction(steven, new List<BattleCharacter> { target }, BattleItems.items[name]);
			host.Run("wait 4");
			Assert.Equal(0, PlayerInventory.instance.GetNumItems(BattleItems.items[name]));
		};

		garnet.AddStatusEffect(typeof(AttackDown), 3);
		garnet.AddStatusEffect(typeof(AttackUp), 3);
		use("Cure", garnet);
		Assert.Null(garnet.GetComponent<AttackDown>());
		Assert.NotNull(garnet.GetComponent<AttackUp>());

		amethyst.stats.hitPoints = 0;
		amethyst.MarkAsDead();
		use("Revive Gem", amethyst);
		Assert.False(amethyst.properties.isFallen);
		Assert.Equal(8, amethyst.stats.hitPoints);

		use("Attack Up", pearl);
		Assert.NotNull(pearl.GetComponent<AttackUp>());
		Assert.Equal(StatusEffect.ICON_TYPE, pearl.statusIcons.GetChild(0).name);

		use("Bagel Sandwich", steven.battleChar);
		Assert.Equal(5, battle.players.Count);
		Assert.IsType<BagelSandwichBC>(battle.players[4]);

		int stars = battle.starCount;
		use("Star Fruit", steven.battleChar);
		Assert.Equal(stars + 2, battle.starCount);

		// The discount (5) lowers the next ability's cost once: Rocket Punch costs 4 instead of 9.
		use("Star Discount", steven.battleChar);
		Assert.Equal(4, garnet.GetAbilityStarCost(Battle.abilities["Rocket Punch"]));

		// A star point dropped in battle is used when picked up, not kept.
		stars = battle.starCount;
		BattleHelper.DropItem(BattleItems.items["Star Point"], 1, battle.enemies[0]);
		host.Run("wait 1.5", "tap ItemDrop", "wait 1");
		Assert.Equal(stars + 1, battle.starCount);
	}

	[Fact]
	public void TheXPGemGivenFromTheBackpackFillsAGemsLevelWhileExploringAndInBattle()
	{
		GameHost host = BattleStart.Start();
		Item gem = BattleItems.items["XP Gem"];
		PlayerInventory.instance.AddItem(gem, 1, false);
		CharacterLevel garnet = GameController.instance.party[1].level;

		// Her panel, up from a tap on her, goes back to the pool when she is hidden (as a warp pad hides the party; done
		// directly here); her next tap shows it again, for its time.
		System.Func<bool> panel = () => Object.FindObjectsOfType<GemGUI>().Any(g => g.gameObject.activeInHierarchy && g.playerCharacter == garnet.GetComponent<PlayerCharacter>());
		host.Run("tap GarnetTap", "wait 0.5");
		garnet.gameObject.SetActive(false);
		garnet.gameObject.SetActive(true);
		Assert.False(panel());
		host.Run("tap GarnetTap", "wait 0.5");
		Assert.True(panel());
		host.Run("wait 3");
		Assert.False(panel());

		// Outside battles the backpack opens over Steven; the gem goes to Garnet, whose panel drops in as the XP fills.
		GiveXPGemToGarnet(host, "wait 1.5");
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(gem));
		Assert.Equal(2, garnet.level);
		Assert.Equal(100, garnet.xp);
		Assert.Contains("text Level: \"2\"", host.Execute("look"));
		Assert.Contains("Sound: sfx_levelup", TestHost.Log());

		// Then the level-up popup offers the level's rewards.
		host.Run("wait 4", "tap Reward1", "wait 3");
		Assert.Equal(5, GameController.instance.party[1].battleChar.stats.calculatedAttack);
		Assert.Equal(2, garnet.data.lastRewardLevel);

		// In a battle the gem fills her XP the same way, without her panel, and the popup follows the backpack.
		PlayerInventory.instance.AddItem(gem, 1, false);
		host.Go("north");
		GiveXPGemToGarnet(host, "wait 3");
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(gem));
		Assert.Equal(3, garnet.level);
		Assert.Equal(200, garnet.xp);
		host.Run("tap Reward1", "wait 3");
		Assert.Equal(3, garnet.data.lastRewardLevel);
	}

	/// <summary>Steven's backpack opens, the XP gem is tapped twice (its description, then the pick) and goes to Garnet; then the wait.</summary>
	static void GiveXPGemToGarnet(GameHost host, string wait)
	{
		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("XP Gem");
		host.TapAction("XP Gem");
		host.Run("tap GarnetTap", wait);
	}

	[Fact]
	public void TheStarFruitFoundInLevelOneWorksInALevelTwoBattleAfterARestart()
	{
		// Level 1 played to its end (its sound room gives a star fruit); then a new start goes straight to Level 2.
		string data = TestHost.NewDataPath();
		LevelStart.ThroughLevel1(data, 0);
		GameHost host = LevelStart.Start("Level2", data);
		Item fruit = LevelItems.Get<Item>("Star Fruit");
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(fruit));
		host.Go("north");
		BattleController battle = BattleController.instance;
		int stars = battle.starCount;

		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("Star Fruit");
		host.TapAction("Star Fruit");
		host.Run("wait 4");
		Assert.Equal(stars + 2, battle.starCount);
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(fruit));
	}
}
