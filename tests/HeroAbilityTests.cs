using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Job: each hero's abilities, unlocked by the hero's level, chosen on the action selector in a battle, each taking
/// the input its GUI asks for and doing its damage, healing or status to its targets.
/// </summary>
public class HeroAbilityTests
{
	[Fact]
	public void StevensSongsBuffTheWholePartyHisHealMendsAHeroAndHisEscapeEndsTheBattle()
	{
		GameHost host = BattleStart.Start();
		GameController game = GameController.instance;
		PlayerCharacter steven = game.party[0];
		Unlock(steven, 4, "Strong Song", "Defense Song", "Lucky Song");
		host.Go("north");
		BattleController battle = BattleController.instance;

		// Three level-ups' picks give him the three songs, grouped on one button; the escape is not his yet.
		host.Run("tap StevenTap");
		Assert.DoesNotContain(Object.FindObjectsOfType<ActionButton>(), b => b.gameObject.activeInHierarchy && b.action != null && b.action.actionName == "Escape");
		host.TapGroup("songs");
		Assert.Equal(new[] { "Defense Song", "Lucky Song", "Strong Song" }, Shown());
		host.TapAction("Defense Song");
		host.Run("wait 6");
		Assert.All(game.party, p => Assert.Contains(p.battleChar.statusEffects, e => e is DefenseUp));
		Assert.Equal(1, battle.starCount);
		Assert.Equal(BattleState.SelectingAction, battle.stateType);

		// Stings hurt even when blocked; the heal mends the hero hurt most by six.
		EndTurn(host);
		PlayerCharacter hurt = game.party.OrderBy(p => p.battleChar.stats.hitPoints - p.battleChar.stats.calculatedHitPoints).First();
		int hitPoints = hurt.battleChar.stats.hitPoints;
		Assert.True(hitPoints < hurt.battleChar.stats.calculatedHitPoints);
		host.Run("tap StevenTap");
		host.TapAction("Heal");
		host.Run("tap " + hurt.character + "Tap", "wait 3");
		Assert.Equal(System.Math.Min(hitPoints + 6, hurt.battleChar.stats.calculatedHitPoints), hurt.battleChar.stats.hitPoints);

		// His last level's pick is the escape, in his third slot: below two thirds of his harmony it is refused.
		Unlock(steven, 5, "Strong Song", "Defense Song", "Lucky Song", "Escape");
		EndTurn(host);
		int hp = steven.battleChar.stats.hitPoints;
		steven.battleChar.stats.hitPoints = steven.battleChar.stats.calculatedHitPoints / 2;
		host.Run("tap StevenTap");
		host.TapAction("Escape");
		Assert.Contains("text GUILabel: \"" + TestHost.Text("NOT_ENOUGH_HARMONY") + "\"", host.Execute("look"));
		Assert.DoesNotContain("Exception", TestHost.Log());
		steven.battleChar.stats.hitPoints = hp;

		// With harmony the party runs; a failed run (its chance set to none) says so and the battle goes on.
		EscapeChance(0);
		host.TapAction("Escape");
		host.Run("wait 2");
		Assert.Contains("Battle message: Couldn't escape!", TestHost.Log());
		EndTurn(host);
		EscapeChance(1);
		host.Run("tap StevenTap");
		host.TapAction("Escape");
		host.Run("wait 4");
		Assert.Equal(BattleResult.Escape, battle.battleResult);

		// Coming back, the room holds its two scorpions once, unhurt.
		host.Go("south");
		host.Go("north");
		BattleCharacter[] enemies = Object.FindObjectsOfType<BattleCharacter>().Where(b => b.name == "IndigoScorpion").ToArray();
		Assert.Equal(2, enemies.Length);
		Assert.All(enemies, e => Assert.Equal(e.stats.calculatedHitPoints, e.stats.hitPoints));
		Assert.Equal(enemies.OrderBy(e => e.GetHashCode()), battle.enemies.OrderBy(e => e.GetHashCode()));
	}

	/// <summary>Sets the chance of the pooled escape effect that the next escape takes.</summary>
	static void EscapeChance(float chance)
	{
		GameObject effect = ObjectPool.instance.GetObjectForType("StevenEscape", false, default(Vector3), false);
		effect.GetComponent<StevenEscape>().escapeChance = chance;
		ObjectPool.PoolObject2(effect, false);
	}

