// Stand-in for Unity's 2D physics queries, trigger messages and mouse messages through colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Carries no body state: nothing moves it and it has no velocity or gravity, unlike Unity's
	/// Rigidbody2D, which the physics simulation drives.
	/// </summary>
	public class Rigidbody2D : Component { }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		internal Vector3 Center { get { return transform.TransformPoint(offset); } }
		public abstract bool OverlapPoint(Vector2 point);
		internal abstract Bounds WorldBounds { get; }
		internal Rigidbody2D attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody2D r = t.GetComponent<Rigidbody2D>(); if (r) return r; } return null; }
		}
		// Entry distance of a ray into this shape; 0 when the origin is inside.
		internal float? Ray(Vector2 o, Vector2 d)
		{
			if (OverlapPoint(o)) return 0;
			if (this is CircleCollider2D)
			{
				Vector2 c = Center, oc = o - c;
				float r = ((CircleCollider2D)this).WorldRadius, b = oc.x * d.x + oc.y * d.y, q = oc.x * oc.x + oc.y * oc.y - r * r, disc = b * b - q;
				if (disc < 0) return null;
				float t = -b - (float)Math.Sqrt(disc);
				return t >= 0 ? t : (float?)null;
			}
			Bounds bb = WorldBounds;
			float tmin = 0, tmax = float.MaxValue;
			float[] od = { o.x, o.y }, dd = { d.x, d.y }, mn = { bb.min.x, bb.min.y }, mx = { bb.max.x, bb.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9) { if (od[i] < mn[i] || od[i] > mx[i]) return null; continue; }
				float t1 = (mn[i] - od[i]) / dd[i], t2 = (mx[i] - od[i]) / dd[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax ? tmin : (float?)null;
		}
		internal bool Overlaps(Collider2D o)
		{
			if (this is CircleCollider2D && o is CircleCollider2D)
				return Vector2.Distance(Center, o.Center) < ((CircleCollider2D)this).WorldRadius + ((CircleCollider2D)o).WorldRadius;
			Bounds a = WorldBounds, b = o.WorldBounds;
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Math.Abs(local.x - offset.x) <= size.x / 2 + 1e-5f && Math.Abs(local.y - offset.y) <= size.y / 2 + 1e-5f;
		}
		internal override Bounds WorldBounds
		{
			get
			{
				Vector3[] c = { transform.TransformPoint(offset + new Vector2(-size.x / 2, -size.y / 2)), transform.TransformPoint(offset + new Vector2(size.x / 2, size.y / 2)),
					transform.TransformPoint(offset + new Vector2(-size.x / 2, size.y / 2)), transform.TransformPoint(offset + new Vector2(size.x / 2, -size.y / 2)) };
				Vector3 min = new Vector3(c.Min(v => v.x), c.Min(v => v.y), 0), max = new Vector3(c.Max(v => v.x), c.Max(v => v.y), 0);
				return new Bounds((min + max) / 2, max - min);
			}
		}
	}

	// Unity's 3D box collider, as far as the scenes use it: the mouse picks it, the 2D queries do not see it.
	public class BoxCollider : Behaviour
	{
		public Vector3 size = Vector3.one;
		internal bool Picked(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return enabled && !destroyed && Math.Abs(local.x) <= size.x / 2 && Math.Abs(local.y) <= size.y / 2;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		public override bool OverlapPoint(Vector2 point) { return Vector2.Distance(point, Center) <= WorldRadius; }
		internal override Bounds WorldBounds { get { return new Bounds(Center, Vector3.one * 2 * WorldRadius); } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float distance;
		public Collider2D collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Block" };
		public static int NameToLayer(string name) { return names.IndexOf(name); }
	}

	public static class Physics2D
	{
		static IEnumerable<Component> Components(int mask = -1)
		{
			return Engine.objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0).SelectMany(g => g.components);
		}
		static IEnumerable<Collider2D> All(int mask = -1) { return Components(mask).OfType<Collider2D>().Where(c => c.Live); }
		// Front first: lowest z, then the newest object.
		static T Front<T>(IEnumerable<T> hits) where T : Component
		{
			return hits.Select((c, i) => new { c, i }).OrderBy(x => x.c.transform.position.z).ThenByDescending(x => x.i).Select(x => x.c).FirstOrDefault();
		}
		public static Collider2D OverlapPoint(Vector2 point) { return Front(All().Where(c => c.OverlapPoint(point))); }
		// What the mouse presses at a point: the front 2D collider or 3D box there.
		internal static Component MousePick(Vector2 point)
		{
			return Front(Components().Where(k => k is Collider2D ? ((Collider2D)k).Live && ((Collider2D)k).OverlapPoint(point) : k is BoxCollider && ((BoxCollider)k).Picked(point)));
		}
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return All().Where(c => c is CircleCollider2D ? Vector2.Distance(point, c.Center) < radius + ((CircleCollider2D)c).WorldRadius
				: c.OverlapPoint(point) || c.Ray(point, ((Vector2)c.Center - point) * (1 / Math.Max(1e-6f, Vector2.Distance(c.Center, point)))) < radius).ToArray();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction * (1 / direction.magnitude);
			return All(layerMask).Select(c => new { c, t = c.Ray(origin, d) }).Where(x => x.t.HasValue && x.t <= distance).OrderBy(x => x.t)
				.Select(x => new RaycastHit2D { collider = x.c, distance = x.t.Value, point = origin + d * x.t.Value }).ToArray();
		}

		static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
		/// <summary>
		/// Sends only trigger enter and exit messages, while Unity also sends OnTriggerStay2D each
		/// step while a pair overlaps, and collision messages for non-trigger pairs, which never
		/// occur here.
		/// </summary>
		internal static void Step()
		{
			List<Collider2D> all = All().ToList();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			foreach (Collider2D body in all.Where(c => !c.isTrigger && c.attachedRigidbody))
				foreach (Collider2D trigger in all.Where(c => c.isTrigger && c.attachedRigidbody != body.attachedRigidbody))
					if (body.Overlaps(trigger)) now.Add(Tuple.Create(body, trigger));
			foreach (var p in now.Except(touching).ToList()) Notify(p, "OnTriggerEnter2D");
			foreach (var p in touching.Except(now).ToList()) Notify(p, "OnTriggerExit2D");
			touching.Clear();
			touching.UnionWith(now);
		}
		static void Notify(Tuple<Collider2D, Collider2D> p, string message)
		{
			if (!p.Item1.Live || !p.Item2.Live) return;
			Engine.Send(p.Item1.attachedRigidbody.gameObject, message, p.Item2);
			Engine.Send(p.Item2.gameObject, message, p.Item1);
		}
	}
}
