using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Job: each enemy acts on its turn with its own attacks and states, and the hero it attacks can block with a timed tap.</summary>
public class EnemyAttackTests
{
	[Fact]
	public void TheSeaFishBiteZapPuffUpThrowStarsAndShieldEachOtherWithBubbles()
	{
		GameHost host = EnemyBattle.Enter("SeaRoom");
		BattleController battle = BattleController.instance;
		BattleCharacter angler = battle.enemies[0], jelly = battle.enemies[1], star = battle.enemies[3];
		BluePufferFishBC puffer = (BluePufferFishBC)battle.enemies[2];
		Assert.Equal("Blue Angler Fish", angler.characterName);
		angler.abilities.RemoveAll(a => a.name != "Defend Bubble");
		EnemyBattle.Watch(battle);

		// The angler fish blows a bubble round a fish; the jelly fish's zap is blocked and does not paralyse; the
		// puffer fish puffs up (its spike is its next move); the star fish's three stars all land.
		host.Run("tap EndTurn");
		Assert.True(host.Window<BlueJellyFishAttack>());
		host.Run("touch 512 384");
		Assert.True(host.Window<BlueStarFishAttack>());
		host.Run("wait 5");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		BattleCharacter bubbled = battle.enemies.Single(e => e.GetComponent<BlueAnglerFishBubble>() != null);
		Assert.NotEqual(angler, bubbled);
		Assert.True(EnemyBattle.By("Jelly Zap").Single().blocked);
		Assert.DoesNotContain("gets Paralyze", TestHost.Log());
		Assert.Equal(BluePufferFishState.PuffedUp, puffer.state);
		Assert.Equal("Spike", puffer.abilities.Single().name);
		Assert.Equal(3, EnemyBattle.By("Star Throw").Count(h => !h.blocked && h.amount > 0));

		// A hit on the bubbled fish does nothing but pop the bubble.
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap " + bubbled.name.Replace("(Clone)", "") + "Tap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 4");
		Assert.Contains(bubbled.characterName + " takes 0 damage", TestHost.Log());
		Assert.Null(bubbled.GetComponent<BlueAnglerFishBubble>());
		Assert.True(bubbled.stats.hitPoints < bubbled.stats.calculatedHitPoints);

		// The angler fish bites, blocked; the jelly fish's zap lands and paralyses its target; the puffer fish spikes
		// and deflates. The misses counted (the spike and two stars: the zap ends before its miss counts) make the
		// third star stop the battle with a reminder until the player taps, and that tap blocks it.
		angler.abilities.Add(Battle.abilities["Bite"]);
		angler.abilities.RemoveAll(a => a.name != "Bite");
		EnemyBattle.hits.Clear();
		host.Run("tap EndTurn");
		Assert.True(host.Window<BlueAnglerFishAttack>());
		host.Run("touch 512 384");
		Assert.True(host.Until(() => Time.timeScale == 0, 16));
		Assert.Equal(4, EnemyBattle.hits.Count(h => !h.blocked));
		host.Run("wait 1");
		Assert.Equal(0, Time.timeScale);
		host.Run("touch 512 384", "wait 6");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.True(EnemyBattle.By("Bite").Single().blocked);
		BattleCharacter paralysed = battle.players.Single(p => p.GetComponent<Paralyze>() != null);
		Assert.Equal(EnemyBattle.By("Jelly Zap").Single().to, paralysed);
		Assert.False(battle.CanAct(paralysed));
		Assert.Equal(BluePufferFishState.Default, puffer.state);
		Assert.Equal("Puff Up", puffer.abilities.Single().name);
		Assert.False(EnemyBattle.By("Spike").Single().blocked);
		// A paralysed hero cannot block.
		EnemyBattle.Hit lastStar = EnemyBattle.By("Star Throw").Last();
		Assert.Equal(lastStar.to != paralysed, lastStar.blocked);
	}