	[Fact]
	public void GarnetsRocketPunchHitsHardWhereItsCrosshairsStopAndHerShortPunchChainsOnlyOnTimedTaps()
	{
		GameHost host = BattleStart.Start();
		host.Go("north");
		BattleController battle = BattleController.instance;
		EndTurn(host);
		EndTurn(host);
		Assert.Equal(9, battle.starCount);

		// Two taps stop two sweeping crosshairs: the fist sent to the enemy under the first hits it for one and a half
		// times her attack, the fist sent to empty ground only splashes; the other scorpion, near the first, takes
		// the first fist's splash of a half.
		host.Run("tap GarnetTap");
		host.TapAction("Rocket Punch");
		host.Run("tap IndigoScorpionTap");
		BattleCharacter locked = StopCrosshair(host, 1, true);
		Assert.NotNull(locked);
		Assert.Null(StopCrosshair(host, 2, false));
		host.Run("wait 5");
		BattleCharacter other = battle.enemies.First(e => e != locked);
		Assert.Equal(8 - 6, locked.stats.hitPoints);
		Assert.Equal(8 - 2, other.stats.hitPoints);
		Assert.Equal(0, battle.starCount);

		// Without a tap on the star after the first punch, the short punch ends with that one punch.
		EndTurn(host);
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		other.uiItem.SimulateClick();
		host.Run("wait 6");
		Assert.Equal(8 - 2 - 4, other.stats.hitPoints);

		// With every star tapped, her short punch chains to its third punch, whose tap ends it; so does Amethyst's
		// whip, and each scorpion is defeated.
		EndTurn(host);
		Assert.Equal(3, Chain(host, "Garnet", "Short Punch", "IndigoScorpionTap"));
		Assert.Equal(3, Chain(host, "Amethyst", "Whip It Good", null));
		Assert.Equal(2, Regex.Matches(TestHost.Log(), "IndigoScorpion is defeated").Count);
		Assert.Equal(BattleResult.Victory, battle.battleResult);
	}

	/// <summary>Picks the hero's ability (on the target, if given) and taps each star it shows, five at most; returns how many.</summary>
	static int Chain(GameHost host, string hero, string ability, string target)
	{
		host.Run("tap " + hero + "Tap");
		host.TapAction(ability);
		if (target != null) host.Run("tap " + target);
		int stars = 0;
		while (stars < 5 && host.TapStar()) stars++;
		host.Run("wait 3");
		return stars;
	}

	[Fact]
	public void AmethystsWhipSpinAndPumaHitHarderForMoreSwipesTapsAndBells()
	{
		GameHost host = BattleStart.Start();
		GameController game = GameController.instance;
		Unlock(game.party[2], 3, "Spin Attack", "Super Whip", "Purple Puma");
		host.Go("north");
		BattleController battle = BattleController.instance;

		// A drag let go short of a swipe ends there: the pointer moving on unpressed (as a mouse can) whips no one.
		host.Run("tap AmethystTap");
		host.TapAction("Super Whip");
		host.Run("wait 2");
		Vector3[] ends = SwipeEnds();
		host.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {2}", ends[0].x, ends[0].y, ends[0].y + 5));
		HostInput.Move(ends[1]);
		host.Run("wait 0.5");
		Assert.All(battle.enemies, e => Assert.Equal(8, e.stats.hitPoints));

		// Each swipe across both scorpions whips each of them for three quarters of her attack.
		Swipe(host);
		host.Run("wait 0.5");
		Swipe(host);
		host.Run("wait 5");
		Assert.All(battle.enemies, e => Assert.Equal(8 - 2 - 2, e.stats.hitPoints));
		Assert.Equal(BattleState.SelectingAction, battle.stateType);

		// Twenty taps in the spin's three seconds rate it great: one and three quarters of her attack.
		EndTurn(host);
		host.Run("tap AmethystTap");
		host.TapAction("Spin Attack");
		host.Run("tap IndigoScorpionTap");
		for (int i = 0; i < 90 && !Object.FindObjectsOfType<AmethystSpinAttackGUI>().Any(g => g.gameObject.activeInHierarchy); i++) Engine.Step();
		host.Run("wait 0.3");
		for (int i = 0; i < 20; i++) host.Run("touch 512 384");
		host.Run("wait 6");
		Assert.Contains("Spin attack: 20 taps, Great", TestHost.Log());
		Assert.Contains("IndigoScorpion takes 5 damage", TestHost.Log());
		Assert.Single(battle.enemies);

		// Two of the three bells rung in time: the puma leaps at the scorpion left twice, for its last harmony.
		EndTurn(host);
		host.Run("tap AmethystTap");
		host.TapAction("Purple Puma");
		host.Run("tap IndigoScorpionTap");
		RingBell(host, true);
		RingBell(host, true);
		RingBell(host, false);
		host.Run("wait 6");
		Assert.Contains("Purple puma: 2 bells", TestHost.Log());
		Assert.Contains("IndigoScorpion takes 3 damage, harmony 1/8\nIndigoScorpion takes 3 damage, harmony 0/8", TestHost.Log());
		Assert.Equal(BattleResult.Victory, battle.battleResult);
	}

