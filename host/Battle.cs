// The battle parts of a level's scene, built in code with blank art: the heroes' abilities and their effects, the
// battle GUI's hero panels, the label manager and the pooled battle prefabs (action selector and buttons, cursors, tap
// stars, messages, level-up popup, loot drops, light bits, shield breaker meter and effects).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the battle parts of a level scene in code. Add clears the static ability and effect
/// collections and registers six abilities, each of which makes or reuses an effect prefab through
/// Effect. It then collects the pooled prefabs (its own, then the enemies' and the items'), adds
/// the hero panels and a label manager to the GUICamera's battle GUI, and pools the whole list
/// under "BattlePrefabs". Arm looks abilities up by name, so it needs the dictionary that Add
/// fills. _effects is the shared state: Effect and ShieldBreaker add to it, and Prefabs copies it,
/// so every effect must exist before Prefabs runs.
/// </summary>
public static class Battle
{
	/// <summary>The heroes' abilities by name, made afresh with each level scene.</summary>
	public static readonly Dictionary<string, Ability> abilities = new Dictionary<string, Ability>();

	/// <summary>
	/// Adds the battle parts to a level's scene (before its rooms, which take the enemies' prefabs): the abilities and
	/// their effects, the enemies, the hero panels on the battle GUI, the label manager and the pooled prefabs.
	/// </summary>
	public static void Add()
	{
		// Both collections are static, so without clearing them the previous scene's abilities and
		// effect prefabs would still be found by name and pooled again.
		abilities.Clear();
		_effects.Clear();
		Ability("Heal", 2, TargetType.Ally, TargetCount.One, StevenHeal());
		// Short Punch and Rocket Punch share one prefab: the second Effect call finds
		// "GarnetBasicAttack" by name, and GarnetBasicAttack() sets the same fields again, so the
		// two abilities differ only in star cost (0 and 9).
		Ability("Short Punch", 0, TargetType.Enemy, TargetCount.One, GarnetBasicAttack());
		Ability("Rocket Punch", 9, TargetType.Enemy, TargetCount.One, GarnetBasicAttack());
		Ability("Shield Breaker", 1, TargetType.Enemy, TargetCount.One, ShieldBreaker());
		Ability("Whip It Good", 1, TargetType.Enemy, TargetCount.All, AmethystBasicAttack());
		// Spear Throw takes the effect prefab as Effect creates it, with no fields set.
		Ability("Spear Throw", 1, TargetType.Enemy, TargetCount.All, Effect<PearlSpearThrow>("PearlSpearThrow").gameObject);
		// This call must follow the abilities, because Prefabs copies _effects as it stands at
		// this point.
		List<GameObject> prefabs = Prefabs();
		prefabs.AddRange(Enemies.Prefabs());
		prefabs.AddRange(BattleItems.Prefabs());

		// A GUICamera must exist in the scene; FindObjectOfType returns null otherwise, and the
		// next line then throws.
		GUICamera gui = Object.FindObjectOfType<GUICamera>();
		GemGUIs(gui.battleGUI);
		GUILabelManager labels = Build.Component<GUILabelManager>("GUILabelManager", gui.transform);
		labels.upperAnchor = gui.anchorUpperCenter;
		labels.middleAnchor = gui.anchorMiddleCenter;
		labels.lowerAnchor = gui.anchorLowerCenter;
		PreparationScene.Pool("BattlePrefabs", null, prefabs.ToArray());
	}

	#region Heroes

	/// <summary>Gives the heroes' prefabs their battle clips, their abilities and the rewards of their level tables.</summary>
	public static List<GameObject> Arm(List<GameObject> heroes)
	{
		// Each hero is set up here before the whole list goes to HeroAbilities.Arm, and the same
		// list is returned for chaining.
		foreach (GameObject hero in heroes) Arm(hero);
		HeroAbilities.Arm(heroes);
		return heroes;
	}

