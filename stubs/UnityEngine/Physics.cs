// Stand-in for the Unity engine: plain rigid bodies, box colliders, contacts and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center = Vector3.zero;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.localScale;
				// Rotation is ignored here, unlike Unity, whose bounds enclose the rotated box.
				return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, s));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public float maxAngularVelocity = 7;
		internal Vector3 force, torque;
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
	}

	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Simulate(float dt)
		{
			Collider[] cols = Object.FindObjectsOfType<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb == null) continue;
				// With no mass, force adds to velocity as for a mass of 1, unlike Unity's default
				// force mode, which divides by mass.
				rb.velocity += (rb.force + (rb.useGravity ? gravity : Vector3.zero)) * dt;
				rb.angularVelocity = Vector3.ClampMagnitude(rb.angularVelocity + rb.torque * dt, rb.maxAngularVelocity);
				rb.force = rb.torque = Vector3.zero;
				Transform t = rb.transform;
				float angle = rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 0) t.rotation = Quaternion.AngleAxis(angle, rb.angularVelocity) * t.rotation;
				if (rb.velocity == Vector3.zero) continue;
				Vector3 old = t.position, move = rb.velocity * dt;
				t.position = old + move;
				Collider c = rb.collider;
				if (c == null || c.isTrigger) continue;
				bool hit = false;
				foreach (Collider o in cols)
				{
					if (!Solid(o, c) || !Overlap(c.bounds, o.bounds)) continue;
					hit = true;
					if (!now.Add((c, o)) || now.Contains((o, c)) || contacts.Contains((c, o)) || contacts.Contains((o, c))) continue;
					// Only OnCollisionEnter is sent, unlike Unity, which also sends
					// OnCollisionStay, OnCollisionExit and trigger messages.
					rb.gameObject.CallOnComponents("OnCollisionEnter", new Collision { gameObject = o.gameObject, collider = o });
					o.gameObject.CallOnComponents("OnCollisionEnter", new Collision { gameObject = rb.gameObject, collider = c });
				}
				if (!hit) continue;
				// Back to the last free point of the move, so the next move keeps touching.
				float lo = 0, hi = 1;
				for (int i = 0; i < 10; i++)
				{
					float m = (lo + hi) / 2;
					t.position = old + move * m;
					if (Array.Exists(cols, o => Solid(o, c) && Overlap(c.bounds, o.bounds))) hi = m; else lo = m;
				}
				t.position = old + move * lo;
				rb.velocity = Vector3.zero;
			}
			contacts = now;
		}

		static bool Solid(Collider o, Collider c) => o != null && !o.isTrigger && o.gameObject != c.gameObject;

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 p = a.min, q = a.max, r = b.min, s = b.max;
			return p.x < s.x && q.x > r.x && p.y < s.y && q.y > r.y && p.z < s.z && q.z > r.z;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c == null || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!b.Contains(ray.origin) && b.IntersectRay(ray, out float d) && d <= distance) return true;
			}
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) => Raycast(new Ray(origin, direction), distance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => Raycast(origin, direction, distance, ~(1 << 2));
	}
}