	[Fact]
	public void PearlsSpearAndShotHitTheEnemyOnTheLineSheAimsAndHerWheelTakesTheTurnsOfTheSliceItStopsOn()
	{
		GameHost host = LevelStart.ThroughLevel1();
		Unlock(GameController.instance.party[3], 3, "Aimed Shot", "Mesmerize");
		host.Go("north");
		BattleController battle = BattleController.instance;
		BattleCharacter near = battle.enemies[0], far = battle.enemies[1];
		EnemyBattle.Watch(battle);

		// Her wheel, stopped in the slice of two, mesmerizes the near scorpion for two turns, while the far one stings on.
		PearlMesmerizeGUI wheel = Use<PearlMesmerizeGUI>(host, "Mesmerize", g => true, near);
		host.Run("wait 2.2");
		Assert.True(EnemyBattle.Until(host, () => wheel.arrow.localEulerAngles.z > 160 && wheel.arrow.localEulerAngles.z < 200, 2));
		host.Run("touch 512 384", "wait 3");
		Assert.Equal(2, wheel.numTurns);
		EndTurn(host);

		// Her spear from the start flies off at the sling's tilt (22.5 degrees up), less what she pulls it down: pulled to
		// 2.6 degrees, it goes through the near scorpion and over the far one.
		PearlSpearThrowGUI sling = Use<PearlSpearThrowGUI>(host, "Spear Throw", g => g.mainGUI.Find("PearlSpearThrowGUIHand") != null);
		host.Run(Turn(sling.transform.position, 10, -9.9f), "wait 1.5");
		Assert.Equal(new[] { near }, EnemyBattle.By("Spear Throw").Select(h => h.to));
		EndTurn(host);
		Assert.Equal(new[] { far, far }, EnemyBattle.hits.Where(h => h.action == "Sting").Select(h => h.from));
		Assert.False(near.properties.isParalyzed);

		// The aimed shot flies where the gauge points as the finger lifts: turned 3.5 degrees down, under the near
		// scorpion and through the far one.
		PearlFBallGUI gauge = Use<PearlFBallGUI>(host, "Aimed Shot", g => g.animator.currentClip.name == "idle");
		host.Run(Turn(gauge.transform.position, 10, 6.5f), "wait 1.5");
		Assert.Equal(new[] { far }, EnemyBattle.By("Aimed Shot").Select(h => h.to));
	}

	/// <summary>
	/// Picks Pearl's named ability (on the target, if it takes one) and runs frames until its GUI of the type shows and
	/// is ready; returns the GUI.
	/// </summary>
	static T Use<T>(GameHost host, string ability, System.Func<T, bool> ready, BattleCharacter target = null) where T : Component
	{
		host.Run("tap PearlTap");
		host.TapAction(ability);
		if (target != null) target.uiItem.SimulateClick();
		T gui = null;
		Assert.True(EnemyBattle.Until(host, () => (gui = Object.FindObjectsOfType<T>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null && ready(gui), 3));
		return gui;
	}

	/// <summary>A drag that turns about a world point, 250 units from it, from one angle to another (degrees).</summary>
	static string Turn(Vector3 pivot, float from, float to)
	{
		Camera camera = GameCamera.instance.camera;
		Vector3 a = camera.WorldToScreenPoint(pivot + Quaternion.Euler(0, 0, from) * new Vector3(250, 0, 0));
		Vector3 b = camera.WorldToScreenPoint(pivot + Quaternion.Euler(0, 0, to) * new Vector3(250, 0, 0));
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y);
	}

	[Fact]
	public void TheAlexandriteFusionNeedsEveryGemAtFullHarmonyAndStrikesAllTheEnemies()
	{
		GameHost host = BattleStart.Start();
		GameController game = GameController.instance;
		Unlock(game.party[1], 1, "Alexandrite Fusion");
		host.Go("north");
		BattleController battle = BattleController.instance;

		// With Pearl's harmony short of full, the gems cannot fuse.
		CharacterStats pearl = game.party[3].battleChar.stats;
		pearl.hitPoints -= 1;
		host.Run("tap GarnetTap");
		host.TapAction("Alexandrite Fusion");
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
		Assert.Contains(Object.FindObjectsOfType<tk2dTextMesh>(), t => t.gameObject.activeInHierarchy && t.text == TestHost.Text("NEED_FULL_HARMONY"));

		// At full harmony they fuse: the giant gem strikes both scorpions three times with the three gems' attack, and
		// the gems come back.
		pearl.hitPoints += 1;
		host.TapAction("Alexandrite Fusion");
		host.Run("wait 20");
		Assert.Equal(6, Regex.Matches(TestHost.Log(), "IndigoScorpion takes").Count);
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_reallyreallygiantwoman"));
		Assert.All(game.party.Skip(1), p => Assert.True(p.battleChar.animator.gameObject.activeSelf));
	}