	/// <summary>
	/// Needs PlayerCharacter, BattleCharacter, a child AEAnimationControllerTk2dNew and a
	/// CharacterLevel. abilities["..."] throws KeyNotFoundException unless Add has run first.
	/// </summary>
	static void Arm(GameObject hero)
	{
		PlayerCharacter pc = hero.GetComponent<PlayerCharacter>();
		BattleCharacter bc = hero.GetComponent<BattleCharacter>();
		AEAnimationControllerTk2dNew animator = hero.GetComponentInChildren<AEAnimationControllerTk2dNew>();
		var list = new List<LevelUpReward>();
		// Every hero gets a 12-frame "block" clip, whatever its character.
		Clips(animator, 12, "block");
		bc.statusIcons = Build.Object("StatusIcons", hero.transform, new Vector3(0, 50, 0)).transform;
		pc.levelUpSounds.Add("vo_levelup");
		pc.upgradeSounds.Add("vo_upgrade");
		// Only a GemBC has givenItemSounds, so other battle characters skip the thanks line.
		if (bc is GemBC) ((GemBC)bc).givenItemSounds.Add("vo_thanks");
		switch (pc.character)
		{
			case Character.Steven:
				Clips(animator, 36, "heal", "cbbp_intro", "cbbp_idle");
				bc.abilities.Add(abilities["Heal"]);
				// Add never registers "Encourage", so Steven gets it only if other code has put it
				// in the dictionary.
				if (abilities.ContainsKey("Encourage")) bc.abilities.Add(abilities["Encourage"]);
				break;
			case Character.Garnet:
				Clips(animator, 24, "punch_1", "punch_2", "punch_3", "shield_break");
				bc.abilities.Add(abilities["Short Punch"]);
				bc.abilities.Add(abilities["Rocket Punch"]);
				list.Add(Reward(2, LevelUpRewardType.Stat, CharacterStatsType.Attack, 1, null));
				// The ability reward still fills a stat type and a zero value, because Reward sets
				// every field of the LevelUpReward.
				list.Add(Reward(3, LevelUpRewardType.Ability, CharacterStatsType.Attack, 0, abilities["Shield Breaker"]));
				break;
			case Character.Amethyst:
				Clips(animator, 24, "whip_1", "whip_2", "whip_3");
				bc.abilities.Add(abilities["Whip It Good"]);
				list.Add(Reward(4, LevelUpRewardType.Stat, CharacterStatsType.Defense, 1, null));
				break;
			case Character.Pearl:
				bc.abilities.Add(abilities["Spear Throw"]);
				list.Add(Reward(5, LevelUpRewardType.Stat, CharacterStatsType.Luck, 1, null));
				// Pearl gets no extra clips. A character with no case gets only the block clip, no
				// abilities and an empty reward list.
				break;
		}
		// All rewards go to the second level of the table, which must hold at least two levels. An
		// empty list leaves those rewards unchanged.
		hero.GetComponent<CharacterLevel>().levelTable.levels[1].rewards.AddRange(list);
	}

	/// <summary>Adds clips of the given frames to an animator made by Party.Animator.</summary>
	public static void Clips(AEAnimationControllerTk2dNew animator, int frames, params string[] names)
	{
		foreach (string clip in names)
		{
			// Each clip is an inactive child of the animator, registered by name. For example,
			// Clips(animator, 24, "whip_1", "whip_2", "whip_3") adds three 24-frame children.
			AEAnimationTk2dNew anim = Build.Component<AEAnimationTk2dNew>(clip, animator.transform);
			anim.animationData.composition.totalFrames = frames;
			anim.gameObject.SetActive(false);
			animator.clips.Add(new AEClipTemplate { name = clip, anim = anim });
		}
	}

	static LevelUpReward Reward(int id, LevelUpRewardType type, CharacterStatsType stat, int value, Ability ability)
	{
		return new LevelUpReward { id = id, type = type, statType = stat, statValueInt = value, ability = ability };
	}

	/// <summary>
	/// An ability asset: its name, its keys in the language sheets (see GameData.Key), star cost, targets and effect
	/// prefab.
	/// </summary>
	public static Ability Ability(string name, int starCost, TargetType targetType, TargetCount targetCount, GameObject effect)
	{
		// The asset name drops the spaces ("Rocket Punch" becomes "RocketPunch"), and the display
		// name then overwrites ability.name with the spaces kept.
		Ability ability = Build.Asset<Ability>(name.Replace(" ", ""));
		ability.name = name;
		ability.description = name;
		ability.nameKey = GameData.Key(name);
		ability.descriptionKey = ability.nameKey + "_DESC";
		// The sprite name is lowercased with no spaces, e.g. "gui_abilitybutton_rocketpunch".
		ability.spriteName = "gui_abilitybutton_" + ability.name.ToLower().Replace(" ", "");
		Set(ability, "_starCost", starCost);
		Set(ability, "_targetType", targetType);
		Set(ability, "_targetCount", targetCount);
		Set(ability, "_canUseInBattle", true);
		// If the effect object has no ActionEffect, GetComponent returns null and the ability is
		// left with no effect.
		Set(ability, "_effect", effect.GetComponent<ActionEffect>());
		// The indexer replaces an ability registered earlier under the same name instead of
		// throwing.
		abilities[name] = ability;
		return ability;
	}

