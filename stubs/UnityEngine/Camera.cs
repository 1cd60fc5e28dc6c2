// Stand-in for the engine's (UnityEngine's) Camera: an orthographic camera over the whole screen that maps screen pixels
// to world points and back, and the look-ups of the main camera and of all cameras.
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		/// <summary>Half the height of the view, in world units.</summary>
		public float orthographicSize { get; set; } = 5;
		/// <summary>The layers drawn, one bit a layer.</summary>
		public int cullingMask { get; set; } = -1;

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled, active camera tagged "MainCamera".</summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		/// <summary>Every enabled camera active in the scene.</summary>
		public static Camera[] allCameras
		{
			get { return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
		}

		float UnitsPerPixel { get { return pixelHeight == 0 ? 0 : orthographicSize * 2 / pixelHeight; } }

		/// <summary>Screen pixels (origin at the lower left; z: distance in front of the camera) to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = UnitsPerPixel;
			Vector3 local = new Vector3((p.x - pixelWidth * 0.5f) * u, (p.y - pixelHeight * 0.5f) * u, p.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>A world point to screen pixels (z: distance in front of the camera).</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float u = UnitsPerPixel;
			if (u == 0) return Vector3.zero;
			return new Vector3(local.x / u + pixelWidth * 0.5f, local.y / u + pixelHeight * 0.5f, local.z);
		}
	}
}
