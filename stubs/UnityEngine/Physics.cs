// Plain stand-in for the Unity engine's physics: sphere and axis-aligned box colliders, Rigidbody,
// the queries OverlapSphere, Raycast and RaycastAll, and the step that moves bodies and reports
// contacts and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		/// <summary>The point of this collider nearest to p (p itself when inside).</summary>
		internal abstract Vector3 ClosestPoint(Vector3 p);
		/// <summary>Distance along a unit ray to where it enters this collider; none from inside.</summary>
		internal abstract float? Enter(Vector3 origin, Vector3 direction);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal Vector3 Centre { get { return transform.position; } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(Centre, Vector3.one * (2 * WorldRadius)); } }

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 d = p - Centre;
			return d.magnitude <= WorldRadius ? p : Centre + d.normalized * WorldRadius;
		}

		internal override float? Enter(Vector3 origin, Vector3 direction)
		{
			Vector3 m = origin - Centre;
			float c = Vector3.Dot(m, m) - WorldRadius * WorldRadius;
			if (c < 0) return null;
			float b = Vector3.Dot(m, direction), disc = b * b - c;
			if (b > 0 || disc < 0) return null;
			return -b - Mathf.Sqrt(disc);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get {
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}

		internal override float? Enter(Vector3 origin, Vector3 direction)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			if (!Slab(origin.x, direction.x, lo.x, hi.x, ref near, ref far) || !Slab(origin.y, direction.y, lo.y, hi.y, ref near, ref far)
				|| !Slab(origin.z, direction.z, lo.z, hi.z, ref near, ref far) || near < 0 || near > far) return null;
			return near;
		}

		/// <summary>Narrows the ray's span [near, far] to where it is between lo and hi on one axis.</summary>
		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;

		public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		/// <summary>Points from the other collider toward the one that receives the contact.</summary>
		public Vector3 normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>Active colliders that queries see: triggers left out.</summary>
		static IEnumerable<Collider> Solid() { return Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger); }

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Solid().Where(c => (c.ClosestPoint(position) - position).magnitude < radius).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			direction.Normalize();
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Solid()) {
				float? t = c.Enter(origin, direction);
				if (t.HasValue && t.Value <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = t.Value });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, float.PositiveInfinity);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		/// <summary>
		/// Where a touches b, seen from a: the point on b's surface, the normal from b toward a and
		/// how deep they overlap; null when apart.
		/// </summary>
		static ContactPoint? Touch(Collider a, Collider b, out float depth)
		{
			depth = 0;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa == null && sb != null) {
				ContactPoint? seen = Touch(b, a, out depth);
				if (seen == null) return null;
				Vector3 n = seen.Value.normal;
				return new ContactPoint { point = sb.Centre - n * sb.WorldRadius, normal = -n, otherCollider = b };
			}
			if (sa != null && sb != null) {
				Vector3 d = sa.Centre - sb.Centre;
				float reach = sa.WorldRadius + sb.WorldRadius;
				if (d.magnitude >= reach) return null;
				depth = reach - d.magnitude;
				Vector3 normal = d.magnitude > 1e-6f ? d.normalized : Vector3.up;
				return new ContactPoint { point = sb.Centre + normal * sb.WorldRadius, normal = normal, otherCollider = b };
			}
			if (sa != null) {
				Vector3 c = sa.Centre, q = b.ClosestPoint(c), normal = c - q;
				float dist = normal.magnitude;
				if (dist >= sa.WorldRadius) return null;
				if (dist < 1e-6f) {
					// The centre is inside the box: leave by the nearest face.
					normal = NearestFace(b.bounds, c, out float inside);
					q = c + normal * inside;
					dist = -inside;
				}
				depth = sa.WorldRadius - dist;
				return new ContactPoint { point = q, normal = normal.normalized, otherCollider = b };
			}
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 overlap = new Vector3(
				Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x),
				Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y),
				Math.Min(ba.max.z, bb.max.z) - Math.Max(ba.min.z, bb.min.z));
			if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) return null;
			Vector3 away = ba.center - bb.center;
			Vector3 axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? new Vector3(away.x < 0 ? -1 : 1, 0, 0)
				: overlap.y <= overlap.z ? new Vector3(0, away.y < 0 ? -1 : 1, 0) : new Vector3(0, 0, away.z < 0 ? -1 : 1);
			depth = Math.Min(overlap.x, Math.Min(overlap.y, overlap.z));
			return new ContactPoint { point = b.ClosestPoint(ba.center), normal = axis, otherCollider = b };
		}

		/// <summary>The outward normal of the box face nearest to p inside it, and p's distance to that face.</summary>
		static Vector3 NearestFace(Bounds b, Vector3 p, out float distance)
		{
			Vector3[] normals = { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, -Vector3.forward };
			float[] gaps = { b.max.x - p.x, p.x - b.min.x, b.max.y - p.y, p.y - b.min.y, b.max.z - p.z, p.z - b.min.z };
			int best = Array.IndexOf(gaps, gaps.Min());
			distance = gaps[best];
			return normals[best];
		}

		/// <summary>
		/// One physics step: gravity and velocity for bodies that are not kinematic, then every
		/// overlapping pair with at least one Rigidbody reports a trigger or a collision to both sides.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic)) {
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}

			Collider[] colliders = Object.FindObjectsOfType<Collider>();
			Rigidbody[] bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).ToArray();
			Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
			HashSet<(Collider, Collider)> before = Scene.Current.touching, now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				if (bodies[i] == null) continue;
				// The deepest contact goes first, so that a body pushed out of the floor under it
				// no longer touches the edges of the boxes beside it.
				IEnumerable<int> others = Enumerable.Range(0, colliders.Length).Where(j => j != i && (bodies[j] == null || j > i)
					&& colliders[j].gameObject != colliders[i].gameObject && Near(boxes[i], boxes[j]));
				foreach (int j in others.OrderByDescending(j => { Touch(colliders[i], colliders[j], out float deep); return deep; }).ToList()) {
					Collider a = colliders[i], b = colliders[j];
					ContactPoint? seen = Touch(a, b, out float depth);
					if (seen == null) continue;
					(Collider, Collider) pair = (a, b);
					now.Add(pair);
					bool began = !before.Contains(pair);
					if (a.isTrigger || b.isTrigger) {
						if (began) {
							Engine.Send(a.gameObject, "OnTriggerEnter", b);
							Engine.Send(b.gameObject, "OnTriggerEnter", a);
						}
						continue;
					}
					ContactPoint other = Touch(b, a, out _).Value;
					Vector3 n = seen.Value.normal;
					PushOut(bodies[i], n, bodies[j] != null && !bodies[j].isKinematic ? depth / 2 : depth);
					PushOut(bodies[j], -n, !bodies[i].isKinematic ? depth / 2 : depth);
					string message = began ? "OnCollisionEnter" : "OnCollisionStay";
					Engine.Send(a.gameObject, message, new Collision { contacts = new[] { seen.Value } });
					Engine.Send(b.gameObject, message, new Collision { contacts = new[] { other } });
				}
			}
			foreach ((Collider a, Collider b) in before.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger))) {
				Engine.Send(a.gameObject, "OnTriggerExit", b);
				Engine.Send(b.gameObject, "OnTriggerExit", a);
			}
			Scene.Current.touching = now;
		}

		static bool Near(Bounds a, Bounds b)
		{
			Vector3 gap = a.center - b.center, reach = a.extents + b.extents;
			return Math.Abs(gap.x) <= reach.x && Math.Abs(gap.y) <= reach.y && Math.Abs(gap.z) <= reach.z;
		}

		/// <summary>Moves a body that is not kinematic out along the normal and takes away its speed into the surface.</summary>
		static void PushOut(Rigidbody body, Vector3 normal, float depth)
		{
			if (body == null || body.isKinematic) return;
			body.transform.position += normal * depth;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0) body.velocity -= normal * into;
		}
	}
}