	/// <summary>Sets a serialized field that the inspector would set and the class keeps protected or private.</summary>
	public static void Set(object target, string field, object value)
	{
		// Walks up through the base types because GetField with NonPublic does not return private
		// fields declared in a base class.
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		// A field that no type in the chain declares fails here, with the field's name as the
		// message. A value of the wrong type makes SetValue throw instead.
		throw new System.ArgumentException(field);
	}

	#endregion

	#region Effects

	/// <summary>
	/// Effect prefabs made for this scene, found by name so that abilities can share one. Prefabs
	/// copies them into the pool.
	/// </summary>
	static readonly List<GameObject> _effects = new List<GameObject>();

	/// <summary>An effect prefab of the type with its action camera, pooled under its own name.</summary>
	public static T Effect<T>(string name) where T : ActionEffect
	{
		// A prefab is reused only when its name matches. If the found prefab lacks a T, the result
		// is null.
		GameObject go = _effects.Find(e => e.name == name);
		if (go == null)
		{
			// A new effect prefab carries its effect type and an ActionEffectCamera.
			go = Engine.Prefab(name, typeof(T), typeof(ActionEffectCamera));
			_effects.Add(go);
		}
		return go.GetComponent<T>();
	}

	static GameObject StevenHeal()
	{
		StevenHeal heal = Effect<StevenHeal>("StevenHeal");
		heal.healAmount = 6;
		// The heal of 6 applies on frame 12 of the effect.
		heal.healFrame = 12;
		return heal.gameObject;
	}

	static GameObject GarnetBasicAttack()
	{
		GarnetBasicAttack attack = Effect<GarnetBasicAttack>("GarnetBasicAttack");
		// punch_1, punch_2 and punch_3 name the clips that Arm gives Garnet's animator: one
		// opening hit, a repeatable filler and a finisher, capped at three hits.
		attack.initialAttack = Hit<GarnetBasicAttack.TimedAttack>("punch_1");
		attack.fillerAttacks = new List<GarnetBasicAttack.TimedAttack> { Hit<GarnetBasicAttack.TimedAttack>("punch_2") };
		attack.finalAttack = Hit<GarnetBasicAttack.TimedAttack>("punch_3");
		attack.maxAttacks = 3;
		// Empty lists rather than null, so code that walks the sounds finds none to play.
		attack.bonusStarSounds = new List<AudioClip>();
		attack.voSounds = new List<AudioClip>();
		return attack.gameObject;
	}

	static GameObject AmethystBasicAttack()
	{
		AmethystBasicAttack attack = Effect<AmethystBasicAttack>("AmethystBasicAttack");
		// whip_1 to whip_3 match the clips that Arm gives Amethyst, in the same three-part chain
		// as Garnet's.
		attack.initialAttack = Hit<TimedAttack>("whip_1");
		attack.fillerAttacks = new List<TimedAttack> { Hit<TimedAttack>("whip_2") };
		attack.finalAttack = Hit<TimedAttack>("whip_3");
		attack.maxAttacks = 3;
		attack.bonusStarSounds = new List<AudioClip>();
		return attack.gameObject;
	}

	/// <summary>A hit of a chained attack: its clip, hit on frame 12 with a bonus window of 0.3 s.</summary>
	static T Hit<T>(string clip) where T : new()
	{
		// T needs a parameterless constructor, and every field is written through Set, so a field
		// missing from T throws at build time.
		T hit = new T();
		Set(hit, "animationName", clip);
		Set(hit, "hitFrame", 12);
		Set(hit, "bonusTime", 0.3f);
		Set(hit, "damageModifier", 1f);
		Set(hit, "shakeTime", 0.2f);
		Set(hit, "shakeIntensity", new Vector3(2, 2, 0));
		return hit;
	}

