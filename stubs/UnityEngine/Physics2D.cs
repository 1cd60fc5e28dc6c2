// Stand-in for the engine's (UnityEngine's) colliders and 2D physics queries: box and circle colliders with world
// bounds from their transforms, ray and overlap tests over the scene's active, enabled 2D colliders, and layer names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Collider : Component { }

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
	}

	public partial class Collider2D : Behaviour
	{
		/// <summary>World-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Distance from a world point to the collider's shape, 0 inside it; +infinity for a collider without a shape.</summary>
		internal virtual float Distance(Vector2 p) { return float.PositiveInfinity; }

		/// <summary>Distance along a ray (direction of length 1) to where it enters the shape, 0 when it starts inside.</summary>
		internal virtual bool Raycast(Vector2 origin, Vector2 dir, out float distance) { distance = 0; return false; }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds { get { return Physics2D.BoundsOf(transform, center, size); } }

		Vector2[] Corners()
		{
			Vector2 h = size * 0.5f;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
				.Select(c => (Vector2)transform.TransformPoint(center + c)).ToArray();
		}

		internal override float Distance(Vector2 p)
		{
			Vector2[] c = Corners();
			bool inside = false;
			float best = float.PositiveInfinity;
			for (int i = 0, j = 3; i < 4; j = i++)
			{
				if ((c[i].y > p.y) != (c[j].y > p.y) && p.x < (c[j].x - c[i].x) * (p.y - c[i].y) / (c[j].y - c[i].y) + c[i].x) inside = !inside;
				best = Math.Min(best, SegmentDistance(p, c[j], c[i]));
			}
			return inside ? 0 : best;
		}

		static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / ab.sqrMagnitude);
			return Vector2.Distance(p, a + ab * t);
		}

		internal override bool Raycast(Vector2 o, Vector2 d, out float distance)
		{
			distance = float.PositiveInfinity;
			if (Distance(o) <= 0) { distance = 0; return true; }
			Vector2[] c = Corners();
			for (int i = 0, j = 3; i < 4; j = i++)
			{
				Vector2 e = c[i] - c[j], w = c[j] - o;
				float den = d.x * e.y - d.y * e.x;
				if (Math.Abs(den) < 1e-9f) continue;
				float t = (w.x * e.y - w.y * e.x) / den, s = (w.x * d.y - w.y * d.x) / den;
				if (t >= 0 && s >= 0 && s <= 1) distance = Math.Min(distance, t);
			}
			return !float.IsPositiveInfinity(distance);
		}
	}

	public partial class CircleCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public float radius { get; set; } = 0.5f;

		Vector2 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		public override Bounds bounds { get { Vector3 c = WorldCenter; c.z = transform.position.z; return new Bounds(c, new Vector3(2, 2, 0) * WorldRadius); } }

		internal override float Distance(Vector2 p) { return Math.Max(0, Vector2.Distance(p, WorldCenter) - WorldRadius); }

		internal override bool Raycast(Vector2 o, Vector2 d, out float distance)
		{
			Vector2 m = o - WorldCenter;
			float r = WorldRadius, b = m.x * d.x + m.y * d.y, c = m.sqrMagnitude - r * r;
			distance = 0;
			if (c <= 0) return true;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	/// <summary>A polygon collider; it has no shape here, so hit tests pass through it.</summary>
	public partial class PolygonCollider2D : Collider2D { }

	/// <summary>One collider that a ray went into.</summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Every active, enabled 2D collider of the scene on a layer of the mask.</summary>
		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);
		}

		/// <summary>The colliders that a ray from origin along direction crosses within distance, nearest first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				float t;
				if (c.Raycast(origin, d, out t) && t <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>The colliders that touch a circle.</summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c => c.Distance(point) <= radius).ToArray();
		}

		/// <summary>World box around a local box (center, size) under a transform.</summary>
		internal static Bounds BoundsOf(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
			return b;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The layer of a name; a name not met before is given the next free user layer (8 and up).</summary>
		public static int NameToLayer(string layerName)
		{
			int i = _names.IndexOf(layerName);
			if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
			if (_names.Count >= 32) return -1;
			_names.Add(layerName);
			return _names.Count - 1;
		}
	}
}
