// The enemies of the seas, the gardens and the caves as pooled prefabs, built in code with blank art, with their
// abilities and the pooled parts those take: the blue sea fish (angler fish and its bubbles, jelly fish, puffer fish,
// star fish and their projectiles), the green beetle, butterfly, flower healer and amethyst, and the thief (and its
// steal), the buried scorpion and the tutorial's scorpion.
using System.Collections.Generic;
using UnityEngine;

public static class EnemyKinds
{
	/// <summary>The enemies' prefabs (in Enemies.prefabs too), their abilities' effects and the parts they pool.</summary>
	public static List<GameObject> Prefabs()
	{
		var list = new List<GameObject>();
		SeaFish(list);
		Green(list);
		Caves(list);
		list.Add(Target());
		return list;
	}

	#region Blue sea fish

	static void SeaFish(List<GameObject> list)
	{
		BlueAnglerFishAttack bite = Battle.Effect<BlueAnglerFishAttack>("BlueAnglerFishAttack");
		bite.attackSound = new AudioClip { name = "sfx_anglerfish_bite" };
		Ability bubble = Ability("Defend Bubble", TargetType.Ally, Battle.Effect<BlueAnglerFishDefendBubble>("BlueAnglerFishDefendBubble"));
		GameObject angler = Fish("BlueAnglerFish", typeof(BattleCharacter), Ability("Bite", TargetType.Enemy, bite), bubble);
		Clips(angler, 80, false, "attack");
		Clips(angler, 30, false, "defendBubble");

		BlueJellyFishAttack zap = Battle.Effect<BlueJellyFishAttack>("BlueJellyFishAttack");
		zap.projectilePrefab = Projectile("BlueJellyFishProjectile", 30, list);
		GameObject jelly = Fish("BlueJellyFish", typeof(BattleCharacter), Ability("Jelly Zap", TargetType.Enemy, zap));
		Clips(jelly, 30, false, "attack");

		BluePufferFishAttack spike = Battle.Effect<BluePufferFishAttack>("BluePufferFishAttack");
		Projectile("BluePufferFishProjectile", 20, list);
		GameObject fx = Engine.Prefab("BluePufferFish_ProjectileFX", typeof(SelfDestruct));
		fx.GetComponent<SelfDestruct>().time = 0.5f;
		list.Add(fx);
		BluePufferFishPuffUp puff = Battle.Effect<BluePufferFishPuffUp>("BluePufferFishPuffUp");
		BluePufferFishBC puffer = Fish("BluePufferFish", typeof(BluePufferFishBC), Ability("Puff Up", TargetType.Self, puff)).GetComponent<BluePufferFishBC>();
		puffer.puffedUpAbilities.Add(Ability("Spike", TargetType.Enemy, spike));
		puffer.puffedUpDefenseBonus = 1;
		Clips(puffer.gameObject, 20, false, "puff_intro", "puff_hit");
		Clips(puffer.gameObject, 36, false, "puff_outro");
		Clips(puffer.gameObject, 1, true, "puff_idle");

		// The three stars leave on frames 39, 54 and 69 of their clips and land at their clips' ends, one after another.
		for (int i = 1; i <= 3; i++) Projectile("BlueStarFishProjectile" + i, 25 + 25 * i, list);
		GameObject star = Fish("BlueStarFish", typeof(BattleCharacter), Ability("Star Throw", TargetType.Enemy, Battle.Effect<BlueStarFishAttack>("BlueStarFishAttack")));
		Clips(star, 40, false, "attack");

		foreach (string name in BlueAnglerFishDefendBubble.shieldedAllies.Values) list.Add(BubbleDisplay(name));
		list.AddRange(new[] { angler, jelly, puffer.gameObject, star });
		list.AddRange(new[] { bite.gameObject, bubble.effect.gameObject, zap.gameObject, spike.gameObject, puff.gameObject });
		list.Add(Battle.Effect<BlueStarFishAttack>("BlueStarFishAttack").gameObject);
	}

	/// <summary>A fish: an enemy whose name is its prefab's spaced out ("BlueAnglerFish" is "Blue Angler Fish").</summary>
	static GameObject Fish(string name, System.Type type, params Ability[] abilities)
	{
		GameObject go = Enemy(name, type, 12, 3, 1, 40, abilities);
		go.GetComponent<BattleCharacter>().characterName = System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
		return go;
	}

