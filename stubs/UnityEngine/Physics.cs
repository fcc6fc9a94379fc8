// Stand-in for the Unity engine's physics (Rigidbody moved by its velocity each fixed step; colliders as world boxes that send trigger and collision messages when they overlap, and that rays and sphere casts hit; no solver); Unity is not available here.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Collider collider { get; internal set; }
		// As in Unity: the hit body's object when it has a Rigidbody, else the collider's.
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
		public ContactPoint[] contacts { get; internal set; }
		public Collision() { contacts = new ContactPoint[0]; }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Rigidbody : Component
	{
		internal static List<Rigidbody> s_All = new List<Rigidbody>();
		bool m_Sleeping;
		Vector3 m_Velocity, m_AngularVelocity;

		public Rigidbody() { s_All.Add(this); mass = 1f; angularDrag = 0.05f; useGravity = true; maxAngularVelocity = 7f; }

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; if (value != Vector3.zero) m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; if (value != Vector3.zero) m_Sleeping = false; } }
		public float mass { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public bool useGravity { get; set; }
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public float maxAngularVelocity { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		static Vector3 Change(Vector3 f, ForceMode mode, float mass)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / mass);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode, mass); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }

		internal void Step(float dt)
		{
			if (isKinematic || m_Sleeping) return;
			ConstantForce cf = GetComponent<ConstantForce>();
			if (cf != null)
			{
				AddForce(cf.force, ForceMode.Force);
				AddRelativeForce(cf.relativeForce, ForceMode.Force);
				AddTorque(cf.torque, ForceMode.Force);
				AddRelativeTorque(cf.relativeTorque, ForceMode.Force);
			}
			RigidbodyConstraints c = constraints;
			Vector3 v = m_Velocity * Mathf.Clamp01(1f - drag * dt);
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			m_Velocity = v;
			Vector3 w = m_AngularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			m_AngularVelocity = w;
			Transform t = transform;
			if (v != Vector3.zero) t.position = t.position + v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force { get; set; }
		public Vector3 relativeForce { get; set; }
		public Vector3 torque { get; set; }
		public Vector3 relativeTorque { get; set; }
	}

	public class Collider : Component
	{
		internal static List<Collider> s_All = new List<Collider>();
		bool m_Enabled = true;

		public Collider() { s_All.Add(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		// The Rigidbody on this object or on the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		// The collider's own box in local space.
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }
		// The world box: the corners of the local box through the transform.
		public virtual Bounds bounds
		{
			get
			{
				Bounds l = LocalBox;
				Vector3 lo = l.min, hi = l.max;
				Bounds w = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					w.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				return w;
			}
		}
		internal bool Live { get { return !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.Cast(this, ray.origin, ray.direction, 0f, maxDistance, out hitInfo); }
	}

	public class BoxCollider : Collider
	{
		public BoxCollider() { size = Vector3.one; }
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public SphereCollider() { radius = 0.5f; }
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))) * 2f;
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public CapsuleCollider() { radius = 0.5f; height = 2f; direction = 1; }
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		// The capsule's axis: 0 x, 1 y, 2 z.
		public int direction { get; set; }
		internal override Bounds LocalBox
		{
			get
			{
				float d = radius * 2f, h = Mathf.Max(height, d);
				return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
			}
		}
	}

	// Its mesh is not here: it fills the unit cube (-0.5..0.5) of its transform, which the builder scales to the mesh's size.
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }
		internal override Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<int> s_IgnoredLayerPairs = new HashSet<int>();
		// The collider pairs that overlapped at the last fixed step.
		static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();

		// Moves every awake, non-kinematic rigidbody of an active object by its velocity, then sends the contact messages.
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in s_All())
				if (rb.gameObject.activeInHierarchy) rb.Step(dt);
			Contacts();
		}
		internal static void Reset() { s_IgnoredLayerPairs.Clear(); s_Touching.Clear(); }
		static Rigidbody[] s_All()
		{
			Rigidbody.s_All.RemoveAll(r => r.m_Destroyed);
			return Rigidbody.s_All.ToArray();
		}
		static Collider[] Live()
		{
			Collider.s_All.RemoveAll(c => c.m_Destroyed);
			return Collider.s_All.FindAll(c => c.Live).ToArray();
		}

		// Two colliders meet when their boxes overlap: not of one body, not on layers set to ignore each other, and at least
		// one with a Rigidbody (a non-kinematic one for collisions). A new overlap sends Enter, an ended one Exit (none when
		// a collider is gone or switched off).
		static void Contacts()
		{
			Collider[] all = Live();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (!Meet(a, b) || !Overlap(a.bounds, b.bounds)) continue;
					long key = (long)Mathf.Min(a.m_InstanceID, b.m_InstanceID) << 32 | (uint)Mathf.Max(a.m_InstanceID, b.m_InstanceID);
					now[key] = new[] { a, b };
					if (!s_Touching.ContainsKey(key)) entered.Add(now[key]);
				}
			List<Collider[]> exited = new List<Collider[]>();
			foreach (KeyValuePair<long, Collider[]> p in s_Touching)
				if (!now.ContainsKey(p.Key) && p.Value[0].Live && p.Value[1].Live) exited.Add(p.Value);
			s_Touching = now;
			foreach (Collider[] p in exited) Touch(p[0], p[1], "Exit");
			foreach (Collider[] p in entered) Touch(p[0], p[1], "Enter");
		}

		static bool Meet(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (ra == null && rb == null || ra == rb) return false;
			if (s_IgnoredLayerPairs.Contains(Mathf.Min(a.gameObject.layer, b.gameObject.layer) * 32 + Mathf.Max(a.gameObject.layer, b.gameObject.layer))) return false;
			if (a.isTrigger || b.isTrigger) return true;
			return ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		static void Touch(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Tell(a, "OnTrigger" + phase, b);
				Tell(b, "OnTrigger" + phase, a);
				return;
			}
			Collision ab = Hit(a, b), ba = Hit(b, a);
			if (phase == "Enter") Bounce(a.attachedRigidbody, b.attachedRigidbody, ab.contacts[0].normal);
			Tell(a, "OnCollision" + phase, ab);
			Tell(b, "OnCollision" + phase, ba);
		}

		// Two moving bodies meeting exchange momentum along the contact normal n (pointing from b to a), as an elastic hit,
		// when they approach each other; with a kinematic or missing body nothing changes.
		static void Bounce(Rigidbody a, Rigidbody b, Vector3 n)
		{
			if (a == null || b == null || a.isKinematic || b.isKinematic) return;
			float closing = Vector3.Dot(b.velocity - a.velocity, n);
			if (closing <= 0f) return;
			float wa = 1f / a.mass, wb = 1f / b.mass, j = 2f * closing / (wa + wb);
			a.velocity += n * (j * wa);
			b.velocity -= n * (j * wb);
		}

		// As Unity does, a collider's messages go to its object's scripts and to those of its Rigidbody's object.
		static void Tell(Collider c, string message, object arg)
		{
			if (!c.Live) return;
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			Messages.SendToObject(go, message, arg);
			if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) Messages.SendToObject(rb.gameObject, message, arg);
		}

		// What self learns of other: its collider and body, their velocity relative to self's, and one contact at the middle
		// of the overlap whose normal points from other to self along the axis of least overlap.
		static Collision Hit(Collider self, Collider other)
		{
			Bounds s = self.bounds, o = other.bounds;
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max), over = hi - lo, d = s.center - o.center;
			Vector3 n = over.x <= over.y && over.x <= over.z ? new Vector3(Mathf.Sign(d.x), 0f, 0f)
				: over.y <= over.z ? new Vector3(0f, Mathf.Sign(d.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(d.z));
			Collision c = new Collision();
			c.collider = other;
			c.rigidbody = ro;
			c.relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero);
			c.contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = n } };
			return c;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		// A sphere of the radius (a ray when 0) sent from origin along direction against the collider's box: where it first
		// touches within maxDistance. One that starts inside the box does not hit it, as in Unity.
		internal static bool Cast(Collider c, Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds box = c.bounds;
			box = new Bounds(box.center, box.max - box.min + Vector3.one * (radius * 2f));
			Vector3 dir = direction.normalized, lo = box.min, hi = box.max, normal = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = Axis(origin, i), d = Axis(dir, i);
				if (Mathf.Abs(d) < 1E-08f)
				{
					if (o < Axis(lo, i) || o > Axis(hi, i)) return false;
					continue;
				}
				float t1 = (Axis(lo, i) - o) / d, t2 = (Axis(hi, i) - o) / d;
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					normal = new Vector3(i == 0 ? -Mathf.Sign(d) : 0f, i == 1 ? -Mathf.Sign(d) : 0f, i == 2 ? -Mathf.Sign(d) : 0f);
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0f || near > maxDistance) return false;
			hit.m_Collider = c;
			hit.distance = near;
			hit.normal = normal;
			hit.point = origin + dir * near - normal * radius;
			return true;
		}

		// Every hit of live colliders on the mask's layers (triggers too, as Unity's queries hit them by default).
		static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			RaycastHit hit;
			foreach (Collider c in Live())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Cast(c, origin, direction, radius, maxDistance, out hit)) hits.Add(hit);
			return hits;
		}
		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			foreach (RaycastHit h in hits) if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			return hits.Count > 0;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
			if (ignore) s_IgnoredLayerPairs.Add(key); else s_IgnoredLayerPairs.Remove(key);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Nearest(CastAll(origin, direction, 0f, maxDistance, layerMask), out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return CastAll(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray(); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Nearest(CastAll(ray.origin, ray.direction, radius, maxDistance, layerMask), out hitInfo); }
		// Whether a sphere overlaps the box of a live collider on the mask's layers.
		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if ((Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).sqrMagnitude <= radius * radius) return true;
			}
			return false;
		}
	}
}
