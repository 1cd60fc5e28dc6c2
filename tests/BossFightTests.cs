using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: each boss and prism creature fight, from its event's start (conversation, camera) to its end.</summary>
public class BossFightTests
{
	[Fact]
	public void TheBlueWhaleSwallowsTheFishBlockedBackIntoItsOpenMouthAndParalysesTheGemItsBoltHits()
	{
		GameHost host = Reach("BlueBossRoom");
		BattleController battle = BattleController.instance;
		BlueBossBC whale = null;
		Assert.True(Until(() => GUICamera.instance.cinemaBars.isShown, 3));
		Assert.True(Until(() => (whale = Object.FindObjectOfType<BlueBossBC>()) != null && GameCamera.instance.screenShaker.isShaking, 3));
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.False(GUICamera.instance.cinemaBars.isShown);
		Assert.Contains("Sound: music_boss", TestHost.Log());

		// Its fish spit: three fish or water balls, one a hero, each blocked with a tap; the fish blocked back wait
		// at its mouth, which opens: its defense drops and its one move is to suck them up.
		whale.abilities.Remove(Battle.abilities["Paralyze Bolt"]);
		whale.abilities.Remove(Battle.abilities["Open Mouth"]);
		host.Run("tap EndTurn");
		for (int i = 0; i < 3; i++) Assert.True(host.TapStar(6));
		host.Run("wait 3");
		Assert.Equal(3, TestHost.Log().Split('\n').Count(l => l.Contains("(blocked) damage")));
		Assert.Single(whale.fishList);
		Assert.Equal(BlueBossState.MouthOpen, whale.state);
		Assert.Equal(new[] { "Suck Up" }, whale.abilities.Select(a => a.name));
		Punch(host, "BlueBossTap");
		Assert.Equal(28, whale.stats.hitPoints);
		host.Run("tap EndTurn", "wait 6");
		Assert.Empty(whale.fishList);
		Assert.Equal(BlueBossState.MouthClosed, whale.state);
		Assert.Equal(new[] { "Fish Spit" }, whale.abilities.Select(a => a.name));

		// Its bolt, not blocked, paralyses; with its mouth shut the same punch does less.
		whale.abilities[0] = Battle.abilities["Paralyze Bolt"];
		host.Run("tap EndTurn", "wait 6");
		Assert.Single(GameController.instance.party, p => p.battleChar.properties.isParalyzed);
		whale.stats.hitPoints = 7;
		Punch(host, "BlueBossTap");
		Assert.Contains("BlueBoss takes 3 damage", TestHost.Log());
		host.Run("wait 8");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Blue));
		Assert.True(GameController.instance.curRoom.onEnterRoomEvents[0].isComplete);
	}

	[Fact]
	public void TheBlueWhaleReachedThroughLevelOneOpensItsMouthWithoutFiring()
	{
		GameHost host = LevelStart.ThroughLevel1();
		host.Go("west", 3);
		host.Go("west", 0.1f);
		BattleController battle = BattleController.instance;
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 20));
		BlueBossBC whale = Object.FindObjectOfType<BlueBossBC>();
		Assert.Equal(new[] { "Fish Spit", "Paralyze Bolt", "Open Mouth" }, whale.abilities.Select(a => a.name));

		// Its open mouth fires nothing and hurts no one; its defense drops and its one move is the suck-up.
		whale.abilities.RemoveRange(0, 2);
		int defense = whale.stats.calculatedDefense;
		host.Run("tap EndTurn", "wait 4");
		Assert.Equal(BlueBossState.MouthOpen, whale.state);
		Assert.Contains("Sound: sfx_blueboss_mouthopen", TestHost.Log());
		Assert.Empty(whale.fishList);
		Assert.All(GameController.instance.party, p => Assert.Equal(p.battleChar.stats.calculatedHitPoints, p.battleChar.stats.hitPoints));
		Assert.True(whale.stats.calculatedDefense < defense);
		Assert.Equal(new[] { "Suck Up" }, whale.abilities.Select(a => a.name));
		Assert.Equal(BattleState.SelectingAction, battle.stateType);
	}

	[Fact]
	public void TheGreenBossTeasesWithOneGemAndThenFightsWithAllItsGemsForTheGreenLight()
	{
		// The tease: the boss walks in, roars, calls a gem, talks and runs off; only the gem is fought.
		GameHost host = Reach("GreenTeaseRoom");
		BattleController battle = BattleController.instance;
		Assert.True(Until(() => GUICamera.instance.cinemaBars.isShown, 3));
		Assert.Equal(new[] { "Deal with my gem!" }, Talk(host));
		BattleCharacter boss = Object.FindObjectsOfType<BattleCharacter>().Single(b => b.name == "GreenBoss");
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.False(boss.gameObject.activeSelf);
		Assert.Equal(new[] { "GreenGem" }, battle.enemies.Select(e => e.name));
		Assert.Contains("Sound: sfx_greenboss_roar", TestHost.Log());
		Punch(host, "GreenGemTap");
		Assert.Equal(new[] { "It got away." }, Talk(host));
		host.Run("wait 2");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.True(GameController.instance.curRoom.onEnterRoomEvents[0].isComplete);
		Assert.False(PlayerGameState.instance.HasLight(CharacterColor.Green));

		// The fight: the first gem comes before the boss talks, the second after; all three are fought.
		host = Reach("GreenBossRoom");
		battle = BattleController.instance;
		Assert.True(Until(() => Object.FindObjectsOfType<DialogueTree>().Any(), 12));
		Assert.Single(Object.FindObjectsOfType<BattleCharacter>(), b => b.name == "GreenGem");
		Assert.Equal(new[] { "My gems will stop you." }, Talk(host));
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.Equal(new[] { "GreenBoss", "GreenGem", "GreenGem" }, battle.enemies.Select(e => e.name));
		foreach (BattleCharacter enemy in battle.enemies) enemy.stats.hitPoints = 1;
		host.Run("tap AmethystTap");
		host.TapAction("Whip It Good");
		host.Run("tap GreenBossTap");
		for (int i = 0; i < 3; i++) Assert.True(host.TapStar());
		Assert.Equal(new[] { "We did it!" }, Talk(host));
		host.Run("wait 2");
		Assert.Equal(BattleResult.Victory, battle.battleResult);
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Green));
	}

	[Fact]
	public void TheIndigoScorpionComesAfterTheTalkAndItsDeathHandsStevenThePrism()
	{
		GameHost host = Reach("IndigoBossRoom");
		BattleController battle = BattleController.instance;
		GameCamera camera = GameCamera.instance;
		BattleCharacter tiny = null;
		Assert.True(Until(() => (tiny = Object.FindObjectsOfType<BattleCharacter>().FirstOrDefault(b => b.name == "IndigoScorpion")) != null, 3));
		Assert.Equal(new[] { "A little scorpion!" }, Talk(host));
		Assert.True(Until(() => camera.screenShaker.isShaking, 2));
		Assert.Equal(new[] { "What's that rumbling?" }, Talk(host));
		Assert.True(Until(() => GUICamera.instance.cinemaBars.isShown, 2));
		IndigoBossBody body = null;
		Assert.True(Until(() => (body = Object.FindObjectOfType<IndigoBossBody>()) != null, 2));
		Assert.Equal("intro", body.tail1.animator.currentClip.name);
		Assert.True(Until(() => camera.zoom > 1.05f, 4));
		Assert.False(tiny.gameObject.activeSelf);
		Assert.Equal(new[] { "Get ready." }, Talk(host));
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.Equal(1f, camera.zoom);
		Assert.Equal(new[] { "IndigoBossBody" }, battle.enemies.Select(e => e.name));

		Punch(host, "IndigoBossBodyTap");
		Assert.True(body.tail3.tailAnimator.isPlaying);
		body.stats.hitPoints = 5;
		host.Run("tap AmethystTap");
		host.TapAction("Whip It Good");
		host.Run("tap IndigoBossBodyTap");
		for (int i = 0; i < 3 && host.TapStar(); i++) { }
		PlayerCharacter steven = GameController.instance.leader;
		var clips = new HashSet<string>();
		bool prism = false;
		Assert.True(Until(() =>
		{
			clips.Add(steven.animator.currentClip.name);
			prism |= Object.FindObjectsOfType<tk2dSprite>().Any(s => s.name == "GameSpriteSprite" && s.CurrentSprite.name == "item_prism");
			return battle.battleResult == BattleResult.Victory;
		}, 30));
		Assert.True(prism);
		Assert.Contains("itemCollect_hold", clips);
		Assert.Contains("itemCollect_outro", clips);
		host.Run("wait 3");
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Indigo));
		Assert.Contains("Achievement unlocked: SUATL_onedownabunchtogo", TestHost.Log());
		Assert.False(body.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ThePrismCreaturesAppearTalkAndTakeThePrismForTheirLightOrRunOff()
	{
		// Violet: it appears and fades, talks, takes the prism Steven holds up, and leaves its light.
		GameHost host = Reach("VioletCreatureRoom");
		MovementControls creature = null;
		Assert.True(Until(() => (creature = Object.FindObjectsOfType<MovementControls>().FirstOrDefault(m => m.name == "VioletPrismCreature")) != null, 3));
		Assert.Equal("intro", creature.animator.currentClip.name);
		Assert.Equal(new[] { "Give me the prism." }, Talk(host));
		PlayerCharacter steven = GameController.instance.leader;
		Assert.True(Until(() => steven.animator.currentClip.name == "itemCollect_hold", 3));
		Assert.True(Until(() => creature.animator.currentClip.name == "outro", 3));
		Assert.True(Until(() => !creature.gameObject.activeSelf, 8));
		Assert.Equal(new[] { "Violet light!" }, Talk(host));
		host.Run("wait 1");
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Violet));
		Assert.True(GameController.instance.curRoom.onEnterRoomEvents[0].isComplete);

		// Yellow, first time: it talks and runs off west, leaving no light.
		host = Reach("YellowCreatureRoom");
		Assert.Equal(new[] { "Catch me!" }, Talk(host));
		creature = Object.FindObjectsOfType<MovementControls>().FirstOrDefault(m => m.name == "YellowPrismCreature");
		float x = creature.transform.position.x;
		Assert.Equal(Direction.East, creature.direction.direction);
		Assert.Equal(new[] { "It ran away." }, Talk(host));
		Assert.False(creature.gameObject.activeSelf);
		Assert.True(creature.transform.position.x >= x + 299);
		host.Run("wait 1");
		Assert.True(GameController.instance.curRoom.onEnterRoomEvents[0].isComplete);
		Assert.False(PlayerGameState.instance.HasLight(CharacterColor.Yellow));

		// Yellow, second time: the party lines up facing west first; it takes the prism and leaves its light.
		host = Reach("YellowCreatureRoom2");
		Assert.Equal(new[] { "You found me." }, Talk(host));
		Assert.Equal(Direction.West, GameController.instance.leader.battleChar.direction.direction);
		Assert.Equal(new[] { "Yellow light!" }, Talk(host, 30));
		host.Run("wait 1");
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Yellow));
	}

	[Fact]
	public void TheRedBossTransformsThenEachPhaseEndsInTalkAtItsThresholdAndTheLastEndsTheLevel()
	{
		// Level 1 played first in the same run: the pool keeps what Level 1 put in it.
		GameHost host = Reach("RedBossRoom", true);
		BattleController battle = BattleController.instance;
		RedBossBC boss = null;
		Assert.True(Until(() => (boss = Object.FindObjectOfType<RedBossBC>()) != null, 6));
		Assert.Equal("centi_intro", boss.animator.currentClip.name);
		Assert.True(Until(() => GameCamera.instance.zoom < 0.85f, 4));
		Assert.Equal(new[] { "Give me the prism!" }, Talk(host));
		Assert.True(Until(() => boss.animator.currentClip.name == "centi_transform", 2));
		Assert.True(Until(() => Object.FindObjectsOfType<tk2dSprite>().Any(s => s.name == "GameSpriteSprite" && s.CurrentSprite.name == "item_prism"), 3));
		Assert.Equal(new[] { "Never!" }, Talk(host));
		Assert.Equal(1f, GameCamera.instance.zoom);
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.Equal("idle_battle", boss.animator.defaultClip.name);

		// Each phase: a hit that would take it below its threshold (30, 20, then 10 of 40) holds it there, unhurt,
		// while the phase's talk plays, each line dropping an item, after which the turn goes on (the party ends it;
		// the boss stings).
		int[] thresholds = { 30, 20, 10 };
		int potions = 0, logged = 0;
		for (int phase = 0; phase < 3; phase++)
		{
			potions = PlayerInventory.instance.GetNumItems(GameData.items["Heal Potion"]);
			logged = Engine.log.Count;
			boss.stats.hitPoints = thresholds[phase] + 1;
			host.Run("tap GarnetTap");
			host.TapAction("Short Punch");
			host.Run("tap RedBossTap");
			Assert.True(host.TapStar());
			Assert.True(host.TapStar());
			var talk = phase < 2 ? new List<string> { "Phase talk " + phase + "." } : new List<string> { "Phase talk 2.", "Phase talk 3.", "Phase talk 4." };
			talk.Add("End of phase " + phase + ".");
			Assert.True(boss.properties.isInvincible);
			var said = new List<string>();
			while (said.Count < talk.Count) said.AddRange(Talk(host));
			Assert.Equal(talk, said);
			Assert.Equal(thresholds[phase], boss.stats.hitPoints);
			foreach (LootDrop drop in Object.FindObjectsOfType<LootDrop>().Where(d => d.uiItem.enabled).ToArray()) drop.uiItem.SimulateClick();
			if (phase < 2)
			{
				Assert.False(boss.properties.isInvincible);
				host.Run("wait 1", "tap EndTurn", "wait 6");
				Assert.Equal(BattleState.SelectingAction, battle.stateType);
			}
		}

		// The end: the boss's death under a white fade, the outro movie, the level finished, Level 1 unlocked, and
		// the title screen with the red light.
		Assert.True(RedBossEvent.instance.done);
		Assert.True(Until(() => Application.loadedLevelName == "TitleScreen", 15));
		Assert.Contains("Movie: Videos/SU_ATL_Outro_Animatic.mp4", TestHost.Log());
		host.Run("wait 1");
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Red));
		Assert.True(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level1"]));
		Assert.True(PlayerGameState.instance.GetPlayerLevelData(GameData.levels["Level2"]).isComplete);

		// The battle ends with the title: no drops, no XP, no victory sound.
		Assert.Equal(potions, PlayerInventory.instance.GetNumItems(GameData.items["Heal Potion"]));
		Assert.DoesNotContain(Engine.log.Skip(logged), l => l.Contains(" XP") || l.Contains("sfx_battle_victory"));

		// The drops (a star point, used at once, then revive gems, a bagel sandwich and an attack up) were picked up.
		Assert.Equal(2, PlayerInventory.instance.GetNumItems(GameData.items["Revive Gem"]));
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(GameData.items["Bagel Sandwich"]));
		Assert.Equal(1, PlayerInventory.instance.GetNumItems(GameData.items["Attack Up"]));
	}

	[Fact]
	public void TheOrangeBossStompsInAndItsEndEventDropsAMeteorThenStevenHealsTheGemsWhoseFusionBeatsItForTheOrangeLight()
	{
		GameHost host = Reach("OrangeBossRoom");
		BattleController battle = BattleController.instance;
		Assert.True(Until(() => GUICamera.instance.cinemaBars.isShown, 3));
		Assert.True(Until(() => GameCamera.instance.screenShaker.isShaking, 3));
		BattleCharacter boss = null;
		Assert.True(Until(() => (boss = Object.FindObjectsOfType<BattleCharacter>().FirstOrDefault(b => b.name == "OrangeBoss")) != null, 4));
		Assert.True(Until(() => boss.animator.currentClip.name == "intro", 4));
		Assert.True(Until(() => boss.animator.currentAnim.currentFrame >= 200 && GameCamera.instance.screenShaker.isShaking, 8));
		Assert.Contains("Sound: sfx_orangeboss_roar", TestHost.Log());
		Assert.True(Until(() => battle.stateType == BattleState.SelectingAction, 10));
		Assert.False(GUICamera.instance.cinemaBars.isShown);

		// Punched, then beaten by the whip, it rages; its meteor leaves each gem at 1; Steven heals them by half, then
		// fully, and shows the fusion: a cursor over each gem asks for one to be tapped, the one who acted first too.
		Punch(host, "OrangeBossTap");
		boss.stats.hitPoints = 1;
		host.Run("tap AmethystTap");
		host.TapAction("Whip It Good");
		host.Run("tap OrangeBossTap");
		host.TapStar();
		Assert.True(Until(() => GameController.instance.party.Skip(1).All(p => p.battleChar.stats.hitPoints == 1), 15));
		Assert.Equal(new[] { "Everyone's hurt!" }, Talk(host));
		Assert.True(Until(() => GameController.instance.party.Skip(1).Select(p => p.battleChar.stats.hitPoints).SequenceEqual(new[] { 11, 9, 8 }), 3));
		Assert.Equal(new[] { "Thank you, Steven." }, Talk(host));
		Assert.True(Until(() => GameController.instance.party.All(p => p.battleChar.stats.hitPoints == p.battleChar.stats.calculatedHitPoints), 3));
		Assert.Equal(new[] { "Let's fuse!" }, Talk(host));
		Assert.True(Until(() => Object.FindObjectsOfType<TargetCursor>().Length == 3, 2));
		Assert.True(Shown(TestHost.Text("TAP_ONE_GEM")));

		// Garnet tapped, the cursors go and the fusion is offered, its star cost hidden; chosen, the three gems fuse on
		// the boss, which dies into the prism Steven holds up. It drops its loot once; the gems keep the fusion, and the
		// orange light is won.
		host.Run("tap GarnetTap");
		Assert.Empty(Object.FindObjectsOfType<TargetCursor>());
		Assert.True(Shown(TestHost.Text("TAP_TO_FUSE")));
		Assert.False(PlayerActionSelector.GetActionButtonByName("Alexandrite Fusion").starCost.gameObject.activeSelf);
		host.TapAction("Alexandrite Fusion");
		Assert.False(Shown(TestHost.Text("TAP_TO_FUSE")));
		PlayerCharacter steven = GameController.instance.leader;
		Assert.True(Until(() => steven.animator.currentClip.name == "itemCollect_hold", 30));
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_reallyreallygiantwoman"));
		Assert.True(Until(() => battle.battleResult == BattleResult.Victory, 15));
		host.Run("wait 3");
		Assert.Single(TestHost.Log().Split('\n'), l => l.StartsWith("Dropped"));
		Assert.True(PlayerGameState.instance.HasLight(CharacterColor.Orange));
		Assert.All(GameController.instance.party.Skip(1), p => Assert.Contains(HeroAbilities.unlocks["Alexandrite Fusion"].id, p.level.data.rewards));
		Assert.False(ActionSelector.ignoreStarCost);
		Assert.True(PlayerActionSelector.canDeselect);
	}

	/// <summary>Whether an active text shows that text.</summary>
	static bool Shown(string text)
	{
		return Object.FindObjectsOfType<tk2dTextMesh>().Any(t => t.gameObject.activeInHierarchy && t.text == text);
	}

	/// <summary>
	/// Starts Level 2 (unlocked, or reached by playing Level 1 first in the same run) with the boss rooms' events before
	/// the named room done, and walks west (through the ambush's room, whose ambush waits for the party's return) into
	/// that room.
	/// </summary>
	static GameHost Reach(string room, bool throughLevel1 = false)
	{
		GameHost host = throughLevel1 ? LevelStart.ThroughLevel1() : BattleStart.Start();
		int index = System.Array.IndexOf(BossRooms.names, room);
		for (int i = 0; i < index; i++) PlayerGameState.instance.CompleteRoomEvent(BossRooms.names[i] + "/Boss", false);
		for (int i = 0; i <= index + 1; i++) host.Go("west", i == index + 1 ? 0.1f : 3);
		return host;
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds; whether it held.</summary>
	static bool Until(System.Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (condition()) return true;
			Engine.Step();
		}
		return condition();
	}

	/// <summary>
	/// Waits (at most the given seconds) for a conversation, taps through its lines as they are shown, and returns
	/// them (as printed in full) once it ends. No bubble of an earlier one is shown when it starts.
	/// </summary>
	static List<string> Talk(GameHost host, float seconds = 20)
	{
		var lines = new List<string>();
		bool started = false;
		for (int i = 0; i < seconds * 30; i++)
		{
			DialogueTree tree = Object.FindObjectsOfType<DialogueTree>().FirstOrDefault();
			bool speaking = tree != null && (tree.leftCharacter.gameObject.activeSelf || tree.rightCharacter.gameObject.activeSelf);
			if (!speaking && lines.Count > 0) break;
			if (tree != null && !started)
			{
				started = true;
				Assert.DoesNotContain(Object.FindObjectsOfType<DialogueBubble>(), b => b.gameObject.activeInHierarchy);
			}
			foreach (DialogueBubble bubble in Object.FindObjectsOfType<DialogueBubble>())
				if (!lines.Contains(bubble.textMesh.text)) lines.Add(bubble.textMesh.text);
			if (tree != null && i % 10 == 0) host.Run("touch 1000 700");
			else Engine.Step();
		}
		return lines.Where(l => l != "" && !lines.Any(o => o != l && o.StartsWith(l))).ToList();
	}

	/// <summary>Garnet's short punch on the enemy of that tap item, both taps in time.</summary>
	static void Punch(GameHost host, string enemy)
	{
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap " + enemy);
		Assert.True(host.TapStar());
		Assert.True(host.TapStar());
		host.Run("wait 3");
	}
}
