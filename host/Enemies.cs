// The enemies of the levels' encounters as pooled prefabs, built in code with blank art: the Indigo scorpion (a plain
// fighter with its sting) and the shielded scorpion (a ShieldedBC that blocks until its shield is broken), and the
// shield overlay that a hit on a shield shows.
using System.Collections.Generic;
using UnityEngine;

public static class Enemies
{
	/// <summary>The clips every enemy has; idle* loop.</summary>
	public static readonly string[] clips = { "idle", "idle_battle", "idle_hurt", "hit", "death", "activate" };

	/// <summary>The clips a shielded enemy has besides.</summary>
	public static readonly string[] shieldClips = { "idle_battle_shield", "idle_hurt_shield", "hit_shield", "death_shield", "shieldBreak", "shieldRebuild" };

	/// <summary>The enemies' prefabs by name, made afresh with each level scene.</summary>
	public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>The enemies' prefabs and the prefabs that their actions take from the pool.</summary>
	public static List<GameObject> Prefabs()
	{
		prefabs.Clear();
		Ability sting = Battle.Ability("Sting", 0, TargetType.Enemy, TargetCount.One, Sting());
		Enemy("IndigoScorpion", typeof(BattleCharacter), 8, 3, 0, 40, sting);
		ShieldedBC bc = Enemy("ShieldedScorpion", typeof(ShieldedBC), 10, 3, 2, 60, sting).GetComponent<ShieldedBC>();
		bc.isShielded = true;
		bc.defenseBonus = 2;
		bc.rebuildSound = new AudioClip { name = "sfx_shield_rebuild" };
		bc.animations.idleBattle = bc.animations.idleBattleParalyzed = "idle_battle_shield";
		bc.animations.idleHurt = "idle_hurt_shield";
		bc.animations.hit = bc.animations.hitParalyzed = "hit_shield";
		bc.animations.death = "death_shield";
		var list = new List<GameObject>(prefabs.Values);
		list.Add(sting.effect.gameObject);
		list.Add(ShieldOverlay());
		list.AddRange(EnemyKinds.Prefabs());
		return list;
	}

	/// <summary>
	/// An enemy's prefab: its fighter of the type with stats, level, facing, movement and loot (a heal potion and light
	/// bits, always), and an animator that is also its tap item, named NAME + "Tap".
	/// </summary>
	public static GameObject Enemy(string name, System.Type type, int hitPoints, int attack, int defense, int xp, params Ability[] abilities)
	{
		GameObject go = Engine.Prefab(name, type, typeof(CharacterStats), typeof(CharacterLevel), typeof(CharacterDirection), typeof(MovementControls), typeof(LootDropper));
		BattleCharacter bc = go.GetComponent<BattleCharacter>();
		bc.characterName = name;
		bc.xpReward = xp;
		bc.abilities.AddRange(abilities);
		go.GetComponent<CharacterStats>().SetData(new CharacterStatsData { hitPoints = hitPoints, attack = attack, defense = defense });
		go.GetComponent<CharacterLevel>().levelTable = Party.LevelTable(name + "Levels");
		go.GetComponent<CharacterDirection>().direction = Direction.West;
		go.GetComponent<MovementControls>().runSpeed = 300;
		LootDropper loot = go.GetComponent<LootDropper>();
		loot.items.Add(GameData.items["Heal Potion"]);
		loot.chances.Add(100);
		loot.dropBitsChance = 1;

		List<string> names = new List<string>(clips);
		if (type == typeof(ShieldedBC)) names.AddRange(shieldClips);
		AEAnimationControllerTk2dNew animator = Party.Animator(name + "Tap", go.transform, names.ToArray());
		Battle.Clips(animator, 24, "attack");
		animator.gameObject.AddComponent<SortableAEAnimationControllerTk2d>().includeInSortManager = true;
		animator.gameObject.AddComponent<tk2dUIItem>();
		animator.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(30, 40);
		bc.statusIcons = Build.Object("StatusIcons", go.transform, new Vector3(0, 50, 0)).transform;
		prefabs[name] = go;
		return go;
	}

	/// <summary>The sting: the scorpion runs up and stings on frame 12 of its attack; the hero can block with a tap.</summary>
	static GameObject Sting()
	{
		IndigoScorpionBasicAttack sting = Battle.Effect<IndigoScorpionBasicAttack>("IndigoScorpionBasicAttack");
		sting.hitFrame = 12;
		sting.attackSound = new AudioClip { name = "sfx_scorpion_sting" };
		return sting.gameObject;
	}

	static GameObject ShieldOverlay()
	{
		GameObject go = Engine.Prefab("ShieldOverlay", typeof(AEAnimationTk2dNew));
		go.GetComponent<AEAnimationTk2dNew>().animationData.composition.totalFrames = 8;
		return go;
	}
}
