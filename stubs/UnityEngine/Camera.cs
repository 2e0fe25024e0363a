// Stand-in for the Unity engine's Camera (orthographic and perspective projection between screen,
// viewport and world), Physics raycasts against box colliders, and Collider/BoxCollider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// A 2D game: its scene cameras are orthographic.
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		float m_aspect = -1f;
		public float aspect { get => m_aspect > 0 ? m_aspect : pixelWidth / (float)pixelHeight; set => m_aspect = value; }
		public Rect pixelRect
		{
			get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;

		static IEnumerable<Camera> Live => World.objects.ToArray().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.m_comps.OfType<Camera>()).Where(c => !c.m_destroyed && c.enabled);
		public static Camera main => Live.FirstOrDefault(c => c.m_go.m_tag == "MainCamera");
		public static Camera[] allCameras => Live.ToArray();

		Vector2 HalfSize(float dist)
		{
			float h = orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var t = transform; var hs = HalfSize(v.z);
			return t.position + t.forward * v.z + t.right * ((v.x - 0.5f) * 2f * hs.x) + t.up * ((v.y - 0.5f) * 2f * hs.y);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var t = transform; var d = w - t.position; float z = Vector3.Dot(d, t.forward); var hs = HalfSize(z);
			return new Vector3(Vector3.Dot(d, t.right) / (2f * hs.x) + 0.5f, Vector3.Dot(d, t.up) / (2f * hs.y) + 0.5f, z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			var t = transform; return new Ray(t.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - t.position);
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool queriesHitTriggers { get; set; } = true;

		static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
		{
			foreach (var go in World.objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.m_layer)) == 0) continue;
				foreach (var c in go.m_comps.OfType<Collider>().ToArray())
					if (!c.m_destroyed && c.enabled && (queriesHitTriggers || !c.isTrigger) && c.Raycast(ray, out var hit, maxDistance))
						yield return hit;
			}
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Hits(ray, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			var all = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = all.FirstOrDefault();
			return all.Length > 0;
		}
	}

	public class Collider : Component
	{
		internal bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		Vector3[] Corners()
		{
			var h = size * 0.5f; var r = new Vector3[8]; var t = transform;
			for (int i = 0; i < 8; i++)
				r[i] = t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
			return r;
		}
		public override Bounds bounds
		{
			get { var c = Corners(); var b = new Bounds(c[0], Vector3.zero); foreach (var p in c) b.Encapsulate(p); return b; }
		}
		// The ray in the box's local space (an affine map keeps the ray parameter), then a slab test.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var t = transform;
			var o = t.InverseTransformPoint(ray.origin) - center;
			var d = t.InverseTransformVector(ray.direction);
			var h = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = -1f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-9f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { var x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			float dist = Mathf.Max(tmin, 0f);
			if (dist > maxDistance) return false;
			var n = Vector3.zero; n[axis] = sign;
			hitInfo = new RaycastHit { collider = this, distance = dist, point = ray.GetPoint(dist), normal = t.TransformDirection(n).normalized };
			return true;
		}
	}
}
