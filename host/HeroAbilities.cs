// The heroes' abilities that their levels unlock, built in code with blank art: Steven's ukulele songs and escape,
// Garnet's rocket punch, Amethyst's spin attack, purple puma and super whip, Pearl's spear throw (hers from the start),
// aimed shot and mesmerize, and the Alexandrite fusion; their effect
// prefabs, the clips they play on the heroes, and the pooled GUIs and parts they take.
using System.Collections.Generic;
using UnityEngine;

public static class HeroAbilities
{
	/// <summary>The rewards that unlock the abilities, by ability name.</summary>
	public static readonly Dictionary<string, LevelUpReward> unlocks = new Dictionary<string, LevelUpReward>();

	static readonly List<GameObject> _pooled = new List<GameObject>();

	/// <summary>
	/// Makes the abilities and puts each in its hero's level table as a reward of the level that unlocks it, gives the
	/// heroes the clips the abilities play, and pools the abilities' effects and parts.
	/// </summary>
	public static void Arm(List<GameObject> heroes)
	{
		unlocks.Clear();
		_pooled.Clear();
		Ability fusion = Battle.Ability("Alexandrite Fusion", 3, TargetType.Enemy, TargetCount.All, Fusion());
		Battle.Set(fusion, "_numUsesPerBattle", 1);
		var alexandrite = new LevelUpReward { id = 99, name = "alexandrite", type = LevelUpRewardType.Ability, ability = fusion };
		unlocks[fusion.name] = alexandrite;
		foreach (GameObject hero in heroes)
		{
			PlayerCharacter pc = hero.GetComponent<PlayerCharacter>();
			AEAnimationControllerTk2dNew animator = hero.GetComponentInChildren<AEAnimationControllerTk2dNew>();
			CharacterLevelTable table = hero.GetComponent<CharacterLevel>().levelTable;
			if (pc.character != Character.Steven)
			{
				table.miscRewards.Add(alexandrite);
				BattleCharacter bc = hero.GetComponent<BattleCharacter>();
				if (bc.statusIcons == null) bc.statusIcons = Build.Object("StatusIcons", hero.transform, new Vector3(0, 50, 0)).transform;
			}
			switch (pc.character)
			{
				case Character.Steven:
					Battle.Clips(animator, 12, "ukulele_intro", "ukulele_idle");
					Unlock(table, 2, Song<StevenUkuleleStrong>("Strong Song"));
					Unlock(table, 2, Song<StevenUkuleleDefense>("Defense Song"));
					Unlock(table, 2, Song<StevenUkuleleLucky>("Lucky Song"));
					Unlock(table, 3, Song<StevenUkuleleGetBeefy>("Beefy Song"));
					Unlock(table, 3, Song<StevenUkuleleCure>("Cure Song"));
					Unlock(table, 3, Battle.Ability("Escape", 0, TargetType.Self, TargetCount.One, Pooled(Battle.Effect<StevenEscape>("StevenEscape")).gameObject));
					break;
				case Character.Garnet:
					Battle.Clips(animator, 12, "rocketPunch_intro", "rocketPunch_idle", "rocketPunch_outro");
					Battle.Set(Battle.abilities["Rocket Punch"], "_effect", RocketPunch());
					break;
				case Character.Amethyst:
					Battle.Clips(animator, 12, "sonicBall_transform", "sonicBall_idle", "sonicBall_attack", "sonicBall_tapped", "attack2_idle");
					Battle.Clips(animator, 24, "purplePuma_transform", "purplePuma_idle", "purplePuma_attack1", "purplePuma_attack2", "purplePuma_attack3", "attack1_p1");
					Unlock(table, 2, Battle.Ability("Spin Attack", 2, TargetType.Enemy, TargetCount.One, SpinAttack()));
					Unlock(table, 2, Battle.Ability("Super Whip", 3, TargetType.Enemy, TargetCount.All, SuperWhip()));
					Unlock(table, 3, Battle.Ability("Purple Puma", 3, TargetType.Enemy, TargetCount.One, PurplePuma()));
					break;
				case Character.Pearl:
					SpearThrow();
					Unlock(table, 2, Battle.Ability("Aimed Shot", 2, TargetType.Enemy, TargetCount.All, AimedShot()));
					Unlock(table, 3, Battle.Ability("Mesmerize", 3, TargetType.Enemy, TargetCount.One, Mesmerize()));
					break;
			}
		}
		foreach (GameObject enemy in Enemies.prefabs.Values) HitTarget(enemy);
		_pooled.Add(Notes());
		PreparationScene.Pool("HeroAbilities", null, _pooled.ToArray());
	}

