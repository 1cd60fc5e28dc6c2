// Small helpers for the scene builders: objects, components, buttons, texts, sprites and assets made in code.
using UnityEngine;

public static class Build
{
	/// <summary>A new object under the parent (or at the root), at a local position.</summary>
	public static GameObject Object(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>A new object holding one component, which it returns.</summary>
	public static T Component<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
	{
		return Object(name, parent, position).AddComponent<T>();
	}

	/// <summary>A tappable UI item of the given size, with its collider.</summary>
	public static tk2dUIItem Button(string name, Transform parent = null, Vector3 position = default(Vector3), float width = 64, float height = 64)
	{
		tk2dUIItem item = Component<tk2dUIItem>(name, parent, position);
		item.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return item;
	}

	/// <summary>A text mesh showing the text.</summary>
	public static tk2dTextMesh Text(string name, Transform parent = null, string text = "", Vector3 position = default(Vector3))
	{
		tk2dTextMesh mesh = Component<tk2dTextMesh>(name, parent, position);
		mesh.text = text;
		return mesh;
	}

	/// <summary>A sprite showing the named sprite (blank art).</summary>
	public static tk2dSprite Sprite(string name, Transform parent = null, string spriteName = "", Vector3 position = default(Vector3))
	{
		tk2dSprite sprite = Component<tk2dSprite>(name, parent, position);
		if (spriteName != "") sprite.SetSprite(spriteName);
		return sprite;
	}

	/// <summary>A data asset (ScriptableObject) with that name.</summary>
	public static T Asset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}
}
