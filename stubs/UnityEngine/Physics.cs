// Stand-in for the Unity engine's physics (Rigidbody moved by its velocity each fixed step, colliders as data, ray and shape casts that hit nothing); Unity is not available here.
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
		public Collider collider { get { return m_Collider; } }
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
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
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
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public PhysicMaterial material { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
	}

	public class SphereCollider : Collider
	{
		public SphereCollider() { radius = 0.5f; }
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public override Bounds bounds { get { float r = radius * transform.lossyScale.x * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
	}

	public static class Physics
	{
		static HashSet<int> s_IgnoredLayerPairs = new HashSet<int>();

		// Moves every awake, non-kinematic rigidbody of an active object by its velocity (no colliders are simulated).
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in s_All())
				if (rb.gameObject.activeInHierarchy) rb.Step(dt);
		}
		static Rigidbody[] s_All()
		{
			Rigidbody.s_All.RemoveAll(r => r.m_Destroyed);
			return Rigidbody.s_All.ToArray();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
			if (ignore) s_IgnoredLayerPairs.Add(key); else s_IgnoredLayerPairs.Remove(key);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return false; }
	}
}