	[Fact]
	public void TheGreenBeetleChargesAndKnocksOutOrStompsTheButterflyIsShakenOffAndTheFlowerHealsAndTheAmethystJumpsIn()
	{
		GameHost host = EnemyBattle.Enter("GardenRoom");
		BattleController battle = BattleController.instance;
		GreenBeetle beetle = (GreenBeetle)battle.enemies[0];
		BattleCharacter butterfly = battle.enemies[1], flower = battle.enemies[2];
		beetle.abilities.RemoveAll(a => a.name != "Charge");
		EnemyBattle.Watch(battle);

		// Amethyst whips all four. Then the beetle charges up (its dash is its next move), the player shakes the
		// butterfly off by tapping fast before all its hits land, the flower heals one of the others, and the green
		// amethyst jumps in: its first hit is blocked with a tap, and its second is skipped.
		host.Run("tap AmethystTap");
		host.TapAction("Whip It Good");
		host.Run("tap GreenFlowerTap");
		host.TapStar();
		host.TapStar();
		host.Run("wait 4");
		Assert.All(battle.enemies, e => Assert.True(e.stats.hitPoints < e.stats.calculatedHitPoints));
		int hurt = beetle.stats.hitPoints + butterfly.stats.hitPoints;
		host.Run("tap EndTurn");
		Assert.True(host.Until(() => ActionEffect.activeActions.Any(a => a is GreenButterflyBasicAttack), 8));
		while (ActionEffect.activeActions.Any(a => a is GreenButterflyBasicAttack)) host.Run("touch 512 384");
		Assert.True(host.Window<GreenAmethystBasicAttack>());
		host.Run("touch 512 384", "wait 4");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.True(EnemyBattle.By("Jump Attack").Single().blocked);
		Assert.Equal(GreenBeetleState.Charging, beetle.state);
		Assert.Equal("Charge Attack", beetle.abilities.Single().name);
		Assert.InRange(EnemyBattle.By("Flutter").Count, 0, 1);
		Assert.Equal(hurt + 5, beetle.stats.hitPoints + butterfly.stats.hitPoints);

		// The beetle dashes into a hero, who is hurt and knocked out (cannot act) for two rounds; left alone, the
		// butterfly lands all four hits and the amethyst both of its.
		EnemyBattle.hits.Clear();
		host.Run("tap EndTurn", "wait 20");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		BattleCharacter knockedOut = battle.players.Single(p => p.GetComponent<BeetleKnockout>() != null);
		Assert.False(battle.CanAct(knockedOut));
		Assert.True(EnemyBattle.By("Charge Attack").Single(h => h.to == knockedOut).amount > 0);
		Assert.Equal(GreenBeetleState.Idle, beetle.state);
		Assert.Equal("Charge", beetle.abilities.Single().name);
		Assert.Equal(4, EnemyBattle.By("Flutter").Count);
		Assert.Equal(2, EnemyBattle.By("Jump Attack").Count(h => !h.blocked && h.amount > 0));

		// The beetle runs up and stomps, blocked with a tap (the knocked-out hero, who cannot block, is kept out of its
		// reach); the knockout wears off at the round's end.
		knockedOut.properties.isTargetable = false;
		beetle.abilities.Clear();
		beetle.abilities.Add(Battle.abilities["Stomp"]);
		host.Run("tap EndTurn");
		Assert.True(host.Window<GreenBeetleStompAttack>());
		host.Run("touch 512 384", "wait 18");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.True(EnemyBattle.By("Stomp").Single().blocked);
		Assert.True(battle.CanAct(knockedOut));
	}