	static GameObject ShieldBreaker()
	{
		GarnetShieldBreaker breaker = Effect<GarnetShieldBreaker>("GarnetShieldBreaker");
		// The meter is its own prefab, referenced by the breaker and added to _effects below so
		// that it is pooled too.
		GameObject meter = Engine.Prefab("ShieldBreakerMeter", typeof(ShieldBreakerMeter));
		ShieldBreakerMeter m = meter.GetComponent<ShieldBreakerMeter>();
		m.animator = Party.Animator("Meter", meter.transform, "intro", "idle");
		m.animator.clips[1].anim.loop = false;
		// The meter's clip runs 30 frames, numbered 0 to 29.
		m.animator.clips[1].anim.animationData.composition.totalFrames = 30;
		m.animator2 = Build.Component<Animator>("Flash", meter.transform);
		// The sweet spot is the middle three frames of the 30 (14 to 16), and a miss is the first
		// or last three (0 to 2 and 27 to 29).
		m.sweetSpotFrames = new List<int> { 14, 15, 16 };
		m.missFrames = new List<int> { 0, 1, 2, 27, 28, 29 };
		breaker.meterPrefab = meter;
		// The smash effect is pooled through _effects but is not referenced from the breaker here.
		// _effects then holds the breaker, the FX and the meter, in that order.
		_effects.Add(ShieldBreakerFX());
		breaker.impactFrame = 12;
		breaker.shakeDuration = 0.3f;
		_effects.Add(meter);
		return breaker.gameObject;
	}

