// The battle's items and the pooled prefabs that items and level-ups take from the pool, built in code with blank
// art: a consumable for each item effect (cure, revive gem, star point, XP reward, attack up, bagel sandwich, star
// fruit, star point discount, together breakfast, and the cookie cat that heals as the heal potion does), the held item
// sprite (with its tint, which the Red boss's prism fades), the bagel sandwich fighter, the level-up popup with its
// reward buttons, the heroes' level-up figures and effect, and the hero panel shown outside battles.
using System.Collections.Generic;
using UnityEngine;

public static class BattleItems
{
	/// <summary>The items of the last All() by display name.</summary>
	public static readonly Dictionary<string, Consumable> items = new Dictionary<string, Consumable>();

	/// <summary>
	/// Adds the battle's items afresh to the game's data (GameData.AddItem). The Red boss drops items 5, 4, 7 and 19 by
	/// their sprites, and a badge's star point bonus drops item 5.
	/// </summary>
	public static void All()
	{
		items.Clear();
		Item("Cure", 20, 15, TargetType.Ally, Effect<CureItemEffect>("CureItemEffect"));
		ReviveGemItemEffect revive = Effect<ReviveGemItemEffect>("ReviveGemItemEffect");
		revive.healAmount = 50;
		revive.isPercent = true;
		Item("Revive Gem", 4, 30, TargetType.Ally, revive);
		Item("Star Point", 5, 0, TargetType.Self, Effect<StarPointItemEffect>("StarPointItemEffect")).useOnPickUp = true;
		Battle.Set(Item("XP Gem", 22, 40, TargetType.Ally, Effect<XPRewardItemEffect>("XPRewardItemEffect")), "_canUseInExplore", true);
		AddStatusEffectItemEffect attackUp = Effect<AddStatusEffectItemEffect>("AttackUpItemEffect");
		attackUp.statusEffectType = "AttackUp";
		attackUp.numTurns = 2;
		attackUp.iconSpriteName = "gui_status_attackup";
		Item("Attack Up", 19, 20, TargetType.Ally, attackUp);
		Item("Bagel Sandwich", 7, 20, TargetType.Self, Effect<BagelSandwichItemEffect>("BagelSandwichItemEffect"));
		Item("Star Fruit", 71, 25, TargetType.Self, Effect<StarFruitActionEffect>("StarFruitActionEffect"));
		StarPointDiscountEffect discount = Effect<StarPointDiscountEffect>("StarPointDiscountEffect");
		discount.discountAmount = -5;
		Item("Star Discount", 26, 20, TargetType.Self, discount);
		Consumable breakfast = Item("Together Breakfast", 27, 30, TargetType.Ally, Effect<TogetherBreakfast>("TogetherBreakfast"));
		Battle.Set(breakfast, "_targetCount", TargetCount.All);
		Battle.Set(breakfast, "_canUseInExplore", true);
		Battle.Set(Item("Cookie Cat", 72, 10, TargetType.Ally, GameData.healPotionEffect.GetComponent<ActionEffect>()), "_canUseInExplore", true);
	}

	static T Effect<T>(string name) where T : ActionEffect
	{
		return Engine.Prefab(name, typeof(T)).GetComponent<T>();
	}

	static Consumable Item(string name, int uid, int price, TargetType targetType, ActionEffect effect)
	{
		Consumable item = GameData.AddItem<Consumable>(uid, name, price);
		Battle.Set(item, "_effect", effect);
		Battle.Set(item, "_targetType", targetType);
		items[name] = item;
		return item;
	}

	/// <summary>
	/// The pooled prefabs of items and level-ups: the effects of the item database's items (any level may use any of
	/// them) and the popups, figures and sprites.
	/// </summary>
	public static List<GameObject> Prefabs()
	{
		var list = new List<GameObject>();
		foreach (Item item in ItemDatabase.instance.items)
			if (item.effect != null) list.Add(item.effect.gameObject);
		list.Add(Engine.Prefab("GameSpriteSprite", typeof(tk2dSprite), typeof(tk2dTintAdapter)));
		list.Add(BagelSandwich());
		list.Add(LevelUpPopup());
		list.Add(LevelUpFX());
		list.Add(GemGUI());
		foreach (Character c in new[] { Character.Steven, Character.Garnet, Character.Amethyst, Character.Pearl })
			list.Add(Party.Animator("LevelUp_Character_" + c, null, "idle", "healed").gameObject);
		return list;
	}

