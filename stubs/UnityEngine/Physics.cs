// Stand-in for Unity's physics, plain: Rigidbody, box and sphere colliders as world axis-aligned
// shapes, trigger messages, solid colliders that block a moving body, and Physics.OverlapSphere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag;
		/// <summary>
		/// useGravity is kept, but Move never applies gravity, unlike Unity, which accelerates a
		/// non-kinematic body that has useGravity set by Physics.gravity on each step.
		/// </summary>
		public bool isKinematic, useGravity = true;

		public Rigidbody() { Physics.bodies.Add(this); }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.deltaTime;
			velocity += force;
		}

		/// <summary>Pushes away from the position, the force falling linearly to 0 at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			explosionPosition.y -= upwardsModifier;
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0 && distance >= explosionRadius) return;
			float force = explosionRadius > 0 ? explosionForce * (1 - distance / explosionRadius) : explosionForce;
			AddForce((distance > 0 ? away / distance : Vector3.up) * force, mode);
		}
	}

	public abstract class Collider : Component
	{
		internal readonly int id = ++Physics.lastId;
		public bool enabled = true, isTrigger;

		protected Collider() { Physics.colliders.Add(this); }
		internal abstract Physics.Shape Shape();

		// The world pose in one walk up the hierarchy (no skew, as the game's objects have none).
		internal void World(Vector3 local, out Vector3 point, out Quaternion rotation, out Vector3 scale)
		{
			Transform t = transform;
			rotation = t.localRotation;
			scale = t.localScale;
			point = t.localPosition + rotation * Vector3.Scale(scale, local);
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				point = p.localPosition + p.localRotation * Vector3.Scale(p.localScale, point);
				rotation = p.localRotation * rotation;
				scale = Vector3.Scale(p.localScale, scale);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		// Rotation is snapped to the nearest right angles: each local axis takes the world axis it is closest to.
		internal override Physics.Shape Shape()
		{
			World(center, out Vector3 point, out Quaternion q, out Vector3 scale);
			Vector3 s = Vector3.Scale(size, scale) * 0.5f, extents = Vector3.zero;
			int i = Nearest(q * Vector3.right, -1), k = Nearest(q * Vector3.forward, i);
			extents[i] = Math.Abs(s.x);
			extents[3 - i - k] = Math.Abs(s.y);
			extents[k] = Math.Abs(s.z);
			return new Physics.Shape { center = point, extents = extents, radius = -1 };
		}

		private static int Nearest(Vector3 axis, int taken)
		{
			int best = -1;
			for (int i = 0; i < 3; i++)
				if (i != taken && (best < 0 || Math.Abs(axis[i]) > Math.Abs(axis[best]))) best = i;
			return best;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Physics.Shape Shape()
		{
			World(center, out Vector3 point, out Quaternion q, out Vector3 s);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Physics.Shape { center = point, extents = new Vector3(r, r, r), radius = r };
		}
	}

	public static class Physics
	{
		internal struct Shape
		{
			public Vector3 center, extents;
			public float radius; // < 0 for a box
		}

		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static int lastId;
		private static Dictionary<long, (Collider, Collider)> touching = new Dictionary<long, (Collider, Collider)>();

		// This frame's enabled colliders on active objects, their shapes and bodies; the static
		// ones (narrow in x) sorted by centre x, so a body looks only at those near it.
		private static readonly List<Collider> shown = new List<Collider>();
		private static readonly List<Shape> shapes = new List<Shape>();
		private static readonly List<Rigidbody> owners = new List<Rigidbody>();
		private static readonly List<int> always = new List<int>(), near = new List<int>();
		private static int[] sorted;
		private static float[] xs;
		private static float reach;

		static Physics() { Engine.PhysicsStep += Step; }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			Shape sphere = new Shape { center = position, extents = new Vector3(radius, radius, radius), radius = radius };
			return colliders.Where(c => Takes(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.Shape(), sphere)).ToArray();
		}

		private static bool Live(Component c) { return !c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy; }
		private static bool Takes(Collider c) { return c.enabled && Live(c); }

		private static bool Overlap(Shape a, Shape b)
		{
			Vector3 d = a.center - b.center;
			if (a.radius < 0 && b.radius < 0)
				return Math.Abs(d.x) < a.extents.x + b.extents.x && Math.Abs(d.y) < a.extents.y + b.extents.y && Math.Abs(d.z) < a.extents.z + b.extents.z;
			if (a.radius >= 0 && b.radius >= 0) return d.sqrMagnitude < (a.radius + b.radius) * (a.radius + b.radius);
			Shape box = a.radius < 0 ? a : b;
			float r = Math.Max(a.radius, b.radius);
			Vector3 outside = new Vector3(Math.Max(Math.Abs(d.x) - box.extents.x, 0), Math.Max(Math.Abs(d.y) - box.extents.y, 0), Math.Max(Math.Abs(d.z) - box.extents.z, 0));
			return outside.sqrMagnitude < r * r;
		}

		// The colliders of a body: on its object and children, not under another body.
		private static void Own(GameObject go, Rigidbody body, Dictionary<Collider, Rigidbody> owner)
		{
			if (!go.activeSelf || go.components.Any(c => c is Rigidbody r && r != body && !r.destroyed)) return;
			foreach (Component c in go.components)
				if (c is Collider col) owner[col] = body;
			foreach (Transform child in go.transform.children) Own(child.gameObject, body, owner);
		}

		private static void Gather(List<Rigidbody> active)
		{
			var owner = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Rigidbody b in active) Own(b.gameObject, b, owner);
			shown.Clear();
			shapes.Clear();
			owners.Clear();
			always.Clear();
			var narrow = new List<int>();
			foreach (Collider c in colliders)
			{
				if (!Takes(c)) continue;
				Rigidbody body = owner.GetValueOrDefault(c);
				Shape s = c.Shape();
				(body is null && s.extents.x <= 4 ? narrow : always).Add(shown.Count);
				shown.Add(c);
				shapes.Add(s);
				owners.Add(body);
			}
			sorted = narrow.OrderBy(i => shapes[i].center.x).ToArray();
			xs = sorted.Select(i => shapes[i].center.x).ToArray();
			reach = sorted.Length == 0 ? 0 : sorted.Max(i => shapes[i].extents.x);
		}

		// Fills near with the colliders that may overlap this shape.
		private static void Near(Shape s)
		{
			near.Clear();
			float lo = s.center.x - s.extents.x - reach, hi = s.center.x + s.extents.x + reach;
			int k = Array.BinarySearch(xs, lo);
			for (k = k < 0 ? ~k : k; k > 0 && xs[k - 1] >= lo; k--) { }
			for (; k < xs.Length && xs[k] <= hi; k++) near.Add(sorted[k]);
			near.AddRange(always);
		}

		private static void Step()
		{
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			List<Rigidbody> active = bodies.Where(Live).ToList();
			Gather(active);
			foreach (Rigidbody b in active) Move(b);

			var now = new Dictionary<long, (Collider, Collider)>();
			for (int i = 0; i < shown.Count; i++)
			{
				Rigidbody body = owners[i];
				if (body is null) continue;
				Collider a = shown[i];
				Near(shapes[i]);
				foreach (int j in near)
				{
					Collider e = shown[j];
					if (j == i || (!(owners[j] is null) && (j < i || ReferenceEquals(owners[j], body)))) continue;
					if ((a.isTrigger || e.isTrigger) && Overlap(shapes[i], shapes[j]))
						now[Math.Min(a.id, e.id) * (1L << 32) + Math.Max(a.id, e.id)] = (a, e);
				}
			}
			var before = touching;
			touching = now;
			// A pair that ends because a collider was disabled, destroyed or deactivated is dropped silently.
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key) && Takes(pair.Value.Item1) && Takes(pair.Value.Item2)) Tell(pair.Value, "OnTriggerExit");
			// Only enter and exit messages are sent, unlike Unity, which also sends OnTriggerStay
			// on every physics step while a pair stays overlapping.
			foreach (var pair in now)
				if (!before.ContainsKey(pair.Key)) Tell(pair.Value, "OnTriggerEnter");
		}

		// Moves a body by its velocity; a step into a solid collider it did not touch before is undone.
		private static void Move(Rigidbody b)
		{
			if (b.isKinematic) return;
			float dt = Time.deltaTime;
			b.velocity *= 1f / (1f + b.drag * dt);
			Vector3 step = b.velocity * dt;
			if (step.sqrMagnitude == 0f) return;
			Transform t = b.transform;
			Vector3 from = t.position;
			t.position = from + step;
			bool blocked = false;
			for (int i = 0; i < shown.Count && !blocked; i++)
			{
				if (!ReferenceEquals(owners[i], b)) continue;
				Shape old = shapes[i];
				shapes[i] = shown[i].Shape();
				if (shown[i].isTrigger) continue;
				Near(shapes[i]);
				foreach (int j in near)
					if (!ReferenceEquals(owners[j], b) && !shown[j].isTrigger && Overlap(shapes[i], shapes[j]) && !Overlap(old, shapes[j]))
						blocked = true;
			}
			// The whole step is undone and the velocity zeroed, and no OnCollisionEnter,
			// OnCollisionStay or OnCollisionExit message is sent, unlike Unity, which resolves the
			// contact and sends collision messages to both objects.
			if (blocked)
			{
				t.position = from;
				b.velocity = Vector3.zero;
			}
			for (int i = 0; i < shown.Count; i++)
				if (ReferenceEquals(owners[i], b)) shapes[i] = shown[i].Shape();
		}

		private static void Tell((Collider, Collider) pair, string message)
		{
			Tell(pair.Item1, pair.Item2, message);
			Tell(pair.Item2, pair.Item1, message);
		}

		// To the collider's object and, if elsewhere, its rigidbody's; disabled components too.
		private static void Tell(Collider to, Collider other, string message)
		{
			if (to.destroyed || other.destroyed) return;
			GameObject go = to.gameObject;
			Rigidbody body = to.GetComponentInParent<Rigidbody>();
			foreach (GameObject target in body != null && body.gameObject != go ? new[] { go, body.gameObject } : new[] { go })
				foreach (Component c in target.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, message, other);
		}
	}
}
