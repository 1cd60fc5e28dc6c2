// The bosses and prism creatures of the levels as pooled prefabs, built in code with blank art: the Red boss (the
// centipede that turns into its battle form), the Blue whale with its fish, water balls and paralysing bolt, the Green
// boss and its gems, the Orange boss and its meteor, the Indigo scorpion (a body with three tails), the Violet and
// Yellow prism creatures; their conversations; and the pooled parts their events and end events take (death
// particles, a dialogue tree; the prism is shown on the held item sprite that BattleItems pools).
using System.Collections.Generic;
using UnityEngine;

public static class Bosses
{
	/// <summary>The boss and creature prefabs by name, made afresh with each level scene.</summary>
	public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Pools the prefabs that the boss rooms take (once a scene): the bosses, the creatures, their actions' effects and
	/// parts, and the shared parts of the events.
	/// </summary>
	public static void Pool()
	{
		if (GameObject.Find("BossPrefabs") != null) return;
		prefabs.Clear();
		var list = new List<GameObject>();
		list.AddRange(Blue());
		list.AddRange(Orange());
		list.AddRange(Green());
		list.AddRange(Indigo());
		list.Add(Red());
		list.Add(Creature("VioletPrismCreature"));
		list.Add(Creature("YellowPrismCreature"));
		list.Add(Particles("Prism_Death_Particle_Violet"));
		list.Add(Particles("Prism_Death_Particle_Yellow"));
		list.Add(Engine.Prefab("RedBoss_StevenGlow", typeof(tk2dSprite)));
		list.Add(Engine.Prefab("Projectile_Target", typeof(ProjectileTarget), typeof(Animator)));
		list[list.Count - 1].GetComponent<ProjectileTarget>().animator = list[list.Count - 1].GetComponent<Animator>();
		list.Add(Engine.Prefab("BlueBossSplash", typeof(tk2dSpriteAnimator)));
		list.Add(Effect("BlueBoss_FishHit_ParticleSystem"));
		list.Add(Effect("BlueBoss_FishSuckup_ParticleSystem"));
		list.Add(Effect("Indigo_NPC_Death_Particle", typeof(ParticleSorter)));
		PreparationScene.Pool("BossPrefabs", null, list.ToArray());
	}

	#region Bosses

	/// <summary>
	/// The Blue whale: a fish attack on the whole party (fish and water balls, blocked with a tap; deflected fish go
	/// back to its mouth), a paralysing bolt, its mouth opened without firing, and with its mouth open the suck-up
	/// that swallows the fish back.
	/// </summary>
	static List<GameObject> Blue()
	{
		BlueBossFishAttack fish = Battle.Effect<BlueBossFishAttack>("BlueBossFishAttack");
		fish.launchDelay = 0.1f;
		BlueBossParalyze paralyze = Battle.Effect<BlueBossParalyze>("BlueBossParalyze");
		BlueBossSuckUp suck = Battle.Effect<BlueBossSuckUp>("BlueBossSuckUp");
		BlueBossOpenMouth open = Battle.Effect<BlueBossOpenMouth>("BlueBossOpenMouth");
		open.openSound = new AudioClip { name = "sfx_blueboss_mouthopen" };
		Ability fishAbility = Battle.Ability("Fish Spit", 0, TargetType.Enemy, TargetCount.All, fish.gameObject);
		Ability bolt = Battle.Ability("Paralyze Bolt", 0, TargetType.Enemy, TargetCount.One, paralyze.gameObject);
		Ability suckUp = Battle.Ability("Suck Up", 0, TargetType.Self, TargetCount.One, suck.gameObject);
		Ability openMouth = Battle.Ability("Open Mouth", 0, TargetType.Self, TargetCount.One, open.gameObject);
		GameObject go = Boss("BlueBoss", typeof(BlueBossBC), 40, 3, 1, 50, new[] { "intro:60", "attackFish:20", "attackParalyze:50", "mouthOpen:12", "mouthClose:12", "mouthOpen_idle:1", "mouthOpen_hit:12", "suckUp:24" }, fishAbility, bolt, openMouth);
		BlueBossBC whale = go.GetComponent<BlueBossBC>();
		whale.mouthOpenAbilities.Add(suckUp);
		for (int i = 0; i < 3; i++) whale.fishPositions.Add(Build.Object("FishPosition" + (i + 1), go.transform, new Vector3(-30, 40 + i * 15, 0)).transform);
		GameObject bolt3d = Engine.Prefab("BlueBossElectricProjectile", typeof(AEAnimationTk2dNew));
		bolt3d.GetComponent<AEAnimationTk2dNew>().animationData.composition.totalFrames = 60;
		return new List<GameObject> { go, fish.gameObject, paralyze.gameObject, suck.gameObject, open.gameObject, Projectile("BlueBossFish", BlueBossProjectileType.Fish), Projectile("BlueBossWaterBall", BlueBossProjectileType.WaterBall), bolt3d };
	}