	/// <summary>
	/// The smash of the shield breaker (on a shield, or knocking the buried scorpion up): a sprite playing one of its four
	/// clips, gone when it ends.
	/// </summary>
	static GameObject ShieldBreakerFX()
	{
		GameObject go = Engine.Prefab("ShieldBreakerFX", typeof(ShieldBreakerFX), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Sortable), typeof(SelfDestruct));
		ShieldBreakerFX fx = go.GetComponent<ShieldBreakerFX>();
		fx.sprite = go.GetComponent<tk2dSprite>();
		fx.animator = go.GetComponent<tk2dSpriteAnimator>();
		fx.sortable = go.GetComponent<Sortable>();
		fx.selfDestruct = go.GetComponent<SelfDestruct>();
		fx.animator.Library = new tk2dSpriteAnimation { name = "ShieldBreakerFX" };
		var clips = new List<tk2dSpriteAnimationClip>();
		// Four clips, shield_break_fx_1 to shield_break_fx_4, each six blank frames at 30 fps
		// played once, so each lasts 0.2 s.
		for (int i = 1; i <= 4; i++)
		{
			var frames = new tk2dSpriteAnimationFrame[6];
			// Each slot of the new array gets its own frame object instead of keeping its default
			// value.
			for (int f = 0; f < frames.Length; f++) frames[f] = new tk2dSpriteAnimationFrame();
			clips.Add(new tk2dSpriteAnimationClip { name = "shield_break_fx_" + i, fps = 30, frames = frames, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once });
		}
		fx.animator.Library.clips = clips.ToArray();
		return go;
	}

	#endregion

	#region GUI

	/// <summary>The panels of the heroes after the leader on the battle GUI, each with its level, harmony and XP bars.</summary>
	static void GemGUIs(BattleGUI gui)
	{
		// Three 60 by 40 panels, placed at x = -200, -130 and -60 (70 apart).
		for (int i = 0; i < 3; i++)
		{
			GemGUI gem = Build.Button("GemGUI" + (i + 1), gui.transform, new Vector3(-200 + i * 70, 0, 0), 60, 40).gameObject.AddComponent<GemGUI>();
			Panel(gem);
			gui.gemGUIs.Add(gem);
		}
	}

	/// <summary>Fills a hero panel: its tap item, face, level, harmony bar and XP bar.</summary>
	public static void Panel(GemGUI gem)
	{
		// The panel's object must already carry a tk2dUIItem: Build.Button supplies one here, and
		// BattleItems adds one to its prefab.
		gem.uiItem = gem.GetComponent<tk2dUIItem>();
		gem.faceSprite = Build.Sprite("Face", gem.transform);
		gem.levelText = Build.Text("Level", gem.transform);
		// Both bars are 4 high, so the harmony bar at -10 and the XP bar at -16 leave a 2-unit gap
		// between them.
		gem.harmonyBar = Bar("HarmonyBar", gem.transform, -10);
		gem.xpBar = Bar("XPBar", gem.transform, -16);
	}

	/// <summary>A bar 50 wide: a backing and a fill.</summary>
	static XPBar Bar(string name, Transform parent, float y)
	{
		XPBar bar = Build.Component<XPBar>(name, parent, new Vector3(0, y, 0));
		bar.backing = SlicedHelper("Backing", bar.transform);
		bar.fill = SlicedHelper("Fill", bar.transform);
		return bar;
	}

	static tk2dSlicedSpriteHelper SlicedHelper(string name, Transform parent)
	{
		tk2dSlicedSpriteHelper helper = Build.Component<tk2dSlicedSpriteHelper>(name, parent);
		helper.slicedSprite = helper.gameObject.AddComponent<tk2dSlicedSprite>();
		// Backing and fill start at the same 50 by 4 size.
		helper.slicedSprite.dimensions = new Vector2(50, 4);
		return helper;
	}

	/// <summary>The pooled prefabs of battles: the heroes' effects and the battle GUI's parts.</summary>
	static List<GameObject> Prefabs()
	{
		// A copy, so adding the GUI prefabs does not change _effects.
		var list = new List<GameObject>(_effects);
		list.Add(ActionSelector());
		list.Add(ActionButton());
		list.Add(TargetCursor());
		// TapStar assigns StarParticles, so it must run before the next line reads that field;
		// with the order swapped, null would be added.
		list.Add(TapStar());
		list.Add(StarParticles);
		list.Add(BattleMessage());
		list.Add(ItemDrop());
		list.Add(Engine.Prefab("LightBit_ParticleSystem", typeof(LightBitParticles)));
		list.Add(ItemDropDescription());
		list.Add(Label());
		list.Add(StatusIcon());
		return list;
	}

	/// <summary>
	/// Null until TapStar builds the particle prefab.
	/// </summary>
	static GameObject StarParticles;

	static GameObject ActionSelector()
	{
		GameObject go = Engine.Prefab("ActionSelector", typeof(ActionSelector));
		ActionSelector s = go.GetComponent<ActionSelector>();
		s.harmonyBG = Build.Sprite("HarmonyBG", go.transform, "gui_action_harmony_bg");
		s.star = Build.Sprite("Star", go.transform, "gui_star");
		s.star.gameObject.AddComponent<LinkToSortableTk2d>();
		s.harmonyFill = Build.Object("HarmonyFill", go.transform).transform;
		s.harmonyFillLeft = Build.Sprite("FillLeft", s.harmonyFill);
		s.harmonyFillRight = Build.Sprite("FillRight", s.harmonyFill);
		s.radialMask = Build.Component<RadialMask>("RadialMask", go.transform);
		s.previousButton = Build.Button("PreviousPage", go.transform, new Vector3(-30, 0, 0), 24, 24);
		s.previousButton.gameObject.AddComponent<tk2dSprite>();
		s.nextButton = Build.Button("NextPage", go.transform, new Vector3(30, 0, 0), 24, 24);
		s.nextButton.gameObject.AddComponent<tk2dSprite>();
		s.pageText = Build.Text("PageText", go.transform);
		s.selector = Build.Sprite("Selector", go.transform);
		s.edgeParticles = Build.Component<RadialPosition>("EdgeParticles", go.transform);
		// The description bubble is a separate prefab, reached only through the selector's
		// descriptionPrefab and not added to the pooled list.
		GameObject bubble = Engine.Prefab("ActionDescription", typeof(ActionDescriptionBubble), typeof(Animation));
		ActionDescriptionBubble b = bubble.GetComponent<ActionDescriptionBubble>();
		b.animator = bubble.GetComponent<Animation>();
		// The intro clip is a 0.5 s blank clip, added under its own name so it can be played by
		// that name.
		b.animator.AddClip(new AnimationClip { name = "DialogueTree_BubbleRight_Intro", length = 0.5f }, "DialogueTree_BubbleRight_Intro");
		b.background = Build.Component<tk2dSlicedSprite>("Background", bubble.transform);
		b.background.dimensions = new Vector2(160, 40);
		b.nameText = Build.Text("ActionName", bubble.transform);
		b.descriptionText = Build.Text("ActionDescription", bubble.transform);
		s.descriptionPrefab = bubble;
		return go;
	}

	static GameObject ActionButton()
	{
		GameObject go = Engine.Prefab("ActionButton", typeof(tk2dUIItem), typeof(BoxCollider2D), typeof(tk2dUITweenItem), typeof(RadialPosition), typeof(ActionButton));
		// The button's hit area is 30 by 30.
		go.GetComponent<BoxCollider2D>().size = new Vector2(30, 30);
		ActionButton b = go.GetComponent<ActionButton>();
		b.uiItem = go.GetComponent<tk2dUIItem>();
		b.tweenItem = go.GetComponent<tk2dUITweenItem>();
		b.radialPosition = go.GetComponent<RadialPosition>();
		b.background = Build.Sprite("Background", go.transform, "gui_action_bg");
		b.icon = Build.Sprite("Icon", go.transform);
		b.itemIcon = Build.Sprite("ItemIcon", go.transform);
		b.starCost = Build.Component<StarCost>("StarCost", go.transform);
		b.starCost.starBG = Build.Sprite("StarBG", b.starCost.transform, "gui_star");
		b.starCost.costText = Build.Text("Cost", b.starCost.transform);
		return go;
	}

	static GameObject TargetCursor()
	{
		GameObject go = Engine.Prefab("TargetCursor", typeof(TargetCursor));
		go.GetComponent<TargetCursor>().sprite = Build.Sprite("Arrow", go.transform, "gui_select_arrow");
		return go;
	}

	static GameObject TapStar()
	{
		GameObject go = Engine.Prefab("Gui_Star_Tap", typeof(TapStar), typeof(Animator), typeof(tk2dAnimationAdapter), typeof(tk2dSprite));
		TapStar star = go.GetComponent<TapStar>();
		star.animator = go.GetComponent<Animator>();
		star.sprite = go.GetComponent<tk2dSprite>();
		star.animAdapter = go.GetComponent<tk2dAnimationAdapter>();
		StarParticles = Engine.Prefab("Gui_Star_Tap_Particles", typeof(SelfDestruct));
		// The tap particles destroy themselves 0.5 s after they appear.
		StarParticles.GetComponent<SelfDestruct>().time = 0.5f;
		star.particlePrefab = StarParticles;
		return go;
	}

	static GameObject BattleMessage()
	{
		GameObject go = Engine.Prefab("BattleMessage", typeof(BattleMessage));
		go.GetComponent<BattleMessage>().textMesh = Build.Text("MessageText", go.transform);
		return go;
	}

	static GameObject ItemDrop()
	{
		GameObject go = Engine.Prefab("ItemDrop", typeof(tk2dUIItem), typeof(BoxCollider2D), typeof(tk2dSprite), typeof(Animator), typeof(Sortable), typeof(LootDrop));
		// A 20 by 20 hit area for picking up the drop.
		go.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
		LootDrop drop = go.GetComponent<LootDrop>();
		drop.animator = go.GetComponent<Animator>();
		drop.sortable = go.GetComponent<Sortable>();
		// The pick-up sound is an empty clip that carries only the name "sfx_pickup".
		drop.pickUpSound = new AudioClip { name = "sfx_pickup" };
		return go;
	}

	static GameObject ItemDropDescription()
	{
		GameObject go = Engine.Prefab("ItemDrop_Description", typeof(ItemDropDescription));
		go.GetComponent<ItemDropDescription>().nameText = Build.Text("ItemName", go.transform);
		return go;
	}

	static GameObject StatusIcon()
	{
		// The prefab takes its name from StatusEffect.ICON_TYPE, so code that asks for that name
		// gets this prefab.
		GameObject go = Engine.Prefab(StatusEffect.ICON_TYPE, typeof(StatusIconSprite), typeof(Animator));
		StatusIconSprite icon = go.GetComponent<StatusIconSprite>();
		icon.animator = go.GetComponent<Animator>();
		icon.sprite = Build.Sprite("Icon", go.transform);
		return go;
	}

	static GameObject Label()
	{
		// A label is just a text mesh, which the GUILabelManager made in Add places against its
		// three anchors.
		GameObject go = Engine.Prefab("GUILabel", typeof(tk2dTextMesh));
		return go;
	}

	#endregion
}