	/// <summary>Taps as the next bell's ring closes on it (or early, well before).</summary>
	static void RingBell(GameHost host, bool inTime)
	{
		AmethystPurplePumaGUI gui = null;
		for (int i = 0; i < 150; i++)
		{
			gui = Object.FindObjectsOfType<AmethystPurplePumaGUI>().FirstOrDefault(g => g.gameObject.activeInHierarchy);
			Transform ring = gui == null ? null : gui.rings.FirstOrDefault(r => r.gameObject.activeSelf);
			if (ring != null && ring.localScale.x <= (inTime ? 1.05f : 2.5f)) break;
			Engine.Step();
		}
		host.Run("touch 512 384");
	}

	/// <summary>Swipes across the enemies' hit targets, from before the first to past the last.</summary>
	static void Swipe(GameHost host)
	{
		Vector3[] ends = SwipeEnds();
		host.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", ends[0].x, ends[0].y, ends[1].x, ends[1].y));
	}

	/// <summary>The screen points of a swipe across the enemies' hit targets, from before the first to past the last.</summary>
	static Vector3[] SwipeEnds()
	{
		Vector3[] hits = Object.FindObjectsOfType<HitTarget>().Select(h => h.transform.position).OrderBy(p => p.x).ToArray();
		Vector3 along = (hits[hits.Length - 1] - hits[0]).normalized;
		Camera camera = GameCamera.instance.camera;
		return new[] { camera.WorldToScreenPoint(hits[0] - along * 30), camera.WorldToScreenPoint(hits[hits.Length - 1] + along * 30) };
	}

	/// <summary>
	/// Runs frames until the rocket punch's crosshair of that number (1 or 2) sweeps over an enemy (or over none), taps,
	/// and returns the enemy it stopped on.
	/// </summary>
	static BattleCharacter StopCrosshair(GameHost host, int number, bool onEnemy)
	{
		FieldInfo field = typeof(GarnetRocketPunch).GetField("punchTarget" + number, BindingFlags.Instance | BindingFlags.NonPublic);
		// The first is placed as the hand shows; the second where the first stopped, a quarter second after it.
		for (int i = 0; i < 90 && number == 1 && !Object.FindObjectsOfType<TutorialHand>().Any(h => h.gameObject.activeInHierarchy); i++) Engine.Step();
		if (number == 2) host.Run("wait 0.3");
		GarnetRocketPunchTarget crosshair = null;
		for (int i = 0; i < 300 && (crosshair == null || (crosshair.curTarget != null) != onEnemy); i++)
		{
			Engine.Step();
			crosshair = (GarnetRocketPunchTarget)field.GetValue(ActionEffect.activeActions.OfType<GarnetRocketPunch>().First());
		}
		host.Run("touch 512 384");
		return crosshair.curTarget;
	}

	/// <summary>Ends the party's turn and runs the enemies' turn, blocking each attack, until the party may act again.</summary>
	static void EndTurn(GameHost host)
	{
		host.Run("tap EndTurn", "wait 0.5");
		for (int i = 0; i < 40 && BattleController.instance.stateType != BattleState.SelectingAction; i++) host.TapStar(0.5f);
	}

	/// <summary>The names of the actions on the open action selector's buttons, in order.</summary>
	static string[] Shown()
	{
		return Object.FindObjectsOfType<ActionButton>().Where(b => b.gameObject.activeInHierarchy && b.action != null).Select(b => b.action.actionName).OrderBy(n => n).ToArray();
	}

	/// <summary>
	/// Gives the hero the level and the rewards that unlock the named abilities, as the game restores a hero's saved
	/// level when a level starts.
	/// </summary>
	static void Unlock(PlayerCharacter hero, int level, params string[] abilities)
	{
		var data = new CharacterLevelData { level = level, lastRewardLevel = level, xp = (level - 1) * 100 };
		data.rewards.AddRange(abilities.Select(a => HeroAbilities.unlocks[a].id));
		hero.level.SetData(data);
	}
}

/// <summary>The action selector's group buttons.</summary>
public static class ActionGroups
{
	/// <summary>Taps the group button of the open action selector that opens the named group.</summary>
	public static void TapGroup(this GameHost host, string group)
	{
		ActionButton button = Object.FindObjectsOfType<ActionButton>().First(b => b.gameObject.activeInHierarchy && b.actions.Count > 0 && b.actions[0].selectorPath == group);
		button.uiItem.SimulateClick();
		host.Run("wait 0.5");
	}
}