	/// <summary>A fish or water ball: its launch, blocked and suck-up clips, facing and sorting.</summary>
	static GameObject Projectile(string name, BlueBossProjectileType type)
	{
		GameObject go = Engine.Prefab(name, typeof(BlueBossProjectile), typeof(CharacterDirection));
		BlueBossProjectile p = go.GetComponent<BlueBossProjectile>();
		p.type = type;
		p.direction = go.GetComponent<CharacterDirection>();
		AEAnimationControllerTk2dNew animator = Party.Animator("Animator", go.transform, "launch", "blocked", "suckUp");
		p.animator = animator;
		p.sortable = animator.gameObject.AddComponent<Sortable>();
		return go;
	}

	/// <summary>The Orange boss (named as its end event looks for it): a long intro of steps, a roar and a stomp; it stings.</summary>
	static List<GameObject> Orange()
	{
		GameObject go = Boss("OrangeBoss", typeof(BattleCharacter), 30, 3, 1, 50, new[] { "intro:210" }, Enemies.prefabs["IndigoScorpion"].GetComponent<BattleCharacter>().abilities[0]);
		// Its loot drops as it falls, not again when its end event plays its death.
		go.GetComponent<LootDropper>().dropOnDeathComplete = false;
		GameObject death = Particles("Orange_Boss_Death_Particle");
		go.GetComponent<BattleCharacter>().effects.deathParticlePrefab = death;
		GameObject meteor = Engine.Prefab("OrangeBossMeteor", typeof(OrangeBossMeteor));
		meteor.GetComponent<OrangeBossMeteor>().impactSound = new AudioClip { name = "sfx_meteor_impact" };
		return new List<GameObject> { go, death, meteor };
	}

	/// <summary>The Green boss (its intro walks in and roars; it calls its gems) and its gem, an enemy that stings.</summary>
	static List<GameObject> Green()
	{
		Ability sting = Enemies.prefabs["IndigoScorpion"].GetComponent<BattleCharacter>().abilities[0];
		GreenBossSpawnGem spawn = Battle.Effect<GreenBossSpawnGem>("GreenBossSpawnGem");
		Ability call = Battle.Ability("Call Gem", 0, TargetType.Self, TargetCount.One, spawn.gameObject);
		GameObject boss = Boss("GreenBoss", typeof(BattleCharacter), 30, 3, 1, 50, new[] { "intro:90" }, call);
		GameObject gem = Boss("GreenGem", typeof(BattleCharacter), 6, 2, 0, 10, new string[0], sting);
		return new List<GameObject> { boss, gem, spawn.gameObject };
	}

	/// <summary>
	/// The Indigo boss: one enemy of several fighters (BattleCharacterMulti) whose first is the body, with three tails
	/// that play its intro, hit and death with it; it stings; its death particles carry the prism to Steven.
	/// </summary>
	static List<GameObject> Indigo()
	{
		GameObject go = Engine.Prefab("IndigoBoss", typeof(BattleCharacterMulti));
		Ability sting = Enemies.prefabs["IndigoScorpion"].GetComponent<BattleCharacter>().abilities[0];
		GameObject bodyPrefab = Boss("IndigoBossBody", typeof(IndigoBossBody), 20, 3, 1, 50, new[] { "intro:70" }, sting);
		prefabs.Remove("IndigoBossBody");
		bodyPrefab.transform.parent = go.transform;
		IndigoBossBody body = bodyPrefab.GetComponent<IndigoBossBody>();
		// Its loot drops as it falls, not again when its end event plays its death.
		bodyPrefab.GetComponent<LootDropper>().dropOnDeathComplete = false;
		IndigoBossTail[] tails = new IndigoBossTail[3];
		for (int i = 0; i < 3; i++)
		{
			tails[i] = Build.Component<IndigoBossTail>("Tail" + (i + 1), bodyPrefab.transform, new Vector3(20 + i * 10, 30, 0));
			tails[i].animator = Party.Animator("TailAnimator", tails[i].transform, "idle");
			Party.Clips(tails[i].animator, "intro", "hit", "death");
			tails[i].tailAnimator = tails[i].gameObject.AddComponent<Animation>();
			tails[i].tailAnimator.clip = new AnimationClip { name = "Tail_Sway", length = 1, wrapMode = WrapMode.Loop };
		}
		body.tail1 = tails[0];
		body.tail2 = tails[1];
		body.tail3 = tails[2];
		GameObject death = Particles("Indigo_Boss_Death_Particle");
		body.effects.deathParticlePrefab = death;
		go.GetComponent<BattleCharacterMulti>().battleCharacters.Add(body);
		prefabs["IndigoBoss"] = go;
		return new List<GameObject> { go, death };
	}

