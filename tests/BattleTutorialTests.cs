using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: the battle tutorials guide each step of their battles (and the backpack's after it) and finish.</summary>
public class BattleTutorialTests
{
	/// <summary>The texts of the tutorial labels shown.</summary>
	static List<string> Labels()
	{
		return Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.gameObject.activeInHierarchy && t.name == "GUILabel").Select(t => t.text).ToList();
	}

	/// <summary>What the tutorial hands shown point at, each "type@parent" (not those fading out).</summary>
	static List<string> Hands()
	{
		return Object.FindObjectsOfType<TutorialHand>().Where(h => h.gameObject.activeInHierarchy && h.transform.parent != GUILabelManager.instance.transform)
			.Select(h => h.type + "@" + (h.transform.parent != null ? h.transform.parent.name : "")).ToList();
	}

	/// <summary>Runs a conversation of one line to its end (the line shows, a touch closes it).</summary>
	static void Talk(GameHost host)
	{
		host.Run("wait 2", "touch 500 300", "wait 2");
	}

	/// <summary>Goes from level 1's start to the room south of the room the given way (east once or more).</summary>
	static GameController GoSouthOf(GameHost host, int east)
	{
		for (int i = 0; i < east; i++) host.Go("east", 6);
		host.Go("south");
		return GameController.instance;
	}

	/// <summary>Steven runs from the battle, his escape (given him here) sure to work.</summary>
	static void RunAway(GameHost host)
	{
		GameObject effect = ObjectPool.instance.GetObjectForType("StevenEscape", false, default(Vector3), false);
		effect.GetComponent<StevenEscape>().escapeChance = 1;
		ObjectPool.PoolObject2(effect, false);
		GameController.instance.party[0].battleChar.AddAbility(Battle.abilities["Escape"]);
		host.Run("tap StevenTap");
		host.TapAction("Escape");
		host.Run("wait 4");
		Assert.Equal(BattleResult.Escape, BattleController.instance.battleResult);
	}

	/// <summary>Leaves the room north and comes back, then runs the tutorial's opening line.</summary>
	static void ComeBack(GameHost host)
	{
		host.Go("north");
		host.Go("south");
		host.Run("wait 1");
		Talk(host);
	}

	/// <summary>Garnet's shield breaker on the shielded scorpion, its meter stopped at its best.</summary>
	static void BreakShield(GameHost host)
	{
		host.Run("tap ShieldedScorpionTap");
		ShieldBreakerMeter meter = null;
		for (int i = 0; i < 150 && (meter == null || meter.animator.currentClip.name != "idle" || meter.animator.currentAnim.currentFrame < 14); i++)
		{
			Engine.Step();
			meter = Object.FindObjectsOfType<ShieldBreakerMeter>().FirstOrDefault(m => m.gameObject.activeInHierarchy);
		}
		host.Run("touch 512 384", "wait 4");
	}

	[Fact]
	public void TheFirstBattleTutorialLeadsGarnetAmethystAndStevenStepByStepToAVictory()
	{
		GameHost host = LevelStart.Start("Level1");
		GameController game = GoSouthOf(host, 1);
		BattleController battle = BattleController.instance;
		Assert.Equal("TutorialRoom", game.curRoom.name);
		Talk(host);
		host.Run("wait 2");
		Talk(host);
		Assert.False(BattleHelper.useCriticalDamage);

		// Garnet's step: only she opens, only Short Punch goes; each hit but the last stops time until a tap.
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_2"), Labels());
		Assert.Equal(new[] { "Point@Garnet(Clone)" }, Hands());
		Assert.False(GUICamera.instance.battleGUI.endTurnButton.gameObject.activeSelf);
		host.Run("tap AmethystTap");
		Assert.Null(PlayerActionSelector.selectedCharacter);
		host.Run("tap GarnetTap");
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_3"), Labels());
		// Her hand, put away while it fades (set here as a hidden parent would), shows whole when next used.
		TutorialHand faded = Object.FindObjectsOfType<TutorialHand>().Single(h => h.gameObject.activeInHierarchy && h.transform.parent == GUILabelManager.instance.transform);
		ObjectPool.PoolObject2(faded.gameObject, false);
		host.TapAction("Short Punch");
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_4"), Labels());
		host.Run("wait 0.5");
		Assert.True(faded.gameObject.activeInHierarchy);
		Assert.Equal(1, faded.palmSprite.color.a);
		host.Run("tap TutorialScorpionTap", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_5"), Labels());
		host.Run("touch 500 300", "wait 1");
		Assert.Equal(0, Time.timeScale);
		host.Run("touch 500 300", "wait 4");
		Assert.Equal(1, Time.timeScale);
		Assert.True(battle.enemies[0].stats.hitPoints < 30);

		// Amethyst's step, her whip as the tutorial's own.
		Talk(host);
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_6"), Labels());
		host.Run("tap AmethystTap");
		host.TapAction("Whip It Good");
		host.Run("wait 1");
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_7"), Labels());
		host.Run("touch 500 300", "wait 1", "touch 500 300", "wait 4");

		// Steven's panel is pointed out, then the end of the turn; the sting goes for Pearl, who blocks on the hint.
		Talk(host);
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_9"), Labels());
		Assert.Equal(new[] { "Point@StevenGUI" }, Hands());
		host.Run("touch 500 300", "wait 0.5");
		Assert.Equal(new[] { "Tap@EndTurn" }, Hands());
		host.Run("tap EndTurn", "wait 4");
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_11"), Labels());
		host.Run("touch 500 300", "wait 2");
		Assert.Equal(13, game.party[3].battleChar.stats.hitPoints);

		// Steven encourages Pearl, the only target taken; then the party fights freely.
		Talk(host);
		host.Run("tap StevenTap");
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_13"), Labels());
		host.TapAction("Encourage");
		Assert.Equal(new[] { "Point@Pearl(Clone)" }, Hands());
		host.Run("tap GarnetTap");
		Assert.Equal(BattleState.SelectingTargets, battle.stateType);
		host.Run("tap PearlTap", "wait 3");
		Talk(host);
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_14"), Labels());
		host.Run("wait 3", "tap GarnetTap");
		Assert.Empty(Hands());
		host.TapAction("Short Punch");
		host.Run("tap TutorialScorpionTap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 4");

		// The last line, then the victory finishes the tutorial, its arrows showing the way on.
		Assert.Equal(BattleState.Victory, battle.stateType);
		Assert.False(game.curRoom.onEnterRoomEvents[0].isComplete);
		Talk(host);
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.True(game.curRoom.onEnterRoomEvents[0].isComplete);
		Assert.Equal(1, SaveUtility.GetInt("TutorialEncounterCompleted", 0));
		Assert.True(BattleHelper.useCriticalDamage);
		Assert.True(TutorialEncounterEvent.instance.whiteArrow1.gameObject.activeSelf);
		Assert.True(game.isEnabled);
	}

	[Fact]
	public void TheShieldBreakerTutorialMakesGarnetBreakTheShieldThenExplainsTheDefenseDown()
	{
		GameHost host = LevelStart.Start("Level1");
		GameController.instance.party[1].battleChar.AddAbility(Battle.abilities["Shield Breaker"]);
		host.Go("east", 6);
		host.Go("east", 2);
		host.Run("tap Chest", "wait 10");
		GameController game = GoSouthOf(host, 0);
		BattleController battle = BattleController.instance;
		Assert.Equal("ShieldTutorialRoom", game.curRoom.name);
		host.Run("wait 1");
		Talk(host);

		// Steven runs once the shield is broken; coming back, the tutorial begins again, its scorpion there once.
		host.Run("tap GarnetTap");
		host.TapAction("Shield Breaker");
		BreakShield(host);
		host.Run("touch 500 300", "wait 0.5");
		RunAway(host);
		ComeBack(host);
		Assert.Single(battle.enemies);

		// Only Garnet, only the shield breaker, on the scorpion the hand taps.
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_2"), Labels());
		host.Run("tap GarnetTap");
		Assert.Equal(TestHost.Texts("TUTORIAL_SHIELDBREAKER"), Labels());
		Assert.False(PlayerActionSelector.GetActionButtonByName("Short Punch").uiItem.enabled);
		host.TapAction("Shield Breaker");
		Assert.Equal(new[] { "Tap@ShieldedScorpion" }, Hands());
		BreakShield(host);
		ShieldedBC enemy = (ShieldedBC)battle.enemies[0];
		Assert.False(enemy.isShielded);

		// The defense-down message holds the turn until a tap; then a hero's abilities are explained.
		Assert.Equal(TestHost.Texts("USE_SHIELDBREAKER"), Labels());
		host.Run("tap AmethystTap");
		Assert.Null(PlayerActionSelector.selectedCharacter);
		host.Run("touch 500 300", "wait 0.5", "tap AmethystTap");
		Assert.Equal(TestHost.Texts("TUTORIAL_ABILITYDESCS"), Labels());
		enemy.stats.hitPoints = 1;
		host.TapAction("Whip It Good");
		host.TapStar();
		host.Run("wait 8");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.Empty(Labels());
		Assert.True(game.curRoom.onEnterRoomEvents[0].isComplete);
		Assert.Equal(1, SaveUtility.GetInt("TutorialShieldBreakerCompleted", 0));
	}

	[Fact]
	public void TheBackpackTutorialHasStevenEatAStarFruitInBattleAndGiveTheCookieCatItDropsAfter()
	{
		GameHost host = LevelStart.Start("Level1");
		host.Go("east", 6);
		host.Go("east", 2);
		host.Run("tap Chest", "wait 10");
		host.Go("east", 3);
		GameController game = GoSouthOf(host, 0);
		BattleController battle = BattleController.instance;
		Item fruit = LevelItems.Get<Item>("Star Fruit");
		Assert.Equal("ItemTutorialRoom", game.curRoom.name);
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(fruit));
		PlayerInventory.instance.AddItem(fruit);
		host.Run("wait 1");
		Talk(host);

		// In battle: Steven, his backpack, the star fruit (its description first), which adds two stars.
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_12"), Labels());
		host.Run("tap StevenTap");
		Assert.Equal(TestHost.Texts("TUTORIAL_BACKPACK_1"), Labels());
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		Assert.Equal(TestHost.Texts("TUTORIAL_BACKPACK_2"), Labels());
		host.TapAction("Star Fruit");
		Assert.Equal(TestHost.Texts("TAP_TO_USE"), Labels());
		host.TapAction("Star Fruit");
		host.Run("wait 3");
		Assert.Equal(5, battle.starCount);
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(fruit));

		// Steven runs the next turn: no cookie cat, no backpack tutorial; coming back (a second star fruit, given
		// here), the tutorial begins again, its scorpion there once.
		host.Run("tap EndTurn", "wait 6");
		RunAway(host);
		Assert.Empty(Labels());
		ComeBack(host);
		Assert.Single(battle.enemies);
		Assert.Equal(TestHost.Texts("TUTORIAL_BATTLE_12"), Labels());
		host.Run("tap StevenTap");
		PlayerActionSelector.GetItemsButton().uiItem.SimulateClick();
		host.Run("wait 1.5");
		host.TapAction("Star Fruit");
		host.TapAction("Star Fruit");
		host.Run("wait 3");
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(fruit));

		// The scorpion beaten drops a cookie cat; while exploring, Steven gives it to Garnet from the backpack.
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap IndigoScorpionTap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 6");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.Equal(TestHost.Texts("TUTORIAL_BACKPACK_4"), Labels());
		Assert.Equal(new[] { "Tap@Steven(Clone)" }, Hands());
		Assert.False(game.curRoom.onEnterRoomEvents[0].isComplete);
		host.Run("tap StevenTap", "wait 0.5");
		Assert.Equal(TestHost.Texts("TUTORIAL_BACKPACK_3"), Labels());
		host.TapAction("Cookie Cat");
		host.TapAction("Cookie Cat");
		Assert.Equal(TestHost.Texts("TUTORIAL_BACKPACK_5"), Labels());
		game.party[1].battleChar.stats.hitPoints = 5;
		host.Run("tap GarnetTap", "wait 5");
		Assert.Equal(15, game.party[1].battleChar.stats.hitPoints);
		Assert.Equal(0, PlayerInventory.instance.GetNumItems(ItemDatabase.instance.GetItemByName("Cookie Cat")));
		Assert.True(game.curRoom.onEnterRoomEvents[0].isComplete);
		Assert.Equal(1, SaveUtility.GetInt("TutorialUseItemCompleted", 0));
		Assert.True(game.isEnabled);
	}
}