	[Fact]
	public void TheThiefAndTheScorpionsStingTheTutorialsShowsHowToBlockTheBuriedOneIsKnockedUpForTwoRoundsAndTheThiefFadesOutWithNothingToSteal()
	{
		GameHost host = EnemyBattle.Enter("CaveRoom");
		BattleController battle = BattleController.instance;
		ThiefBC thief = (ThiefBC)battle.enemies[0];
		BuriedBC buried = (BuriedBC)battle.enemies[1];
		thief.abilities.RemoveAll(a => a.name != "Sting");
		EnemyBattle.Watch(battle);
		Assert.True(buried.properties.isUnderground);
		Assert.Equal("idle_underground", buried.animator.currentClip.name);

		// The thief and the buried scorpion sting, both blocked. The tutorial's scorpion stops the battle as its star
		// grows, with the hand showing how to block, until the player taps; the tap blocks.
		host.Run("tap EndTurn");
		Assert.True(host.TapStar());
		Assert.True(host.TapStar());
		Assert.True(host.Until(() => Time.timeScale == 0, 8));
		Assert.Contains(Object.FindObjectsOfType<TutorialHand>(), h => h.gameObject.activeInHierarchy);
		host.Run("touch 512 384", "wait 5");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(battle.enemies, EnemyBattle.hits.Select(h => h.from));
		Assert.All(EnemyBattle.hits, h => Assert.True(h.blocked));

		// Garnet's shield breaker, stopped in the meter's sweet spot, knocks the buried scorpion up out of the ground.
		BattleCharacter garnet = battle.players[1];
		garnet.AddAbility(Battle.abilities["Shield Breaker"]);
		host.Run("tap GarnetTap");
		host.TapAction("Shield Breaker");
		host.Run("tap BuriedScorpionTap");
		Assert.True(host.Until(() => Object.FindObjectsOfType<ShieldBreakerMeter>().Any(m => m.animator.currentClip.name == "idle" && m.animator.currentAnim.currentFrame == 13), 4));
		host.Run("touch 512 384", "wait 5");
		Assert.False(buried.properties.isUnderground);
		Assert.Equal(2, buried.aboveGroundCounter);
		Assert.Equal("idle_battle", buried.animator.currentClip.name);
		Assert.True(buried.stats.hitPoints < buried.stats.calculatedHitPoints);

		// It stays up for the rest of this round and the next, then burrows back down.
		host.Run("tap EndTurn");
		for (int i = 0; i < 3; i++) Assert.True(host.TapStar(8));
		host.Run("wait 3");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(1, buried.aboveGroundCounter);
		host.Run("tap EndTurn");
		for (int i = 0; i < 3; i++) Assert.True(host.TapStar(8));
		Assert.True(host.Until(() => battle.stateType == BattleState.SelectingAction, 8));
		host.Run("wait 1");
		Assert.True(buried.properties.isUnderground);
		Assert.Equal("idle_underground", buried.animator.currentClip.name);
		Assert.Equal(9, EnemyBattle.hits.Count(h => h.blocked));

		// With nothing in the party's inventory to steal, the thief's steal takes nothing and still fades it out.
		thief.abilities.Clear();
		thief.abilities.Add(Battle.abilities["Steal"]);
		Assert.Empty(PlayerGameState.instance.activeInventory.ItemList);
		host.Run("tap EndTurn");
		Assert.True(host.Until(() => thief.properties.isStealthed, 4));
		for (int i = 0; i < 2; i++) Assert.True(host.TapStar(8));
		Assert.True(host.Until(() => battle.stateType == BattleState.SelectingAction, 8));
		Assert.True(thief.properties.isStealthed);
		Assert.Empty(PlayerGameState.instance.activeInventory.ItemList);
	}

