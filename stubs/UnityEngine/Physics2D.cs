// Stand-in for the Unity engine (UnityEngine): plain 2D physics, movement by velocity, circle overlaps and bounces. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class Rigidbody2D : Component {
		[NonSerialized] public Vector2 velocity;
		[NonSerialized] public float angularVelocity; // degrees per second
		public float mass = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
		public void AddForce(Vector2 force, ForceMode2D mode) {
			float m = mass > 0f ? mass : 1f;
			velocity += mode == ForceMode2D.Impulse ? force / m : force * Time.deltaTime / m;
		}
		public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
		public void AddTorque(float torque, ForceMode2D mode) {
			float m = mass > 0f ? mass : 1f;
			angularVelocity += mode == ForceMode2D.Impulse ? torque / m : torque * Time.deltaTime / m;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody {
			get { for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
		}
		/// <summary>
		/// Colliders of any shape other than a circle are never found or hit here, unlike Unity,
		/// where every shape takes part.
		/// </summary>
		internal virtual bool Circle(out Vector2 centre, out float radius) { centre = default; radius = 0; return false; }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		public Vector2 center { get => offset; set => offset = value; }
		internal override bool Circle(out Vector2 centre, out float r) {
			centre = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return true;
		}
	}

	public class Collision2D {
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics2D {
		static readonly bool[,] ignored = new bool[32, 32];
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

		public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { ignored[layer1, layer2] = ignore; ignored[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) {
			var r = new List<Collider2D>();
			foreach (var (c, centre, rad, _) in Live())
				if ((centre - point).sqrMagnitude <= (rad + radius) * (rad + radius)) r.Add(c);
			return r.ToArray();
		}

		static List<(Collider2D c, Vector2 centre, float radius, Rigidbody2D rb)> Live() {
			var l = new List<(Collider2D, Vector2, float, Rigidbody2D)>();
			foreach (var comp in PlayerLoop.components)
				if (comp is Collider2D c && !c.destroyed && c.enabled && c.go.activeInHierarchy && c.Circle(out var centre, out var r))
					l.Add((c, centre, r, c.attachedRigidbody));
			return l;
		}

		internal static void Reset() { Array.Clear(ignored, 0, ignored.Length); contacts.Clear(); }

		internal static void Step(float dt) {
			foreach (var comp in PlayerLoop.components.ToArray()) {
				if (!(comp is Rigidbody2D rb) || rb.destroyed || !rb.go.activeInHierarchy) continue;
				var t = rb.transform;
				// Bodies move only by their own velocity; no gravity or drag acts here, whereas
				// Unity pulls dynamic bodies down by default.
				if (rb.velocity.x != 0f || rb.velocity.y != 0f) t.position = t.position + (Vector3)(rb.velocity * dt);
				if (!rb.fixedAngle && rb.angularVelocity != 0f) t.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * t.rotation;
			}
			var live = Live();
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					var a = live[i]; var b = live[j];
					if (a.rb == null && b.rb == null || a.rb == b.rb) continue;
					if (ignored[a.c.go.layer & 31, b.c.go.layer & 31]) continue;
					float r = a.radius + b.radius;
					if ((a.centre - b.centre).sqrMagnitude >= r * r) continue;
					bool solid = !a.c.isTrigger && !b.c.isTrigger;
					now[(a.c, b.c)] = !solid;
					if (solid) { Vector2 n = (a.centre - b.centre).normalized; float depth = r - (a.centre - b.centre).magnitude; Bounce(a.rb, b.rb, n, depth); Bounce(b.rb, a.rb, -n, depth); }
				}
			// Contacts gone since the last step are dropped with no message; Unity sends
			// OnTriggerExit2D or OnCollisionExit2D for them.
			var old = contacts;
			contacts = now;
			foreach (var kv in now) {
				var (a, b) = kv.Key;
				// a collider turned off by an earlier callback of this step has lost its contacts
				if (!Alive(a) || !Alive(b)) continue;
				bool enter = !old.ContainsKey(kv.Key);
				if (kv.Value) { if (enter) Trigger(a, b, "OnTriggerEnter2D"); Trigger(a, b, "OnTriggerStay2D"); }
				else { if (enter) Collide(a, b, "OnCollisionEnter2D"); Collide(a, b, "OnCollisionStay2D"); }
			}
		}

		static bool Moves(Rigidbody2D rb) => rb != null && !rb.isKinematic;
		// a moving body leaves the overlap (half of it if the other moves too) along n, the normal away from the other,
		// and its velocity is reflected about n if it moves into the other
		static void Bounce(Rigidbody2D rb, Rigidbody2D other, Vector2 n, float depth) {
			if (!Moves(rb)) return;
			rb.transform.position += (Vector3)(n * (Moves(other) ? depth / 2f : depth));
			float into = Vector2.Dot(rb.velocity, n);
			// Full reflection keeps all the speed; with its default material Unity gives no
			// bounce, so the inward speed is lost.
			if (into < 0f) rb.velocity -= 2f * into * n;
		}
		static bool Alive(Collider2D c) => !c.destroyed && c.enabled && c.go.activeInHierarchy;
		static void Trigger(Collider2D a, Collider2D b, string message) { Tell(a, message, b); Tell(b, message, a); }
		static void Collide(Collider2D a, Collider2D b, string message) { Tell(a, message, Collision(b)); Tell(b, message, Collision(a)); }
		static Collision2D Collision(Collider2D other) => new Collision2D { collider = other, rigidbody = other.attachedRigidbody };
		static void Tell(Collider2D target, string message, object arg) {
			if (target.destroyed || target.go == null || target.go.destroyed) return;
			// Disabled scripts get no message here; Unity sends collision and trigger messages to
			// disabled MonoBehaviours too.
			foreach (var c in target.go.components.ToArray())
				if (c is MonoBehaviour m && m.enabled && !m.destroyed && m.awoken && m.go.activeInHierarchy) PlayerLoop.Send(m, message, arg);
		}
	}
}