	/// <summary>
	/// The Red boss, named as its end event looks for it: first a centipede (idle centi_idle, intro of 90 frames), which
	/// turns into its battle form (centi_transform, 110 frames); it stings.
	/// </summary>
	static GameObject Red()
	{
		Ability sting = Enemies.prefabs["IndigoScorpion"].GetComponent<BattleCharacter>().abilities[0];
		GameObject go = Boss("RedBoss", typeof(RedBossBC), 40, 3, 0, 50, new[] { "centi_idle:1", "centi_intro:90", "centi_transform:110" }, sting);
		AEAnimationControllerTk2d animator = go.GetComponent<BattleCharacter>().animator;
		animator.defaultClip = animator.GetClipByName("centi_idle");
		return go;
	}

	/// <summary>
	/// A boss's prefab as an enemy (Enemies.Enemy) of the type, with a boss health bar and besides its clips, each given
	/// as NAME:FRAMES (idle* and one-frame clips loop).
	/// </summary>
	static GameObject Boss(string name, System.Type type, int hitPoints, int attack, int defense, int xp, string[] clips, params Ability[] abilities)
	{
		GameObject go = Enemies.Enemy(name, type, hitPoints, attack, defense, xp, abilities);
		BattleCharacter bc = go.GetComponent<BattleCharacter>();
		bc.stats = go.GetComponent<CharacterStats>();
		bc.animator = go.GetComponentInChildren<AEAnimationControllerTk2dNew>();
		foreach (string clip in clips)
		{
			string[] parts = clip.Split(':');
			Battle.Clips((AEAnimationControllerTk2dNew)bc.animator, int.Parse(parts[1]), parts[0]);
			AEClipTemplate template = bc.animator.clips[bc.animator.clips.Count - 1];
			template.anim.loop = parts[1] == "1";
		}
		EnemyHealthBar bar = Build.Component<EnemyHealthBar>("HealthBar", go.transform, new Vector3(0, 60, 0));
		bar.battleCharacter = bc;
		bar.backing = Build.Sprite("Backing", bar.transform);
		bar.healthBar = Build.Component<HealthBar>("Bar", bar.transform);
		bar.healthBar.fill = Build.Component<tk2dSlicedSpriteHelper>("Fill", bar.healthBar.transform);
		bar.healthBar.fill.slicedSprite = bar.healthBar.fill.gameObject.AddComponent<tk2dSlicedSprite>();
		bc.healthBar = bar;
		prefabs[name] = go;
		return go;
	}

	/// <summary>
	/// A prism creature: it runs (for turning away), with an intro of 40 frames (it fades from frame 32), an outro and
	/// its idle.
	/// </summary>
	static GameObject Creature(string name)
	{
		GameObject go = Engine.Prefab(name, typeof(CharacterDirection), typeof(MovementControls));
		AEAnimationControllerTk2dNew animator = Party.Animator("Animator", go.transform, "idle", "run_side");
		Battle.Clips(animator, 40, "intro");
		Battle.Clips(animator, 30, "outro");
		animator.gameObject.AddComponent<SortableAEAnimationControllerTk2d>();
		MovementControls movement = go.GetComponent<MovementControls>();
		movement.animator = animator;
		movement.direction = go.GetComponent<CharacterDirection>();
		movement.runSpeed = 300;
		prefabs[name] = go;
		return go;
	}

	#endregion

	#region Parts

	/// <summary>Boss death particles: they play for the time asked, carrying the prism (if given), and go back to the pool.</summary>
	static GameObject Particles(string name)
	{
		return Engine.Prefab(name, typeof(BossDeathParticles), typeof(ParticleSystem));
	}

	/// <summary>A one-off effect that removes itself after a second.</summary>
	static GameObject Effect(string name, params System.Type[] types)
	{
		var all = new List<System.Type>(types) { typeof(ParticleSystem), typeof(SelfDestruct) };
		GameObject go = Engine.Prefab(name, all.ToArray());
		go.GetComponent<SelfDestruct>().time = 1;
		return go;
	}

	static DialogueCharacter Speaker(string name, Transform parent)
	{
		DialogueCharacter character = Build.Component<DialogueCharacter>(name, parent);
		character.body = Build.Sprite("Body", character.transform);
		character.face = Build.Sprite("Face", character.transform);
		character.arm = Build.Sprite("Arm", character.transform);
		character.animator = character.gameObject.AddComponent<Animation>();
		return character;
	}

	#endregion

	#region Conversations

	/// <summary>A conversation of lines, each "Speaker: text"; Steven speaks from the left, the others from the right.</summary>
	public static Conversation Talk(string name, params string[] lines)
	{
		Conversation conversation = Build.Asset<Conversation>(name);
		for (int i = 0; i < lines.Length; i++)
		{
			int colon = lines[i].IndexOf(':');
			string speaker = lines[i].Substring(0, colon);
			conversation.items.Add(new ConversationItem
			{
				id = name + i,
				character = speaker,
				position = speaker == "Steven" ? DialoguePosition.Left : DialoguePosition.Right,
				bodySpriteName = "dlg_" + speaker.ToLower(),
				message = lines[i].Substring(colon + 2),
				isPrismCreature = speaker.EndsWith("Creature")
			});
		}
		return conversation;
	}

	#endregion
}
