// The prefabs that a level's code takes from the ObjectPool by name, built in code with blank art.
using System.Collections.Generic;
using UnityEngine;

public static class Pooled
{
	/// <summary>The level's pooled prefabs, each named as the code asks for it.</summary>
	public static List<GameObject> Prefabs()
	{
		return new List<GameObject>
		{
			ChestItem(),
			Engine.Prefab("KeyParticle_Light", typeof(ParticleSystem)),
			Engine.Prefab("Steven_QuestionMark", typeof(tk2dSprite)),
			Engine.Prefab("GUILabel", typeof(tk2dTextMesh)),
			GemGUI(Engine.Prefab("GemGUI", typeof(GemGUI)).GetComponent<GemGUI>()).gameObject
		};
	}

	/// <summary>The item shown over Steven as he takes it: its sprite (animated), name and count.</summary>
	static GameObject ChestItem()
	{
		GameObject go = Engine.Prefab("TreasureChest_Item", typeof(TreasureChestItem));
		TreasureChestItem item = go.GetComponent<TreasureChestItem>();
		item.itemSprite = Build.Sprite("ItemSprite", go.transform);
		item.itemSprite.gameObject.AddComponent<Animator>();
		item.itemSprite.gameObject.AddComponent<tk2dAnimationAdapter>();
		item.itemNameText = Build.Text("ItemName", go.transform, "", new Vector3(0, 20, 0));
		item.itemCountText = Build.Text("ItemCount", go.transform, "", new Vector3(0, 10, 0));
		return go;
	}

	/// <summary>Fills a hero's panel (the pooled GemGUI, or one of the battle GUI's): its tap area, face, level, harmony and XP bars.</summary>
	public static GemGUI GemGUI(GemGUI gui)
	{
		gui.uiItem = gui.gameObject.AddComponent<tk2dUIItem>();
		gui.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80, 40);
		gui.faceSprite = Build.Sprite("Face", gui.transform);
		gui.levelText = Build.Text("Level", gui.transform);
		gui.harmonyBar = Bar("HarmonyBar", gui.transform, new Vector3(20, 5, 0));
		gui.xpBar = Bar("XPBar", gui.transform, new Vector3(20, -5, 0));
		return gui;
	}

	static XPBar Bar(string name, Transform parent, Vector3 position)
	{
		XPBar bar = Build.Component<XPBar>(name, parent, position);
		bar.backing = Build.Component<tk2dSlicedSpriteHelper>("Backing", bar.transform);
		bar.backing.slicedSprite = bar.backing.gameObject.AddComponent<tk2dSlicedSprite>();
		bar.backing.slicedSprite.dimensions = new Vector2(50, 6);
		bar.fill = Build.Component<tk2dSlicedSpriteHelper>("Fill", bar.transform);
		bar.fill.slicedSprite = bar.fill.gameObject.AddComponent<tk2dSlicedSprite>();
		bar.fill.slicedSprite.dimensions = new Vector2(50, 6);
		return bar;
	}
}