	/// <summary>A projectile of the given frames, pooled under its name, that sorts with the room.</summary>
	static GameObject Projectile(string name, int frames, List<GameObject> list)
	{
		GameObject go = Engine.Prefab(name, typeof(AEAnimationTk2dNew), typeof(Sortable));
		go.GetComponent<AEAnimationTk2dNew>().animationData.composition.totalFrames = frames;
		list.Add(go);
		return go;
	}

	/// <summary>The bubble that an angler fish blows round an ally: it idles, blows in over 50 frames and pops.</summary>
	static GameObject BubbleDisplay(string name)
	{
		GameObject go = Engine.Prefab(name, typeof(BlueAnglerFishBubbleDisplay), typeof(CharacterDirection));
		BlueAnglerFishBubbleDisplay display = go.GetComponent<BlueAnglerFishBubbleDisplay>();
		display.animator = Party.Animator("Bubble", go.transform, "idle", "intro", "pop");
		display.animator.GetClipByName("intro").anim.animationData.composition.totalFrames = 50;
		display.sortable = display.animator.gameObject.AddComponent<Sortable>();
		display.direction = go.GetComponent<CharacterDirection>();
		display.offset = new Vector3(-10, 0, 0);
		display.popSound = new AudioClip { name = "sfx_bubble_pop" };
		return go;
	}

	#endregion

	#region Green beetle, butterfly, flower and amethyst

	static void Green(List<GameObject> list)
	{
		GreenBeetleCharge charge = Battle.Effect<GreenBeetleCharge>("GreenBeetleCharge");
		charge.chargeSound = new AudioClip { name = "sfx_beetle_charge" };
		GreenBeetleChargeAttack dash = Battle.Effect<GreenBeetleChargeAttack>("GreenBeetleChargeAttack");
		GreenBeetleStompAttack stomp = Battle.Effect<GreenBeetleStompAttack>("GreenBeetleStompAttack");
		stomp.attackSound = new AudioClip { name = "sfx_beetle_stomp" };
		GreenBeetle beetle = Enemy("GreenBeetle", typeof(GreenBeetle), 16, 3, 1, 50,
			Ability("Charge", TargetType.Self, charge), Ability("Stomp", TargetType.Enemy, stomp)).GetComponent<GreenBeetle>();
		beetle.chargingAbilities.Add(Ability("Charge Attack", TargetType.Enemy, dash));
		Clips(beetle.gameObject, 20, false, "charge_intro", "dash_outro");
		Clips(beetle.gameObject, 24, false, "dash_intro");
		Clips(beetle.gameObject, 45, false, "stompAttack");
		Clips(beetle.gameObject, 1, true, "charge_loop", "dash_loop");

		GreenButterflyBasicAttack flutter = Battle.Effect<GreenButterflyBasicAttack>("GreenButterflyBasicAttack");
		flutter.hitFrames = new List<int> { 50, 80, 110, 140 };
		flutter.attackSound = new AudioClip { name = "sfx_butterfly_attack" };
		GameObject butterfly = Enemy("GreenButterfly", typeof(BattleCharacter), 12, 2, 0, 40, Ability("Flutter", TargetType.Enemy, flutter));
		Clips(butterfly, 190, false, "attack");
		GameObject tapTap = Engine.Prefab("Butterfly_TapTap", typeof(Animator));

		GreenFlowerHealerHeal heal = Battle.Effect<GreenFlowerHealerHeal>("GreenFlowerHealerHeal");
		heal.healAmount = 5;
		heal.healSound = new AudioClip { name = "sfx_flower_heal" };
		GameObject flower = Enemy("GreenFlower", typeof(BattleCharacter), 10, 1, 0, 30, Ability("Flower Heal", TargetType.Ally, heal));
		GameObject healFX = Engine.Prefab("Green_FlowerHealFX");
		Build.Component<ParticleSorter>("Particles", healFX.transform);
		Build.Component<AEAnimationTk2dNew>("Flowers", healFX.transform).animationData.composition.totalFrames = 20;

		GreenAmethystBasicAttack jump = Battle.Effect<GreenAmethystBasicAttack>("GreenAmethystBasicAttack");
		jump.attack1Sound = new AudioClip { name = "sfx_amethyst_attack1" };
		jump.attack2Sound = new AudioClip { name = "sfx_amethyst_attack2" };
		GameObject amethyst = Enemy("GreenAmethyst", typeof(BattleCharacter), 12, 2, 0, 40, Ability("Jump Attack", TargetType.Enemy, jump));
		Clips(amethyst, 12, false, "jump");
		Clips(amethyst, 30, false, "attack1_p1");
		Clips(amethyst, 24, false, "attack1_p2");

		list.AddRange(new[] { beetle.gameObject, butterfly, flower, amethyst, tapTap, healFX });
		list.AddRange(new[] { charge.gameObject, dash.gameObject, stomp.gameObject, flutter.gameObject, heal.gameObject, jump.gameObject });
	}

