// Stand-in for Unity's physics and camera, just enough for the game: bodies move by their
// velocity each frame (AddForce adds force x 0.02, no gravity or drag); spheres and axis-aligned
// boxes sized by localScale; a new overlap calls OnTriggerEnter (either side a trigger) or
// OnCollisionEnter with a bounce; a downward ray finds the nearest collider; 2D circles answer
// OverlapPoint. The camera looks straight down: screen (sx, sy) is world x = (sx-360)/100,
// z = (sy-640)/100 (2D: y).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;

		/// <summary>
		/// Unity divides by the body's mass and applies the force at the next physics step, while
		/// here the velocity changes at once as if the mass were one.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * 0.02f; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;

		public void AddForce(Vector2 force) { velocity += force * 0.02f; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float worldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Max(Math.Abs(transform.localScale.y), Math.Abs(transform.localScale.z)));
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal Vector3 half => new Vector3(Math.Abs(size.x * transform.localScale.x), Math.Abs(size.y * transform.localScale.y), Math.Abs(size.z * transform.localScale.z)) * 0.5f;
	}

	public class Collider2D : Component { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject { get; }
		public Collision(Collider other) { gameObject = other.gameObject; }
	}

	public static class Physics
	{
		internal static readonly List<(Collider, Collider)> contacts = new List<(Collider, Collider)>();

		static List<T> Active<T>() where T : Component
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in Active<Rigidbody2D>()) body.transform.position += (Vector3)(body.velocity * dt);
			List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
			contacts.RemoveAll(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
			foreach (Rigidbody body in Active<Rigidbody>())
			{
				if (body.velocity == Vector3.zero || !body.gameObject.activeInHierarchy) continue;
				Vector3 before = body.transform.position;
				body.transform.position += body.velocity * dt;
				Collider mine = body.GetComponent<Collider>();
				if (mine == null) continue;
				foreach (Collider other in colliders)
				{
					if (other == mine || !other.gameObject.activeInHierarchy || !mine.gameObject.activeInHierarchy) continue;
					bool known = contacts.Contains((mine, other)) || contacts.Contains((other, mine));
					if (!Overlap(mine, other))
					{
						// Contacts that end are dropped silently, and no OnTriggerExit or
						// OnCollisionExit is sent, unlike Unity, which sends them.
						if (known) { contacts.Remove((mine, other)); contacts.Remove((other, mine)); }
						continue;
					}
					if (known) continue;
					contacts.Add((mine, other));
					if (mine.isTrigger || other.isTrigger)
					{
						Engine.Notify(mine.gameObject, "OnTriggerEnter", other);
						Engine.Notify(other.gameObject, "OnTriggerEnter", mine);
						continue;
					}
					Vector3 d = Center(mine) - Center(other);
					body.transform.position = before;
					if (Math.Abs(d.x) > Math.Abs(d.z)) body.velocity.x = -body.velocity.x; else body.velocity.z = -body.velocity.z;
					Engine.Notify(mine.gameObject, "OnCollisionEnter", new Collision(other));
					Engine.Notify(other.gameObject, "OnCollisionEnter", new Collision(mine));
				}
			}
		}

		static Vector3 Center(Collider c) => c.transform.position;

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				return Vector3.Distance(Center(a), Center(b)) < sa.worldRadius + sb.worldRadius;
			}
			if (a is BoxCollider && b is SphereCollider) return Overlap(b, a);
			var box = (BoxCollider)b;
			Vector3 c = Center(b), h = box.half, p = Center(a);
			if (a is BoxCollider other)
			{
				Vector3 ho = other.half;
				return Math.Abs(p.x - c.x) < h.x + ho.x && Math.Abs(p.y - c.y) < h.y + ho.y && Math.Abs(p.z - c.z) < h.z + ho.z;
			}
			var nearest = new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
			return Vector3.Distance(p, nearest) < ((SphereCollider)a).worldRadius;
		}

		// The camera's rays point straight down; the hit is the highest surface under the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MinValue;
			// Disabled colliders are not skipped here, unlike Unity, whose raycasts never hit a
			// disabled collider.
			foreach (Collider c in Active<Collider>())
			{
				Vector3 p = Center(c);
				float dx = ray.origin.x - p.x, dz = ray.origin.z - p.z, top;
				if (c is SphereCollider s)
				{
					float r = s.worldRadius, d2 = dx * dx + dz * dz;
					if (d2 > r * r) continue;
					top = p.y + (float)Math.Sqrt(r * r - d2);
				}
				else if (c is BoxCollider b)
				{
					Vector3 h = b.half;
					if (Math.Abs(dx) > h.x || Math.Abs(dz) > h.z) continue;
					top = p.y + h.y;
				}
				else continue;
				if (top > best && top <= ray.origin.y)
				{
					best = top;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy).ToList())
			{
				CircleCollider2D c = go.GetComponent<CircleCollider2D>();
				if (c == null) continue;
				float r = c.radius * Math.Max(Math.Abs(go.transform.localScale.x), Math.Abs(go.transform.localScale.y));
				if (Vector2.Distance(point, go.transform.position) <= r) return c;
			}
			return null;
		}
	}

	public class Camera
	{
		public static Camera main { get; } = new Camera();

		public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = new Vector3((pos.x - 360) / 100, 100, (pos.y - 640) / 100) };
		public Vector3 ScreenToWorldPoint(Vector3 pos) => new Vector3((pos.x - 360) / 100, (pos.y - 640) / 100, 0);
		public Vector3 WorldToScreenPoint(Vector3 pos) => new Vector3(pos.x * 100 + 360, pos.z * 100 + 640, 0);
	}
}
