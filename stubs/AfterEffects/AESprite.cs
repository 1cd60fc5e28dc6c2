// Stand-in for the After Effects importer's layer sprite: the base of footage and nested compositions, posed from
// its layer's frames.
using UnityEngine;

/// <summary>
/// One layer of an animation: its transform takes the frame's position and rotation, its plane (the child that
/// shows the art) is offset by the pivot, and parented layers hang under its child anchor.
/// </summary>
public class AESprite : MonoBehaviour
{
	#region Fields

	/// <summary>The child that shows the art.</summary>
	public Transform plane;
	public int layerId;
	public float opacity = 1f;
	/// <summary>Opacity passed down from a parent composition.</summary>
	public float parentOpacity = 1f;
	/// <summary>Added to the layer index for depth.</summary>
	public int indexModifier;
	[SerializeField] protected GameObject _childAnchor;
	[SerializeField] protected AELayerTemplate _layer;
	[SerializeField] protected AfterEffectAnimation _anim;
	[SerializeField] Color _color = Color.white;

	#endregion

	#region Properties

	public GameObject childAnchor { get { return _childAnchor; } }
	public AELayerTemplate layer { get { return _layer; } }
	protected Transform cachedTransform { get { return transform; } }
	public virtual Color color { get { return _color; } set { _color = value; } }

	#endregion

	#region Custom Methods

	protected virtual void Awake() { }

	/// <summary>Makes the child under which parented layers are placed.</summary>
	public void CreateChildAnchor()
	{
		_childAnchor = new GameObject("ChildAnchor");
		_childAnchor.transform.parent = transform;
		_childAnchor.transform.localPosition = Vector3.zero;
		_childAnchor.transform.localScale = Vector3.one;
	}

	/// <summary>Puts a layer under this one.</summary>
	public void AddChild(AESprite child) { child.transform.parent = _childAnchor.transform; }

	/// <summary>Takes the layer's data and names the object after it.</summary>
	public virtual void init(AELayerTemplate layer, AfterEffectAnimation animation)
	{
		_layer = layer;
		_anim = animation;
		layerId = layer.index;
		if (!string.IsNullOrEmpty(layer.name)) name = layer.name;
		SetMaterial();
	}

	/// <summary>Applies what the frame changed since the frame before.</summary>
	public virtual void GoToFrame(int index) { GoToFrameForced(index); }

	/// <summary>Applies the whole pose of the frame.</summary>
	public virtual void GoToFrameForced(int index)
	{
		if (index < _layer.inFrame || index >= _layer.outFrame) disableRenderer();
		else enableRenderer();
		AEFrameTemplate ft = _layer.GetFrame(index);
		if (ft == null) return;
		cachedTransform.localPosition = ft.positionUnity;
		cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -ft.rotation));
		plane.localPosition = new Vector3(-ft.pivot.x, ft.pivot.y, plane.localPosition.z);
		if (_childAnchor != null) _childAnchor.transform.localPosition = new Vector3(plane.localPosition.x, plane.localPosition.y, 0);
		plane.gameObject.SetActive(ft.visible);
		SetOpacity(parentOpacity * ft.opacity * 0.01f * _anim.opacity);
	}

	public virtual void SetMaterial() { }
	public virtual void SetColor(Color c) { color = c; }
	public virtual void SetOpacity(float op) { opacity = op; }

	protected void disableRenderer() { SetRenderer(false); }
	protected void enableRenderer() { SetRenderer(true); }

	void SetRenderer(bool on)
	{
		Renderer r = plane != null ? plane.renderer : null;
		if (r != null) r.enabled = on;
	}

	/// <summary>Makes an object with the sprite, its plane and its child anchor.</summary>
	internal static T Create<T>(string name) where T : AESprite
	{
		T sprite = new GameObject(name).AddComponent<T>();
		sprite.plane = new GameObject("Plane").transform;
		sprite.plane.parent = sprite.transform;
		if (sprite._childAnchor == null) sprite.CreateChildAnchor();
		return sprite;
	}

	#endregion
}