	#endregion

	#region Caves

	static void Caves(List<GameObject> list)
	{
		Ability sting = Battle.abilities["Sting"];
		ThiefSteal steal = Battle.Effect<ThiefSteal>("ThiefSteal");
		ThiefBC thief = Enemy("Thief", typeof(ThiefBC), 10, 3, 0, 40, sting, Ability("Steal", TargetType.Self, steal)).GetComponent<ThiefBC>();
		thief.stealthActivateSound = new AudioClip { name = "sfx_thief_stealth" };
		thief.stealthDeactivateSound = new AudioClip { name = "sfx_thief_unstealth" };
		thief.threatMeter = thief.gameObject.AddComponent<ThreatMeter>();
		Clips(thief.gameObject, 20, false, "invisibleDance");

		BuriedBC buried = Enemy("BuriedScorpion", typeof(BuriedBC), 10, 3, 0, 40, sting).GetComponent<BuriedBC>();
		buried.knockUpSound = new AudioClip { name = "sfx_knockup" };
		buried.burySound = new AudioClip { name = "sfx_bury" };
		Clips(buried.gameObject, 20, false, "hit_underground", "knockUp", "bury");
		Clips(buried.gameObject, 1, true, "idle_underground");
		AEAnimationControllerTk2dNew animator = buried.GetComponentInChildren<AEAnimationControllerTk2dNew>();
		animator.defaultClip = animator.GetClipByName("idle_underground");
		buried.threatMeter = buried.gameObject.AddComponent<ThreatMeter>();

		TutorialIndigoScorpionBasicAttack lesson = Battle.Effect<TutorialIndigoScorpionBasicAttack>("TutorialIndigoScorpionBasicAttack");
		lesson.hitFrame = 12;
		GameObject tutor = Enemy("TutorialScorpion", typeof(BattleCharacter), 8, 3, 0, 40, Ability("Tutorial Sting", TargetType.Enemy, lesson));

		list.AddRange(new[] { thief.gameObject, steal.gameObject, buried.gameObject, tutor, lesson.gameObject });
	}

	#endregion

	#region Helpers

	/// <summary>An enemy (see Enemies.Enemy) that idles in its battle pose, its only place.</summary>
	static GameObject Enemy(string name, System.Type type, int hitPoints, int attack, int defense, int xp, params Ability[] abilities)
	{
		GameObject go = Enemies.Enemy(name, type, hitPoints, attack, defense, xp, abilities);
		go.GetComponent<BattleCharacter>().inBattle = true;
		return go;
	}

	/// <summary>An enemy's ability of no star cost on one target of the type.</summary>
	static Ability Ability(string name, TargetType targetType, ActionEffect effect)
	{
		return Battle.Ability(name, 0, targetType, TargetCount.One, effect.gameObject);
	}

	/// <summary>Adds clips of the given frames to an enemy's animator, or sets the frames of those it has.</summary>
	static void Clips(GameObject enemy, int frames, bool loop, params string[] names)
	{
		AEAnimationControllerTk2dNew animator = enemy.GetComponentInChildren<AEAnimationControllerTk2dNew>();
		foreach (string name in names)
		{
			if (!animator.ContainsClip(name)) Battle.Clips(animator, frames, name);
			AfterEffectAnimation anim = animator.GetClipByName(name).anim;
			anim.animationData.composition.totalFrames = frames;
			anim.loop = loop;
		}
	}

	/// <summary>The mark under a projectile's target.</summary>
	static GameObject Target()
	{
		GameObject go = Engine.Prefab("Projectile_Target", typeof(ProjectileTarget), typeof(Animator));
		go.GetComponent<ProjectileTarget>().animator = go.GetComponent<Animator>();
		return go;
	}

	#endregion
}