	/// <summary>
	/// Adds the ability to the table as a reward of the level (ids from 100 on). A level's rewards join the hero's queue
	/// when it is reached, and each level-up offers the first three queued and takes one: over a hero's four level-ups
	/// the first six queued can each be offered.
	/// </summary>
	static void Unlock(CharacterLevelTable table, int level, Ability ability)
	{
		var reward = new LevelUpReward { id = 100 + unlocks.Count, type = LevelUpRewardType.Ability, ability = ability };
		table.levels[level - 1].rewards.Add(reward);
		unlocks[ability.name] = reward;
	}

	static T Pooled<T>(T effect) where T : Component
	{
		_pooled.Add(effect.gameObject);
		return effect;
	}

	/// <summary>
	/// Tags an enemy as one and gives it the collider, on the HitTargets layer, that swipes and thrown things hit.
	/// </summary>
	static void HitTarget(GameObject enemy)
	{
		enemy.tag = "Enemy";
		BoxCollider2D box = Build.Component<BoxCollider2D>("HitTarget", enemy.transform, new Vector3(0, 20, 0));
		box.size = new Vector2(30, 40);
		box.gameObject.AddComponent<HitTarget>();
		box.gameObject.layer = LayerMask.NameToLayer("HitTargets");
	}

	#region Steven

	/// <summary>A ukulele song for the whole party, in Steven's group of songs: two stars, one loop of the notes.</summary>
	static Ability Song<T>(string name) where T : StevenUkulele
	{
		T song = Pooled(Battle.Effect<T>(typeof(T).Name));
		song.songClip = new AudioClip { name = "sfx_" + typeof(T).Name.ToLower() };
		Ability ability = Battle.Ability(name, 2, TargetType.AllyPlusSelf, TargetCount.All, song.gameObject);
		Battle.Set(ability, "_selectorPath", "songs");
		return ability;
	}

	/// <summary>The notes that rise over Steven while he plays: intro, loop and outro.</summary>
	static GameObject Notes()
	{
		GameObject go = Engine.Prefab("StevenUkuleleNotes", typeof(AEAnimationControllerTk2dNew));
		Party.Clips(go.GetComponent<AEAnimationControllerTk2dNew>(), "intro", "loop", "outro");
		return go;
	}

	#endregion

	#region Garnet

	/// <summary>
	/// The rocket punch: two crosshairs, each stopped by a tap, and the two fists that fly to them, explode and splash;
	/// with its explosion and splash.
	/// </summary>
	static GarnetRocketPunch RocketPunch()
	{
		GarnetRocketPunch punch = Pooled(Battle.Effect<GarnetRocketPunch>("GarnetRocketPunch"));
		GameObject target = Engine.Prefab("GarnetRocketPunchTarget", typeof(GarnetRocketPunchTarget));
		target.GetComponent<GarnetRocketPunchTarget>().targetSprite = Build.Sprite("Crosshair", target.transform);
		_pooled.Add(target);
		_pooled.Add(Fist("Garnet_RocketFist_Front"));
		_pooled.Add(Fist("Garnet_RocketFist_Back"));
		_pooled.Add(Engine.Prefab("Garnet_RocketPunch_Explosion", typeof(tk2dSprite), typeof(tk2dSpriteAnimator)));
		GameObject splash = Engine.Prefab("Amethyst_SonicBall_SplashFX", typeof(SelfDestruct));
		splash.GetComponent<SelfDestruct>().time = 0.5f;
		_pooled.Add(splash);
		return punch;
	}

	/// <summary>A rocket fist: its animation, fist, fire and smoke.</summary>
	static GameObject Fist(string name)
	{
		GameObject go = Engine.Prefab(name, typeof(GarnetRocketFist));
		GarnetRocketFist fist = go.GetComponent<GarnetRocketFist>();
		fist.animator = Build.Component<Animation>("Fist", go.transform);
		fist.fistSprite = Build.Sprite("FistSprite", fist.animator.transform);
		fist.fireSprite = Build.Sprite("Fire", fist.animator.transform).gameObject.AddComponent<tk2dSpriteAnimator>();
		fist.smokeParticles = Build.Component<ParticleSystem>("Smoke", fist.animator.transform).gameObject.AddComponent<ParticleSorter>();
		return go;
	}

	#endregion

	#region Amethyst

	/// <summary>The spin attack: its tap meter (taps in three seconds) and the butterfly that shows each tap.</summary>
	static GameObject SpinAttack()
	{
		AmethystSpinAttack spin = Pooled(Battle.Effect<AmethystSpinAttack>("AmethystSpinAttack"));
		GameObject go = Engine.Prefab("AmethystSpinAttackGUI", typeof(AmethystSpinAttackGUI), typeof(Animator));
		AmethystSpinAttackGUI gui = go.GetComponent<AmethystSpinAttackGUI>();
		gui.meterFill = Build.Sprite("MeterFill", go.transform).transform;
		gui.label = Build.Text("SpinLabel", go.transform);
		_pooled.Add(go);
		_pooled.Add(Engine.Prefab("Butterfly_TapTap", typeof(Animator)));
		return spin.gameObject;
	}