	static GameObject BagelSandwich()
	{
		GameObject go = Engine.Prefab("BagelSandwich", typeof(BagelSandwichBC), typeof(CharacterStats), typeof(CharacterDirection), typeof(Animator));
		BagelSandwichBC bc = go.GetComponent<BagelSandwichBC>();
		bc.characterName = "Bagel Sandwich";
		bc.direction = go.GetComponent<CharacterDirection>();
		bc.bagelAnimator = go.GetComponent<Animator>();
		bc.animationAdapter = Build.Sprite("Sprite", go.transform, "item_bagelsandwich").gameObject.AddComponent<tk2dAnimationAdapter>();
		bc.animationAdapter.gameObject.AddComponent<Sortable>();
		bc.frontPositionTransform = Build.Object("Front", go.transform, new Vector3(20, 0, 0)).transform;
		go.GetComponent<CharacterStats>().SetData(new CharacterStatsData { hitPoints = 5 });
		return go;
	}

	/// <summary>The level-up popup: its animations, the hero's name and level, and three reward buttons (Reward1..3).</summary>
	static GameObject LevelUpPopup()
	{
		GameObject go = Engine.Prefab("LevelUp_Menu", typeof(LevelUpPopup), typeof(Animation));
		LevelUpPopup popup = go.GetComponent<LevelUpPopup>();
		popup.animator = Animation(go, 0.5f, "LevelUpMenu_Intro", "LevelUpMenu_Loop", "LevelUpMenu_Outro1");
		popup.arrowsAnimator = Animation(Build.Object("Arrows", go.transform), 0.3f, "LevelUpMenu_Arrows_Intro", "LevelUpMenu_Arrows_Loop", "LevelUpMenu_Arrows_Outro");
		popup.nameSprite = Build.Sprite("Name", go.transform);
		popup.levelTextMesh = Build.Text("LevelLabel", go.transform, "LEVEL");
		popup.levelValueTextMesh = Build.Text("LevelValue", go.transform);
		popup.backingHeads = new List<tk2dSprite> { Build.Sprite("Head", go.transform) };
		popup.starPillar = Build.Object("StarPillar", go.transform).transform;
		popup.button1 = RewardButton(popup, 1);
		popup.button2 = RewardButton(popup, 2);
		popup.button3 = RewardButton(popup, 3);
		popup.arrow1 = Build.Object("Arrow1", go.transform).transform;
		popup.arrow2 = Build.Object("Arrow2", go.transform).transform;
		popup.arrow3 = Build.Object("Arrow3", go.transform).transform;
		popup.popupSound = new AudioClip { name = "sfx_levelup_select" };
		return go;
	}

	static LevelUpRewardButton RewardButton(LevelUpPopup popup, int index)
	{
		LevelUpRewardButton b = Build.Button("Reward" + index, popup.transform, new Vector3(-80 + index * 40, -40, -10), 36, 60).gameObject.AddComponent<LevelUpRewardButton>();
		b.popup = popup;
		b.uiItem = b.GetComponent<tk2dUIItem>();
		b.animName = "LevelUpMenu_Button" + index;
		b.animator = Animation(b.gameObject, 0.3f, b.animName, "LevelUpMenu_Loop");
		b.backingSprite = Build.Sprite("Backing", b.transform);
		b.iconSprite = Build.Sprite("Icon", b.transform);
		b.itemSprite = Build.Sprite("Item", b.transform);
		b.statNameTextMesh = Build.Text("StatName", b.transform);
		b.statValueTextMesh = Build.Text("StatValue", b.transform);
		b.unlockTextMesh = Build.Text("Unlock", b.transform);
		b.abilityNameTextMesh = Build.Text("AbilityName", b.transform);
		b.curStatNameTextMesh = Build.Text("CurStatName", b.transform);
		b.curStatValueTextMesh = Build.Text("CurStatValue", b.transform);
		return b;
	}

	/// <summary>An Animation on the object with clips of the given length.</summary>
	public static Animation Animation(GameObject go, float length, params string[] clips)
	{
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips) animation.AddClip(new AnimationClip { name = clip, length = length }, clip);
		return animation;
	}

	static GameObject LevelUpFX()
	{
		GameObject go = Engine.Prefab("Character_LevelUp", typeof(LevelUpFX));
		LevelUpFX fx = go.GetComponent<LevelUpFX>();
		fx.baseGlow = Build.Sprite("Glow", go.transform);
		fx.aeAnimation = Build.Component<AEAnimationTk2dNew>("LevelUp", go.transform);
		fx.aeAnimation.animationData.composition.totalFrames = 50;
		fx.animator = Animation(go, 1.5f, "CharacterLevelUp");
		fx.levelUpSound = new AudioClip { name = "sfx_levelup" };
		return go;
	}

	/// <summary>The hero panel shown outside battles (see Battle's panels on the battle GUI).</summary>
	static GameObject GemGUI()
	{
		GameObject go = Engine.Prefab("GemGUI", typeof(tk2dUIItem), typeof(GemGUI));
		GemGUI gem = go.GetComponent<GemGUI>();
		Battle.Panel(gem);
		return go;
	}
}