	[Fact]
	public void TheThiefStealsAnItemAndFadesOutComesBackOnItsNextTurnAndDropsTheItemWhenBeaten()
	{
		GameHost host = EnemyBattle.Enter("CaveRoom", LevelStart.ThroughLevel1());
		BattleController battle = BattleController.instance;
		ThiefBC thief = (ThiefBC)battle.enemies[0];
		thief.abilities.RemoveAll(a => a.name != "Steal");
		PlayerInventory inventory = PlayerGameState.instance.activeInventory;
		Item[] items = inventory.ItemList.ToArray();
		int[] counts = items.Select(i => inventory.GetNumItems(i)).ToArray();
		Assert.Equal(3, counts.Sum());

		// The thief takes one of the party's three items (two potions and a star fruit from Level 1) and fades out.
		EndTurn(host);
		Item stolen = items.Single(i => inventory.GetNumItems(i) == counts[System.Array.IndexOf(items, i)] - 1);
		Assert.True(thief.properties.isStealthed);
		Assert.Equal(0.2f, ((AEAnimationControllerTk2dNew)thief.animator).color.a, 3);

		// On its next turn it comes back, taking nothing.
		EndTurn(host);
		Assert.False(thief.properties.isStealthed);
		Assert.Equal(1f, ((AEAnimationControllerTk2dNew)thief.animator).color.a, 3);
		Assert.Equal(2, items.Sum(i => inventory.GetNumItems(i)));

		// Beaten by Garnet's punches, it drops what it stole; the battle goes on, and a touch on the drop gives it back.
		int held = inventory.GetNumItems(stolen);
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap ThiefTap");
		Assert.True(host.TapStar());
		Assert.True(host.TapStar());
		Assert.True(host.Until(() => thief.stats.isDead, 3));
		LootDrop[] drops = null;
		Assert.True(host.Until(() => (drops = Object.FindObjectsOfType<LootDrop>().Where(d => d.gameObject.activeInHierarchy && d.uiItem.enabled).ToArray()).Length == 2, 3));
		Assert.Equal(new[] { GameData.items["Heal Potion"], stolen }.OrderBy(i => i.uid), drops.Select(d => d.item).OrderBy(i => i.uid));
		LootDrop drop = drops.Last(d => d.item == stolen);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Equal(held, inventory.GetNumItems(stolen));
		Vector3 at = GameCamera.instance.camera.WorldToScreenPoint(drop.transform.position);
		host.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1}", at.x, at.y), "wait 1");
		Assert.Equal(held + 1, inventory.GetNumItems(stolen));
	}

	/// <summary>Ends the party's turn and blocks each enemy's attack (on the tutorial's hint too) until the party may act again.</summary>
	static void EndTurn(GameHost host)
	{
		host.Run("tap EndTurn", "wait 0.5");
		for (int i = 0; i < 60 && BattleController.instance.stateType != BattleState.SelectingAction; i++)
		{
			if (Time.timeScale == 0) host.Run("touch 512 384");
			else host.TapStar(0.5f);
		}
	}
}

/// <summary>Enters the battle rooms south of Level 2's start and watches the enemies' moves.</summary>
static class EnemyBattle
{
	/// <summary>
	/// Starts Level 2 (or goes on in the level the host plays) and goes south to the named room's battle, through rooms
	/// whose battles count as won before.
	/// </summary>
	public static GameHost Enter(string roomName, GameHost host = null)
	{
		host = host ?? BattleStart.Start();
		RoomMap map = GameController.instance.roomMap;
		Room room = map.rooms.First(r => r.name == roomName);
		foreach (Room r in map.rooms.Where(r => r != room))
			foreach (EncounterEvent e in r.onEnterRoomEvents.OfType<EncounterEvent>()) PlayerGameState.instance.CompleteRoomEvent(e.guid, false);
		for (int i = 0; i < 6 && GameController.instance.curRoom != room; i++) host.Go("south", 6);
		return host;
	}

	static readonly FieldInfo _checkForBonusTap = typeof(ActionEffect).GetField("checkForBonusTap", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>Runs frames until the block window of an action of the type opens (at most the given seconds).</summary>
	public static bool Window<T>(this GameHost host, float seconds = 8) where T : ActionEffect
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (ActionEffect.activeActions.Any(a => a is T && (bool)_checkForBonusTap.GetValue(a))) return true;
			Engine.Step();
		}
		return false;
	}

	/// <summary>Runs frames until the condition holds (at most the given seconds of frames).</summary>
	public static bool Until(this GameHost host, System.Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (condition()) return true;
			Engine.Step();
		}
		return false;
	}

	/// <summary>A hit taken in the battle: who dealt it with what, to whom, how much, and whether it was blocked.</summary>
	public class Hit
	{
		public BattleCharacter from, to;
		public string action;
		public int amount;
		public bool blocked;
	}

	/// <summary>The hits taken by the battle's fighters since they were watched (see Watch).</summary>
	public static readonly System.Collections.Generic.List<Hit> hits = new System.Collections.Generic.List<Hit>();

	/// <summary>Records every hit that the battle's heroes and enemies take from now on in hits.</summary>
	public static void Watch(BattleController battle)
	{
		hits.Clear();
		foreach (BattleCharacter bc in battle.players.Concat(battle.enemies))
		{
			BattleCharacter to = bc;
			to.DamageDealtFrom += (amount, blocked, from, action) => hits.Add(new Hit { from = from[0], to = to, action = action == null ? null : action.actionName, amount = amount, blocked = blocked });
		}
	}

	/// <summary>The hits dealt with the named action.</summary>
	public static System.Collections.Generic.List<Hit> By(string action) { return hits.Where(h => h.action == action).ToList(); }
}
