// Stand-in for UnityEngine physics queries, colliders and trigger messages (no rigid bodies).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		[SerializeField] bool mEnabled = true;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public Vector3 center;
		internal bool Live { get { return mEnabled && !mDestroyed && gameObject.activeInHierarchy; } }
		internal abstract Shape GetShape();
		public Bounds bounds { get { return GetShape().Bounds(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			return new Shape { a = t.TransformPoint(center), q = t.rotation, h = Vector3.Scale(size * 0.5f, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))), box = true };
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale, c = t.TransformPoint(center);
			return new Shape { a = c, b = c, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale, c = t.TransformPoint(center), axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
			float r = radius * (direction == 0 ? Math.Max(sy, sz) : direction == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy));
			float half = Math.Max(height * 0.5f * (direction == 0 ? sx : direction == 1 ? sy : sz) - r, 0f);
			Vector3 d = t.rotation * axis * half;
			return new Shape { a = c - d, b = c + d, r = r };
		}
	}

	// A collider in world space: an oriented box (centre a, rotation q, half size h), or the points within r of the segment a-b.
	internal struct Shape
	{
		public Vector3 a, b, h;
		public Quaternion q;
		public float r;
		public bool box;

		public Vector3 Closest(Vector3 p)
		{
			if (box)
			{
				Vector3 l = Quaternion.Inverse(q) * (p - a);
				return a + q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			}
			Vector3 ab = b - a;
			float d = Vector3.Dot(ab, ab);
			return d > 0f ? a + ab * Mathf.Clamp(Vector3.Dot(p - a, ab) / d, 0f, 1f) : a;
		}

		public Bounds Bounds()
		{
			if (!box) { var bb = new Bounds(a, Vector3.zero); bb.Encapsulate(b); bb.Expand(2f * r); return bb; }
			return Physics.Box(a, q, h);
		}

		// Distance between the two shapes' surfaces (<= 0 when they touch), by alternating projections of their cores.
		public float Distance(Shape o)
		{
			Vector3 x = a, y = a;
			for (int i = 0; i < 16; i++) { y = o.Closest(x); x = Closest(y); }
			return (x - o.Closest(x)).magnitude - r - o.r;
		}

		public bool Ray(Ray ray, out float t)
		{
			Vector3 o = ray.origin, d = ray.direction;
			t = -1f;
			if (box)
			{
				Quaternion qi = Quaternion.Inverse(q);
				Vector3 lo = qi * (o - a), ld = qi * d;
				float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
					if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					if (Math.Min(t1, t2) > tn) { tn = Math.Min(t1, t2); axis = i; }
					tf = Math.Min(tf, Math.Max(t1, t2));
				}
				if (tn > tf || tn < 0f || axis < 0) return false;
				t = tn;
				return true;
			}
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			if (baba > 1e-12f)
			{
				float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba, hh = qb * qb - qa * qc;
				if (hh < 0f) return false;
				if (qa > 1e-12f)
				{
					float tc = (-qb - (float)Math.Sqrt(hh)) / qa, y = baoa + tc * bard;
					if (y > 0f && y < baba) { t = tc; goto done; }
					oa = y <= 0f ? oa : o - b;
				}
				else oa = baoa <= 0f ? oa : o - b;
			}
			float sb = Vector3.Dot(d, oa), sh = sb * sb - (Vector3.Dot(oa, oa) - r * r);
			if (sh < 0f) return false;
			t = -sb - (float)Math.Sqrt(sh);
		done:
			if (t < 0f) return false;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static readonly Dictionary<(int, int), (Collider, Collider)> sPairs = new Dictionary<(int, int), (Collider, Collider)>();

		internal static Bounds Box(Vector3 c, Quaternion q, Vector3 h)
		{
			Vector3 x = q * new Vector3(h.x, 0f, 0f), y = q * new Vector3(0f, h.y, 0f), z = q * new Vector3(0f, 0f, h.z);
			return new Bounds(c, 2f * new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z)));
		}

		static List<Collider> Live(int mask)
		{
			var l = new List<Collider>();
			foreach (GameObject g in PlayerLoop.sObjects)
				if ((mask & (1 << g.layer)) != 0 && g.activeInHierarchy)
					foreach (Component c in g.mComponents) if (c is Collider col && col.Live) l.Add(col);
			return l;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live(layerMask))
				if (c.GetShape().Ray(ray, out float t) && t <= maxDistance)
					hits.Add(new RaycastHit { distance = t, collider = c });
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray, maxDistance, layerMask).Length > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			var s = new Shape { a = position, b = position, r = radius };
			return Live(layerMask).FindAll(c => c.GetShape().Distance(s) <= 0f).ToArray();
		}

		// Once a frame, before Update: OnTriggerEnter/OnTriggerExit for each pair that starts or stops overlapping, where one of the two is a trigger.
		internal static void UpdateTriggers()
		{
			List<Collider> all = Live(-1);
			int n = all.Count;
			var shapes = new Shape[n];
			var boxes = new Bounds[n];
			var order = new int[n];
			var minX = new float[n];
			for (int i = 0; i < n; i++) { shapes[i] = all[i].GetShape(); boxes[i] = shapes[i].Bounds(); order[i] = i; minX[i] = boxes[i].min.x; }
			Array.Sort(minX, order);
			var now = new HashSet<(int, int)>();
			for (int p = 0; p < n; p++)
				for (int q = p + 1, i = order[p]; q < n && minX[q] <= boxes[i].max.x; q++)
				{
					int j = order[q];
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j]) || shapes[i].Distance(shapes[j]) > 0f) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
					now.Add(key);
					if (!sPairs.ContainsKey(key)) { sPairs[key] = (a, b); Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
				}
			foreach (var p in new List<KeyValuePair<(int, int), (Collider, Collider)>>(sPairs))
				if (!now.Contains(p.Key))
				{
					sPairs.Remove(p.Key);
					Send(p.Value.Item1, "OnTriggerExit", p.Value.Item2);
					Send(p.Value.Item2, "OnTriggerExit", p.Value.Item1);
				}
		}

		static void Send(Collider self, string message, Collider other)
		{
			MonoBehaviour.InvokeMessage(self.gameObject, message, other);
		}

		internal static void Reset() { sPairs.Clear(); }
	}
}
