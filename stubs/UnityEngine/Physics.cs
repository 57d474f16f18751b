// Stand-in for the engine's physics: colliders are axis-aligned boxes at their objects, the ground is the plane y = 0,
// character controllers stop against both, rigidbodies fly by their velocity, triggers report who enters and leaves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 BoxSize { get { return Vector3.zero; } }

		internal Vector3 Min(Vector3 at) { return at + BoxCenter - BoxSize * 0.5f; }
		internal Vector3 Max(Vector3 at) { return at + BoxCenter + BoxSize * 0.5f; }
		internal Vector3 Min() { return Min(transform.position); }
		internal Vector3 Max() { return Max(transform.position); }

		internal bool Live { get { return enabled && !destroyed && Engine.Live(gameObject); } }

		internal bool IsPartOf(GameObject go)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (ReferenceEquals(t.gameObject, go))
					return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return size; } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center = new Vector3(0, 1, 0);
		public float height = 2;
		public float radius = 0.5f;
		public CollisionFlags collisionFlags { get; private set; }
		float fallSpeed;

		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return new Vector3(radius * 2, height, radius * 2); } }

		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in Physics.Colliders())
				if (!c.isTrigger && !c.IsPartOf(gameObject))
					solids.Add(c);
			List<Collider> hits = new List<Collider>();
			Vector3 p = transform.position;
			foreach (int axis in new int[] { 1, 0, 2 }) {
				float d = Physics.Axis(motion, axis);
				if (d == 0)
					continue;
				Vector3 next = p;
				Physics.SetAxis(ref next, axis, Physics.Axis(p, axis) + d);
				foreach (Collider c in solids) {
					if (!Physics.Overlap(Min(next), Max(next), c.Min(), c.Max()) || Physics.Overlap(Min(p), Max(p), c.Min(), c.Max()))
						continue;
					float at = d > 0
						? Physics.Axis(c.Min(), axis) - Physics.Axis(BoxCenter + BoxSize * 0.5f, axis)
						: Physics.Axis(c.Max(), axis) - Physics.Axis(BoxCenter - BoxSize * 0.5f, axis);
					Physics.SetAxis(ref next, axis, at);
					flags |= axis != 1 ? CollisionFlags.Sides : d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
					if (!hits.Contains(c))
						hits.Add(c);
				}
				p = next;
			}
			float bottom = Min(p).y;
			// The plane y = 0 stops the controller even where there is no collider, unlike Unity,
			// which has no implicit ground and lets a controller fall through empty space.
			if (bottom < 0 || (bottom < 1e-4f && motion.y <= 0)) {
				p.y -= Mathf.Min(bottom, 0);
				flags |= CollisionFlags.Below;
			}
			transform.position = p;
			collisionFlags = flags;
			foreach (Collider c in hits) {
				ControllerColliderHit hit = new ControllerColliderHit();
				hit.controller = this;
				hit.collider = c;
				hit.moveDirection = motion.normalized;
				hit.point = Physics.Closest(Min(p) + BoxSize * 0.5f, c.Min(), c.Max());
				Engine.Send(gameObject, "OnControllerColliderHit", hit);
			}
			return flags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			fallSpeed = isGrounded ? Physics.gravity.y * dt : fallSpeed + Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			return isGrounded;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point;
		public Vector3 moveDirection;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;

		/// <summary>
		/// The force is added straight to velocity here, ignoring mass and time step; Unity's
		/// default force mode scales it by the fixed time step and divides it by the body's mass.
		/// </summary>
		public void AddRelativeForce(Vector3 force) { velocity += transform.TransformDirection(force); }
	}

	public class Collision
	{
		public Collider collider;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			contacts.Clear();
			inside.Clear();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders()) {
				float t;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !RayBox(ray, c.Min(), c.Max(), out t) || t > distance)
					continue;
				distance = t;
				found = true;
				hitInfo.collider = c;
				hitInfo.distance = t;
				hitInfo.point = ray.GetPoint(t);
			}
			return found;
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			contacts.RemoveWhere(pair => !pair.Item1.Live || !pair.Item2.Live);
			foreach (GameObject go in Engine.SceneObjects()) {
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null)
					continue;
				if (body.useGravity)
					body.velocity += gravity * dt;
				Vector3 p = go.transform.position + body.velocity * dt;
				Collider own = go.GetComponent<Collider>();
				float bottom = own != null ? own.Min(p).y : p.y;
				// Bodies rest on the plane y = 0 even with nothing beneath them, which Unity does
				// not do; here a body also never stops against other colliders, it only receives
				// OnCollisionEnter.
				if (bottom < 0) {
					p.y -= bottom;
					body.velocity.y = Mathf.Max(body.velocity.y, 0);
				}
				go.transform.position = p;
				if (own == null || !own.Live || own.isTrigger)
					continue;
				foreach (Collider c in Colliders()) {
					if (c.isTrigger || c.IsPartOf(go))
						continue;
					if (!Overlap(own.Min(), own.Max(), c.Min(), c.Max())) {
						// Leaving contact only forgets the pair: unlike Unity, no OnCollisionExit
						// is sent, and no OnCollisionStay is sent while the boxes keep
						// overlapping.
						contacts.Remove((own, c));
					} else if (contacts.Add((own, c))) {
						Collision toBody = new Collision();
						toBody.collider = c;
						Collision toOther = new Collision();
						toOther.collider = own;
						Engine.Send(go, "OnCollisionEnter", toBody);
						Engine.Send(c.gameObject, "OnCollisionEnter", toOther);
					}
				}
			}

			foreach ((Collider, Collider) pair in new List<(Collider, Collider)>(inside)) {
				Collider mover = pair.Item1, trigger = pair.Item2;
				if (!mover.Live || !trigger.Live) {
					inside.Remove(pair);
				} else if (!Overlap(mover.Min(), mover.Max(), trigger.Min(), trigger.Max())) {
					inside.Remove(pair);
					Engine.Send(trigger.gameObject, "OnTriggerExit", mover);
					Engine.Send(mover.gameObject, "OnTriggerExit", trigger);
				}
			}
			List<Collider> all = Colliders();
			foreach (Collider mover in all) {
				if (mover.isTrigger || !(mover is CharacterController || mover.GetComponent<Rigidbody>() != null))
					continue;
				foreach (Collider trigger in all) {
					if (!trigger.isTrigger || trigger.IsPartOf(mover.gameObject) || !mover.Live || !trigger.Live)
						continue;
					// Only entry and exit are reported here; Unity also sends OnTriggerStay on
					// each physics step while the two colliders still overlap.
					if (Overlap(mover.Min(), mover.Max(), trigger.Min(), trigger.Max()) && inside.Add((mover, trigger))) {
						Engine.Send(trigger.gameObject, "OnTriggerEnter", mover);
						Engine.Send(mover.gameObject, "OnTriggerEnter", trigger);
					}
				}
			}
		}

		internal static List<Collider> Colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).Live)
						all.Add((Collider)c);
			return all;
		}

		internal static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		internal static void SetAxis(ref Vector3 v, int axis, float value)
		{
			if (axis == 0)
				v.x = value;
			else if (axis == 1)
				v.y = value;
			else
				v.z = value;
		}

		internal static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
		{
			const float e = 1e-4f;
			for (int a = 0; a < 3; a++)
				if (Axis(aMin, a) >= Axis(bMax, a) - e || Axis(aMax, a) <= Axis(bMin, a) + e)
					return false;
			return true;
		}

		internal static Vector3 Closest(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}

		static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float t)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0;
			for (int a = 0; a < 3; a++) {
				float o = Axis(ray.origin, a), d = Axis(ray.direction, a), lo = Axis(min, a), hi = Axis(max, a);
				if (Math.Abs(d) < 1e-8f) {
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far && near >= 0;
		}
	}
}
