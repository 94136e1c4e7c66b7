// Stand-in for the Unity engine: physics (colliders, rays cast against collider boxes, CharacterController.Move).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class PhysicMaterial : Object {
	}

	public abstract class Collider : Component {
		internal static readonly List<Collider> all = new List<Collider>();
		public Collider() { lock (all) all.Add(this); }
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		PhysicMaterial m_material;
		public PhysicMaterial sharedMaterial { get { return m_material; } set { m_material = value; } }
		/// <summary>
		/// The getter hands back the shared material itself and makes a new one only when none is
		/// set; Unity's material getter instead gives this collider its own copy of a shared
		/// material, so edits made through it do not reach other colliders.
		/// </summary>
		public PhysicMaterial material { get { return m_material ?? (m_material = new PhysicMaterial()); } set { m_material = value; } }
		internal bool live { get { return this != null && gameObject != null && enabled && gameObject.activeInHierarchy; } }
		internal bool solid { get { Vector3 c, h; return live && LocalBox(out c, out h); } }
		// The collider's box in its own (unscaled local) space; an empty box for a bare Collider.
		internal virtual bool LocalBox(out Vector3 center, out Vector3 half) { center = half = Vector3.zero; return false; }
		internal virtual bool AxisAligned { get { return false; } }
		public Bounds bounds {
			get {
				Vector3 c, h;
				if (!LocalBox(out c, out h)) return new Bounds(transform.position, Vector3.zero);
				Quaternion r = transform.rotation; Vector3 s = transform.lossyScale;
				c = Vector3.Scale(c, s); h = Vector3.Scale(h, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				if (AxisAligned) r = Quaternion.identity;
				Vector3 ax = r * Vector3.right * h.x, ay = r * Vector3.up * h.y, az = r * Vector3.forward * h.z;
				var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(transform.position + transform.rotation * c, ext * 2f);
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			return live && Physics.Hit(this, ray.origin, ray.direction, maxDistance, ref hitInfo);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override bool LocalBox(out Vector3 c, out Vector3 h) { c = center; h = size * 0.5f; return true; }
	}
	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override bool AxisAligned { get { return true; } }
		/// <summary>
		/// In bounds, each axis of this box is scaled by its own lossyScale component, so radius
		/// 0.5 under scale (2, 1, 1) gives half extents (1, 0.5, 0.5); Unity scales a sphere's
		/// radius by the largest absolute scale component.
		/// </summary>
		internal override bool LocalBox(out Vector3 c, out Vector3 h) { c = center; h = Vector3.one * radius; return true; }
	}
	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }
		internal override bool LocalBox(out Vector3 c, out Vector3 h) {
			c = h = Vector3.zero; if (sharedMesh == null) return false;
			c = sharedMesh.bounds.center; h = sharedMesh.bounds.extents; return true;
		}
	}

	public class CharacterController : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float stepOffset { get; set; } = 0.3f;
		public float skinWidth { get; set; } = 0.08f;
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		internal override bool AxisAligned { get { return true; } }
		internal override bool LocalBox(out Vector3 c, out Vector3 h) {
			c = center; h = new Vector3(radius, Math.Max(radius, height * 0.5f), radius); return true;
		}
		// Moves by the motion; when it moves down (or not up) onto a solid collider below its feet, it stands on it.
		public CollisionFlags Move(Vector3 motion) {
			var tf = transform; Vector3 start = tf.position, target = start + motion;
			// CollisionFlags.Above is never set here, while Unity sets it when the top of the
			// controller hits something during an upward move.
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y <= 0f) {
				float scaleY = Math.Abs(tf.lossyScale.y);
				float foot = (center.y - Math.Max(radius, height * 0.5f)) * scaleY;
				float lift = stepOffset + skinWidth;
				Vector3 from = new Vector3(target.x, target.y + foot + lift - motion.y, target.z);
				RaycastHit hit = new RaycastHit(), best = new RaycastHit(); bool found = false;
				float reach = lift - motion.y + skinWidth;
				lock (all) foreach (var c in all.ToArray()) {
					if (c == this || !c.live || Below(c.transform, tf) || !Physics.LayersMeet(gameObject.layer, c.gameObject.layer)) continue;
					if (Physics.Hit(c, from, Vector3.down, reach, ref hit) && (!found || hit.distance < best.distance)) { best = hit; found = true; }
				}
				if (found) { target.y = best.point.y - foot; flags |= CollisionFlags.Below; }
			}
			// A solid collider met above the step height stops the sideways motion.
			Bounds box = bounds; box.center += target - start;
			box.SetMinMax(box.min + Vector3.up * stepOffset, box.max);
			lock (all) foreach (var c in all.ToArray()) {
				if (c == this || c.isTrigger || !c.solid || Below(c.transform, tf) || !Physics.LayersMeet(gameObject.layer, c.gameObject.layer) || !Physics.Meet(box, c.bounds)) continue;
				// The whole horizontal part of the motion is dropped here, while Unity's
				// controller slides along the obstacle.
				target.x = start.x; target.z = start.z; flags |= CollisionFlags.Sides; break;
			}
			tf.position = target;
			collisionFlags = flags;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (target - start) / dt : Vector3.zero;
			return flags;
		}
		internal static bool Below(Transform t, Transform root) { for (; t != null; t = t.parent) if (t == root) return true; return false; }
	}

	public class Rigidbody : Component {
		/// <summary>
		/// Nothing moves a Rigidbody here: velocity is only stored and gravity never applies,
		/// unlike Unity, where the physics step moves a non-kinematic body.
		/// </summary>
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// Ray against one collider's box: exact for a box, its world bounds for the other shapes.
		internal static bool Hit(Collider c, Vector3 origin, Vector3 dir, float maxDistance, ref RaycastHit hit) {
			Vector3 lc, lh;
			if (!c.LocalBox(out lc, out lh)) return false;
			dir = dir.normalized;
			Vector3 o, d, s, ctr;
			Quaternion r = Quaternion.identity;
			if (c is BoxCollider) {
				var tf = c.transform; r = tf.rotation; s = tf.lossyScale; var inv = Quaternion.Inverse(r);
				if (s.x == 0f || s.y == 0f || s.z == 0f) return false;
				o = inv * (origin - tf.position); d = inv * dir;
				o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z); d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z); ctr = lc;
			} else {
				var b = c.bounds; o = origin; d = dir; ctr = b.center; lh = b.extents; s = Vector3.one;
			}
			float tmin = 0f, tmax = maxDistance; int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++) {
				float lo = ctr[i] - lh[i], hi = ctr[i] + lh[i];
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], n = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; n = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = n; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			{ var ln = Vector3.zero; ln[axis] = sign / s[axis]; hit.normal = (r * ln).normalized; }
			hit.distance = tmin; hit.point = origin + dir * tmin; hit.collider = c;
			return true;
		}

		// The project's collision matrix, which the scripts don't hold: a ghost car's layer (CarGhost1-8) meets the road
		// alone, so ghosts pass through the player's car and each other.
		static readonly int s_road = LayerMask.NameToLayer("RoadAndCollider");
		static readonly int s_ghosts = GhostLayers();
		static int GhostLayers() { int m = 0; for (int i = 1; i <= 8; i++) m |= 1 << LayerMask.NameToLayer("CarGhost" + i); return m; }
		internal static bool LayersMeet(int a, int b) {
			bool ghostA = (s_ghosts & 1 << a) != 0, ghostB = (s_ghosts & 1 << b) != 0;
			return !ghostA && !ghostB || (ghostA ? b : a) == s_road;
		}

		internal static bool Meet(Bounds a, Bounds b) {
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// Trigger messages, once a frame: a moving collider (a CharacterController, or one on an object with a
		// Rigidbody) and a collider where either is a trigger, whose bounds meet: OnTriggerEnter, then OnTriggerStay
		// each frame, then OnTriggerExit, sent to the scripts of both objects with the other collider.
		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();
		internal static void Step() {
			Collider[] list;
			lock (Collider.all) { Collider.all.RemoveAll(c => c == null); list = Collider.all.ToArray(); }
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (var m in list) {
				if (!m.solid || !(m is CharacterController || m.gameObject.m_components.Exists(x => x is Rigidbody))) continue;
				Bounds mb = m.bounds;
				foreach (var o in list)
					if (o != m && (o.isTrigger || m.isTrigger) && o.solid && !CharacterController.Below(o.transform, m.transform)
						&& !CharacterController.Below(m.transform, o.transform) && !now.Contains(new KeyValuePair<Collider, Collider>(o, m)) && Meet(mb, o.bounds))
						now.Add(new KeyValuePair<Collider, Collider>(m, o));
			}
			var was = s_touching; s_touching = now;
			foreach (var p in now) if (p.Key.live && p.Value.live) Tell(p, was.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in was) if (!now.Contains(p) && p.Key != null && p.Value != null) Tell(p, "OnTriggerExit");
		}
		static void Tell(KeyValuePair<Collider, Collider> p, string message) {
			foreach (var c in p.Value.gameObject.m_components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, message, p.Key, true);
			foreach (var c in p.Key.gameObject.m_components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, message, p.Value, true);
		}

		// Triggers are hit too, as the engine does by default.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit(); bool found = false; var hit = new RaycastHit();
			Collider[] list;
			lock (Collider.all) { Collider.all.RemoveAll(c => c == null); list = Collider.all.ToArray(); }
			foreach (var c in list) {
				if (!c.live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (Hit(c, origin, direction, maxDistance, ref hit) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
	}
}
