// Stand-in for 2D Toolkit's camera: tk2dCamera (the screen's extents in world units) and tk2dCameraAnchor (keeps its
// object, and so its children, at an anchor point of a camera's view).
using UnityEngine;

/// <summary>The 2D camera: its view in world units, about the camera's position.</summary>
public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera _instance;

	/// <summary>The first live tk2dCamera.</summary>
	public static tk2dCamera Instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<tk2dCamera>();
			return _instance;
		}
	}

	/// <summary>The visible rectangle in world units, relative to the camera's position (the host may set it).</summary>
	public Rect ScreenExtents { get; set; } = new Rect(-284, -160, 568, 320);

	void Awake()
	{
		if (_instance == null) _instance = this;
	}
}

/// <summary>Places its object at an anchor point of a camera's view, again whenever that point moves.</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
	public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
	Vector3? _placed;

	/// <summary>The camera anchored to (the tk2dCamera's when unset).</summary>
	public Camera AnchorCamera { get; set; }

	void Start() { Place(); }
	void LateUpdate() { Place(); }

	void Place()
	{
		tk2dCamera view = AnchorCamera != null ? AnchorCamera.GetComponent<tk2dCamera>() : null;
		if (view == null) view = tk2dCamera.Instance;
		if (view == null) return;
		Vector3 origin = AnchorCamera != null ? AnchorCamera.transform.position : view.transform.position;
		Rect r = view.ScreenExtents;
		int a = (int)AnchorPoint;
		var point = new Vector3(origin.x + r.x + r.width * (a % 3) / 2f, origin.y + r.y + r.height * (a / 3) / 2f, 0);
		if (_placed == point) return;
		_placed = point;
		transform.position = new Vector3(point.x, point.y, transform.position.z);
	}
}
