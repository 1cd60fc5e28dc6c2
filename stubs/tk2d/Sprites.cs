// Stand-in for 2D Toolkit's sprites and text: tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, the sprite collection
// (tk2dSpriteCollectionData, tk2dSpriteDefinition), tk2dTextMesh, tk2dSystem, and the helpers the game drives sprites
// through (tk2dAnimationAdapter, tk2dTintAdapter, tk2dSlicedSpriteHelper). Nothing is drawn; the state is kept.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Global 2D Toolkit settings.</summary>
public static class tk2dSystem
{
	/// <summary>The asset platform ("1x", "2x", "4x").</summary>
	public static string CurrentPlatform { get; set; } = "1x";
}

/// <summary>One sprite of a collection.</summary>
[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	/// <summary>Size of the sprite in world units (zero for blank art).</summary>
	public Vector2 size;
}

/// <summary>A sprite collection: sprite definitions looked up by name or id.</summary>
public class tk2dSpriteCollectionData : Object
{
	public tk2dSpriteDefinition[] spriteDefinitions;

	/// <summary>The id of the named sprite, or -1 when the collection has none of that name.</summary>
	public int GetSpriteIdByName(string name) { return Array.FindIndex(spriteDefinitions, d => d.name == name); }
}

/// <summary>Base of the sprites: collection, sprite id and name, color, scale, flips and sorting order.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] tk2dSpriteCollectionData _collection;
	[SerializeField] int _spriteId = -1;
	[SerializeField] string _spriteName;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get; set; } = Color.white;
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public int SortingOrder { get; set; }
	/// <summary>Mirrors the sprite horizontally (the sign of scale.x).</summary>
	public bool FlipX { get { return _scale.x < 0; } set { _scale.x = Mathf.Abs(_scale.x) * (value ? -1 : 1); } }
	public bool FlipY { get { return _scale.y < 0; } set { _scale.y = Mathf.Abs(_scale.y) * (value ? -1 : 1); } }

	/// <summary>The shown sprite's definition; null before any sprite is set.</summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (_collection != null && _spriteId >= 0 && _spriteId < _collection.spriteDefinitions.Length) return _collection.spriteDefinitions[_spriteId];
			return string.IsNullOrEmpty(_spriteName) ? null : new tk2dSpriteDefinition { name = _spriteName };
		}
	}
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	/// <summary>Shows the named sprite of the current collection; false (sprite unchanged) when the collection lacks it.
	/// A sprite with no collection takes any name (blank art).</summary>
	public bool SetSprite(string name) { return SetSprite(_collection, name); }

	/// <summary>Switches to the collection and shows the named sprite; false when the collection lacks it.</summary>
	public bool SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		int id = collection != null ? collection.GetSpriteIdByName(name) : -1;
		if (collection != null && id < 0) return false;
		_collection = collection;
		_spriteId = id;
		_spriteName = name;
		return true;
	}

	/// <summary>Switches to the collection and shows the sprite of that id; false when out of range.</summary>
	public bool SetSprite(tk2dSpriteCollectionData collection, int id)
	{
		if (collection == null || id < 0 || id >= collection.spriteDefinitions.Length) return false;
		return SetSprite(collection, collection.spriteDefinitions[id].name);
	}

	/// <summary>Rebuilds the mesh (nothing to do here).</summary>
	public void ForceBuild() { }

	/// <summary>Local bounds of the sprite, centred on its origin.</summary>
	public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(Size.x * Mathf.Abs(_scale.x), Size.y * Mathf.Abs(_scale.y), 0)); }

	protected virtual Vector2 Size { get { return CurrentSprite != null ? CurrentSprite.size : Vector2.zero; } }

	void Awake()
	{
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}
}

/// <summary>A plain sprite.</summary>
public class tk2dSprite : tk2dBaseSprite { }

/// <summary>A nine-sliced sprite with free dimensions.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	/// <summary>Width and height in world units.</summary>
	public Vector2 dimensions { get; set; }

	protected override Vector2 Size { get { return dimensions; } }
}

/// <summary>Sets a sliced sprite's width.</summary>
public class tk2dSlicedSpriteHelper : MonoBehaviour
{
	public tk2dSlicedSprite slicedSprite;

	public float Width
	{
		get { return Sliced.dimensions.x; }
		set { Sliced.dimensions = new Vector2(value, Sliced.dimensions.y); }
	}

	tk2dSlicedSprite Sliced { get { if (slicedSprite == null) slicedSprite = GetComponent<tk2dSlicedSprite>(); return slicedSprite; } }
}

/// <summary>Exposes the sprite on its object (color, scale, dimensions, tint) as properties to animate.</summary>
public class tk2dAnimationAdapter : MonoBehaviour
{
	tk2dBaseSprite _sprite;

	public tk2dBaseSprite sprite { get { if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>(); return _sprite; } }
	public Color color { get { return sprite != null ? sprite.color : Color.white; } set { if (sprite != null) sprite.color = value; } }
	public Vector3 scale { get { return sprite != null ? sprite.scale : Vector3.one; } set { if (sprite != null) sprite.scale = value; } }
	public Vector2 dimensions
	{
		get { return sprite is tk2dSlicedSprite ? ((tk2dSlicedSprite)sprite).dimensions : Vector2.zero; }
		set { if (sprite is tk2dSlicedSprite) ((tk2dSlicedSprite)sprite).dimensions = value; }
	}
	/// <summary>The tint of the sprite's material, kept here.</summary>
	public Color tintColor { get; set; } = Color.white;
}

/// <summary>Exposes the tint of the sprite on its object as a property to animate.</summary>
public class tk2dTintAdapter : MonoBehaviour
{
	tk2dBaseSprite _sprite;

	public tk2dBaseSprite sprite { get { if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>(); return _sprite; } }
	public Color tintColor { get; set; } = Color.white;
}

/// <summary>A text mesh: text, color, scale, sorting order and wrap width.</summary>
public class tk2dTextMesh : MonoBehaviour
{
	const float GlyphWidth = 10, LineHeight = 20;

	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public int SortingOrder { get; set; }
	public int wordWrapWidth { get; set; }

	/// <summary>Rough local bounds of a string in this mesh: a fixed glyph width and line height, times the scale.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		float w = lines.Max(l => l.Length) * GlyphWidth * Mathf.Abs(scale.x), h = lines.Length * LineHeight * Mathf.Abs(scale.y);
		return new Bounds(Vector3.zero, new Vector3(w, h, 0));
	}
}