	/// <summary>The purple puma: its three bells, each rung by a tap as its ring closes, and one to three leaps.</summary>
	static GameObject PurplePuma()
	{
		AmethystPurplePuma puma = Pooled(Battle.Effect<AmethystPurplePuma>("AmethystPurplePuma"));
		puma.startRoarFrame = 4;
		puma.startJumpFrame = 8;
		puma.endJumpFrame = 12;
		puma.attack1HitFrames = new List<int> { 14 };
		puma.attack2HitFrames = new List<int> { 14, 18 };
		puma.attack3HitFrames = new List<int> { 14, 18, 22 };
		puma.transformSounds = new List<AudioClip>();
		GameObject go = Engine.Prefab("AmethystPurplePumaGUI", typeof(AmethystPurplePumaGUI), typeof(Animator));
		AmethystPurplePumaGUI gui = go.GetComponent<AmethystPurplePumaGUI>();
		for (int i = 0; i < 3; i++)
		{
			gui.bells.Add(Build.Sprite("Bell" + (i + 1), go.transform, "", new Vector3(-60 + i * 60, 0, 0)));
			gui.rings.Add(Build.Sprite("Ring" + (i + 1), gui.bells[i].transform).transform);
		}
		_pooled.Add(go);
		return puma.gameObject;
	}

	/// <summary>The super whip: swipes across the enemies for three seconds from the first; its timer bars and slashes.</summary>
	static GameObject SuperWhip()
	{
		AmethystSuperWhip whip = Pooled(Battle.Effect<AmethystSuperWhip>("AmethystSuperWhip"));
		whip.whipSounds = new List<AudioClip> { new AudioClip { name = "sfx_amethyst_whip" } };
		whip.voSounds = new List<AudioClip>();
		_pooled.Add(Engine.Prefab("GUISprite", typeof(tk2dSprite)));
		return whip.gameObject;
	}

	#endregion

	#region Pearl

	/// <summary>
	/// The spear throw's parts: the slingshot aim (its intro, arrows, diamond and the area that takes the pull), the
	/// hand that shows the pull, and the spear.
	/// </summary>
	static void SpearThrow()
	{
		GameObject go = Engine.Prefab("PearlSpearThrowGUI", typeof(PearlSpearThrowGUI), typeof(Animation));
		PearlSpearThrowGUI gui = go.GetComponent<PearlSpearThrowGUI>();
		gui.mainAnimation = go.GetComponent<Animation>();
		gui.mainAnimation.clip = new AnimationClip { name = "PearlSpearThrowGUI_enable", length = 0.5f };
		gui.mainAnimation.AddClip(gui.mainAnimation.clip, gui.mainAnimation.clip.name);
		gui.mainGUI = Build.Object("Main", go.transform).transform;
		gui.arrowsGUI = Build.Object("Arrows", gui.mainGUI).transform;
		gui.arrowAnimator = Party.Animator("Arrow", gui.arrowsGUI, "idle");
		gui.diamondGUI = Build.Object("Diamond", gui.mainGUI, new Vector3(-40, 0, 0)).transform;
		gui.diamondAnimation = Build.Component<AEAnimationTk2dNew>("DiamondSprite", gui.diamondGUI);
		gui.uiItem = Build.Button("SpearThrowArea", go.transform, new Vector3(0, 0, -1), 600, 300);
		_pooled.Add(go);
		GameObject hand = Engine.Prefab("PearlSpearThrowGUIHand");
		Build.Component<Animation>("Hand", hand.transform);
		_pooled.Add(hand);
		_pooled.Add(Spear("PearlSpear"));
	}

	/// <summary>The aimed shot: its gauge (intro, idle, outro, and the area that takes the drag) and its shot.</summary>
	static GameObject AimedShot()
	{
		PearlFBall shot = Pooled(Battle.Effect<PearlFBall>("PearlFBall"));
		GameObject go = Engine.Prefab("PearlFBallGUI", typeof(PearlFBallGUI));
		PearlFBallGUI gui = go.GetComponent<PearlFBallGUI>();
		gui.animator = Party.Animator("Gauge", go.transform, "intro", "idle", "outro");
		gui.uiItem = Build.Button("AimedShotArea", go.transform, new Vector3(0, 0, -1), 600, 300);
		_pooled.Add(go);
		_pooled.Add(Spear("PearlFBallShot"));
		return shot.gameObject;
	}

	/// <summary>A flight in a line over 600 units that hits the enemies it touches.</summary>
	static GameObject Spear(string name)
	{
		GameObject go = Engine.Prefab(name, typeof(PearlSpear), typeof(tk2dSprite));
		go.GetComponent<PearlSpear>().sprite = go.GetComponent<tk2dSprite>();
		go.GetComponent<PearlSpear>().maxDistance = 600;
		return go;
	}

