using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: the shop shows its wares with prices and descriptions; buying takes the currency and gives the item.</summary>
public class ShopTests
{
	[Fact]
	public void ShopShowsItsItemsSellsForCurrencyAndRefusesWhenThereIsTooLittle()
	{
		GameHost host = ToShop();
		string look = host.Execute("look");
		Assert.Contains("ShopItemLeft", look);
		Assert.Contains("ShopItemCenter", look);
		Assert.Contains("ShopItemRight", look);
		PlayerInventory.instance.SetCurrency(50, false);

		host.Run("tap ShopItemLeft", "wait 2");
		look = host.Execute("look");
		Assert.Contains("ShopItemName: \"STAR FRUIT\"", look);
		Assert.Contains("ShopItemDescription: \"A SWEET FRUIT OF LIGHT\"", look);
		Assert.Contains("ShopCost: \"25\"", look);
		host.Run("tap Buy", "wait 3");
		Assert.Equal(25, PlayerInventory.instance.currency);
		Assert.Equal(2, PlayerInventory.instance.GetNumItems(LevelItems.Get<Item>("Star Fruit")));
		Assert.Equal(25, SaveUtility.GetInt("currency"));

		// The badge costs 40: with 25 the purchase is refused.
		host.Run("tap ShopItemRight", "wait 2", "tap Buy", "wait 1");
		Assert.Equal(25, PlayerInventory.instance.currency);
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(LevelItems.Get<Item>("Shield Badge")));
		Assert.Contains("Not enough light stones", host.Execute("look"));
	}

	[Fact]
	public void TheTogetherBreakfastBoughtInTheShopHealsEveryGemButNotStevenWhileExploring()
	{
		GameHost host = ToShop();
		PlayerInventory.instance.SetCurrency(50, false);
		// Out of the shop's room, where the action selector stays closed.
		host.Run("tap ShopItemCenter", "wait 2", "tap Buy", "wait 3", "drag 500 200 500 600", "wait 4");
		Item breakfast = LevelItems.Get<Item>("Together Breakfast");
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(breakfast));
		Assert.Equal(20, PlayerInventory.instance.currency);

		GameController game = GameController.instance;
		foreach (PlayerCharacter pc in game.party) pc.battleChar.stats.hitPoints = 1;
		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("Together Breakfast");
		host.TapAction("Together Breakfast");
		host.Run("wait 3");
		Assert.All(game.party.Skip(1), p => Assert.Equal(p.battleChar.stats.calculatedHitPoints, p.battleChar.stats.hitPoints));
		Assert.Equal(1, game.party[0].battleChar.stats.hitPoints);
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(breakfast));
	}

	[Fact]
	public void TheDescriptionFollowsTheLastTapWhileTheBubbleIsStillAnimating()
	{
		GameHost host = ToShop();
		// A tap on an item while the bubble's hide still plays: the bubble shows the item.
		host.Run("tap ShopItemLeft", "wait 2", "tap ScreenTouch", "tap ShopItemLeft", "wait 3");
		Assert.Contains("ShopItemName: \"STAR FRUIT\"", host.Execute("look"));
		Assert.NotNull(GameHost.FindItem("Buy"));
		// A touch outside while the bubble still turns to the next item: it hides, and nothing throws.
		host.Run("tap ShopItemCenter", "wait 1.2", "tap ScreenTouch", "wait 3");
		Assert.Null(GameHost.FindItem("Buy"));
		Assert.DoesNotContain("Exception", TestHost.Log());
	}

	[Fact]
	public void TheShopRoomKeepsTheActionSelectorClosedAndThePartyFollowsAgainOnceOut()
	{
		GameHost host = ToShop();
		host.Run("tap ShopItemLeft", "wait 2", "tap StevenTap", "wait 1");
		Assert.Null(GameHost.FindItem("ActionButton"));
		host.Run("drag 500 200 500 600", "wait 4", "tap StevenTap", "wait 1");
		Assert.All(GameController.instance.party.Skip(1), p => Assert.True(p.follow.enabled));
		Assert.NotNull(GameHost.FindItem("ActionButton"));
	}

	[Fact]
	public void LeavingTheLevelFromTheShopRoomLeavesTheActionSelectorWorkingInTheNextLevel()
	{
		GameHost host = ToShop();
		host.Run("tap PauseButton", "tap Exit", "wait 4", "tap TapToStart", "wait 2", "tap ChapterA", "wait 1", "tap Level1", "wait 8");
		host.Run("tap StevenTap", "wait 1");
		Assert.NotNull(GameHost.FindItem("ActionButton"));
	}

	/// <summary>Starts Level 1 and goes to the shop's room, north of the chest room.</summary>
	static GameHost ToShop()
	{
		GameHost host = LevelStart.Start();
		host.Run("drag 800 400 200 400", "wait 7", "drag 800 400 200 400", "wait 2", "tap Chest", "wait 10", "drag 500 600 500 200", "wait 4");
		Assert.Equal("ShopRoom", GameController.instance.curRoom.name);
		return host;
	}
}
