// Stand-in for the game engine's 2D physics: top-down bodies with no gravity, circle and axis-aligned
// box colliders, triggers and solid contacts, stepped every fixed step by the engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>Degrees per second.</summary>
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		/// <summary>
		/// Stays fixed unless set; the engine derives inertia from the mass and the attached
		/// colliders.
		/// </summary>
		public float inertia = 1f;
		Vector2 force;
		float torque;

		public void AddForce(Vector2 f) { force = force + f; }
		public void AddTorque(float t) { torque += t; }

		internal void Integrate(float dt)
		{
			// Unlike the engine, which pulls a body down by gravity times its gravityScale, only
			// added force changes the velocity here.
			velocity = (velocity + force * (dt / mass)) * (1f / (1f + dt * drag));
			float radians = angularVelocity * (float)Math.PI / 180f + torque / inertia * dt;
			angularVelocity = radians / (1f + dt * angularDrag) * 180f / (float)Math.PI;
			force = Vector2.zero;
			torque = 0f;
			transform.position = transform.position + (Vector3)(velocity * dt);
			transform.worldAngle += angularVelocity * dt;
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>Axis aligned.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector2 relativeVelocity;
	}

	public static class Physics2D
	{
		const float contactSkin = 0.01f;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { touching.Clear(); }

		/// <summary>Moves the bodies, then finds what their circles overlap: a trigger newly entered
		/// sends OnTriggerEnter2D to the body; a solid is pushed apart, its approaching speed removed,
		/// and a first contact sends OnCollisionEnter2D to both sides.</summary>
		internal static void Step(float dt)
		{
			var colliders = new List<Collider2D>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body != null) body.Integrate(dt);
				foreach (Component c in go.components) if (c is Collider2D col && col.enabled) colliders.Add(col);
			}
			var now = new HashSet<(Collider2D, Collider2D)>();
			var messages = new List<(GameObject, string, object)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				// Only circles with a body are tested, so pairs such as two boxes never touch,
				// unlike the engine.
				if (!(colliders[i] is CircleCollider2D circle)) continue;
				Rigidbody2D body = circle.GetComponent<Rigidbody2D>();
				if (body == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider2D other = colliders[j];
					if (other.gameObject == circle.gameObject) continue;
					Rigidbody2D otherBody = other.GetComponent<Rigidbody2D>();
					if (otherBody != null && other is CircleCollider2D && j < i) continue;
					if (!Separation(circle, other, out Vector2 normal, out float gap) || gap > contactSkin) continue;
					bool trigger = circle.isTrigger || other.isTrigger;
					if (trigger && gap > 0f) continue;
					now.Add((circle, other));
					bool first = !touching.Contains((circle, other));
					if (trigger)
					{
						// Only the circle's object is told; the engine also sends OnTriggerEnter2D
						// to the other collider's object.
						if (first) messages.Add((circle.gameObject, "OnTriggerEnter2D", other));
						continue;
					}
					Vector2 otherVelocity = otherBody == null ? Vector2.zero : otherBody.velocity;
					Vector2 relative = body.velocity - otherVelocity;
					if (first)
					{
						messages.Add((circle.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other, relativeVelocity = relative }));
						messages.Add((other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = circle, relativeVelocity = -relative }));
					}
					Resolve(body, otherBody, normal, -gap);
				}
			}
			touching = now;
			// Unlike the engine, no Stay or Exit messages are sent while a contact lasts or when
			// it ends.
			foreach ((GameObject go, string message, object arg) in messages)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.enabled && !go.destroyed) b.SendMessage(message, arg);
		}

		static void Resolve(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float penetration)
		{
			float inverseA = 1f / a.mass, inverseB = b == null ? 0f : 1f / b.mass;
			if (penetration > 0f)
			{
				float share = penetration / (inverseA + inverseB);
				a.transform.position = a.transform.position + (Vector3)(normal * (share * inverseA));
				if (b != null) b.transform.position = b.transform.position - (Vector3)(normal * (share * inverseB));
			}
			float approach = Vector2.Dot(a.velocity - (b == null ? Vector2.zero : b.velocity), normal);
			if (approach >= 0f) return;
			float impulse = -approach / (inverseA + inverseB);
			a.velocity = a.velocity + normal * (impulse * inverseA);
			if (b != null) b.velocity = b.velocity - normal * (impulse * inverseB);
		}

		/// <summary>The gap between a circle and another collider (negative when they overlap) and
		/// the normal pointing from the other towards the circle.</summary>
		static bool Separation(CircleCollider2D circle, Collider2D other, out Vector2 normal, out float gap)
		{
			Vector2 c = circle.transform.position;
			float r = circle.radius;
			Vector2 o = other.transform.position;
			normal = Vector2.zero;
			gap = 0f;
			if (other is CircleCollider2D oc)
			{
				Vector2 d = c - o;
				float dist = d.magnitude;
				normal = dist > 1e-5f ? d * (1f / dist) : new Vector2(0, 1);
				gap = dist - r - oc.radius;
				return true;
			}
			if (!(other is BoxCollider2D box)) return false;
			// The box ignores its transform's rotation, while the engine turns a box collider with
			// its transform.
			Vector3 size = other.transform.worldSize(box.size);
			float hx = size.x / 2, hy = size.y / 2;
			Vector2 local = c - o;
			if (Math.Abs(local.x) <= hx && Math.Abs(local.y) <= hy)
			{
				float px = hx - Math.Abs(local.x), py = hy - Math.Abs(local.y);
				normal = px < py ? new Vector2(Math.Sign(local.x) == 0 ? 1 : Math.Sign(local.x), 0) : new Vector2(0, Math.Sign(local.y) == 0 ? 1 : Math.Sign(local.y));
				gap = -Math.Min(px, py) - r;
				return true;
			}
			Vector2 closest = new Vector2(Mathf.Clamp(local.x, -hx, hx), Mathf.Clamp(local.y, -hy, hy));
			Vector2 away = local - closest;
			float distance = away.magnitude;
			normal = away * (1f / distance);
			gap = distance - r;
			return true;
		}
	}
}