	/// <summary>
	/// The mesmerize: its wheel, whose arrow turns clockwise from the top and stops where the player taps; one turn
	/// lost by default, two in the slice from 240 down to 120 degrees, three from 359 down to 300 (wider slices when
	/// upgraded), each with its flash.
	/// </summary>
	static GameObject Mesmerize()
	{
		PearlMesmerize mesmerize = Pooled(Battle.Effect<PearlMesmerize>("PearlMesmerize"));
		GameObject go = Engine.Prefab("PearlMesmerizeGUI", typeof(PearlMesmerizeGUI), typeof(Animator));
		PearlMesmerizeGUI wheel = go.GetComponent<PearlMesmerizeGUI>();
		wheel.animator = go.GetComponent<Animator>();
		wheel.arrow = Build.Object("Arrow", go.transform).transform;
		wheel.pieUpgrade0 = Build.Sprite("Pie", go.transform).transform;
		wheel.pieUpgrade1 = Build.Sprite("PieUpgraded", go.transform).transform;
		Transform[] flashes = new Transform[5];
		for (int i = 0; i < flashes.Length; i++)
		{
			flashes[i] = Build.Sprite("Flash" + i, go.transform).transform;
			flashes[i].gameObject.SetActive(false);
		}
		wheel.flash1 = flashes[0];
		wheel.flash2Upgrade0 = flashes[1];
		wheel.flash2Upgrade1 = flashes[2];
		wheel.flash3Upgrade0 = flashes[3];
		wheel.flash3Upgrade1 = flashes[4];
		wheel.pie2StartAngle0 = 240;
		wheel.pie2EndAngle0 = 120;
		wheel.pie3StartAngle0 = 359;
		wheel.pie3EndAngle0 = 300;
		wheel.pie2StartAngle1 = 240;
		wheel.pie2EndAngle1 = 90;
		wheel.pie3StartAngle1 = 359;
		wheel.pie3EndAngle1 = 270;
		_pooled.Add(go);
		return mesmerize.gameObject;
	}

	#endregion

	#region Alexandrite

	/// <summary>
	/// The fusion of the three gems: the backgrounds, the gems' dance, the fusing, Steven's face, the giant fusion
	/// that lands, roars and strikes three times, and the beams the gems leave by.
	/// </summary>
	static GameObject Fusion()
	{
		AlexandriteFusionAttack attack = Pooled(Battle.Effect<AlexandriteFusionAttack>("AlexandriteFusionAttack"));
		attack.landFrame = 20;
		attack.roarFrame = 40;
		attack.hitFrames = new List<int> { 80, 100, 120 };
		_pooled.Add(Engine.Prefab("Alexandrite_BG1", typeof(Animator)));
		_pooled.Add(Engine.Prefab("Alexandrite_BG2", typeof(Animator)));
		GameObject dance = Engine.Prefab("Alexandrite_GemsDance", typeof(AlexandriteGemsDance));
		dance.GetComponent<AlexandriteGemsDance>().dance = Composition("Dance", dance.transform, 90);
		dance.GetComponent<AlexandriteGemsDance>().gems = Composition("Gems", dance.transform, 90);
		_pooled.Add(dance);
		GameObject fuse = Engine.Prefab("Alexandrite_Fuse", typeof(AlexandriteFuse));
		fuse.GetComponent<AlexandriteFuse>().alexandrite = Composition("Alexandrite", fuse.transform, 80);
		fuse.GetComponent<AlexandriteFuse>().gems = Composition("Gems", fuse.transform, 80);
		_pooled.Add(fuse);
		_pooled.Add(Composition("Alexandrite_Steven", null, 60).gameObject);
		_pooled.Add(Composition("Alexandrite_BigAlexandrite", null, 170).gameObject);
		foreach (string gem in new[] { "Garnet", "Pearl", "Amethyst" })
		{
			GameObject beam = Engine.Prefab(gem + "_Alexandrite_Intro", typeof(SelfDestruct));
			beam.GetComponent<SelfDestruct>().time = 0.5f;
			_pooled.Add(beam);
		}
		return attack.gameObject;
	}

	/// <summary>An animation of one clip, "default", of the given frames (a prefab when it has no parent).</summary>
	static AEAnimationControllerTk2dNew Composition(string name, Transform parent, int frames)
	{
		AEAnimationControllerTk2dNew controller = parent == null ? Engine.Prefab(name, typeof(AEAnimationControllerTk2dNew)).GetComponent<AEAnimationControllerTk2dNew>()
			: Build.Component<AEAnimationControllerTk2dNew>(name, parent);
		Battle.Clips(controller, frames, "default");
		controller.defaultClip = controller.clips[0];
		return controller;
	}

	#endregion
}
