// Stand-in for the engine's (UnityEngine's) renderers, materials, shaders and textures: nothing is drawn, but the state
// that the code sets and reads back (enabled, materials, colours, textures, sorting) is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		/// <summary>The copy this renderer made; not serialized, so a clone makes its own copy, as in the engine.</summary>
		Material _material;

		public bool enabled { get; set; } = true;
		/// <summary>The material shared with other renderers.</summary>
		public Material sharedMaterial { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		/// <summary>This renderer's own material: a copy of the shared one, made on first use (and after the shared one changes).</summary>
		public Material material
		{
			get
			{
				if (_material == null || !ReferenceEquals(_material, sharedMaterial))
				{
					_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					_material.name += " (Instance)";
					sharedMaterial = _material;
				}
				return _material;
			}
			set { _material = value; sharedMaterial = value; }
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class TrailRenderer : Renderer { }

	public partial class Material : Object
	{
		List<string> _colorNames = new List<string>();
		List<Color> _colors = new List<Color>();

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			_colorNames.AddRange(source._colorNames);
			_colors.AddRange(source._colors);
		}
		/// <summary>A blank material (for Instantiate and Resources).</summary>
		public Material() { name = "Material"; }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		/// <summary>A colour property of the shader; white until set.</summary>
		public Color GetColor(string propertyName)
		{
			int i = _colorNames.IndexOf(propertyName);
			return i < 0 ? Color.white : _colors[i];
		}
		public void SetColor(string propertyName, Color value)
		{
			int i = _colorNames.IndexOf(propertyName);
			if (i < 0) { _colorNames.Add(propertyName); _colors.Add(value); }
			else _colors[i] = value;
		}
	}

	public partial class Shader : Object { }

	public partial class Texture : Object { }
}
