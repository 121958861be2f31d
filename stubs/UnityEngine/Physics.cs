// Stand-in for Unity's physics (UnityEngine), plain: rigidbodies integrate forces and velocities in
// FixedUpdate; colliders are tested as spheres from their size (swept along the step so fast
// bullets do not pass through), and a new overlap sends OnCollisionEnter to both objects.
// Joints are in Joints.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		internal Vector3 m_force, m_torque, m_lastPos;
		internal bool m_hasLast;
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: m_force += f / mass; break;
				case ForceMode.Acceleration: m_force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
		public void AddTorque(Vector3 t) { AddTorque(t, ForceMode.Force); }
		public void AddTorque(Vector3 t, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				// In this stub, a Force-mode torque is divided by mass, unlike Unity, which
				// divides torque by the body's inertia tensor.
				case ForceMode.Force: m_torque += t / mass; break;
				case ForceMode.Acceleration: m_torque += t; break;
				case ForceMode.Impulse: angularVelocity += t / mass; break;
				default: angularVelocity += t; break;
			}
		}
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		/// the radius the stand-in tests with, before the object's scale
		public float radius = 0.5f;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
	}
	public partial class SphereCollider : Collider { }

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public partial class Joint : Component
	{
		public Rigidbody connectedBody;
	}
	public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }
	public partial class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> s_touching = new HashSet<long>();

		static List<Collider> Colliders()
		{
			var l = new List<Collider>();
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>()) if (c.enabled) l.Add(c);
			}
			return l;
		}

		internal static void Simulate(float dt)
		{
			var moved = new Dictionary<Rigidbody, Vector3>();
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb == null) continue;
				Vector3 start = go.transform.position;
				if (!rb.isKinematic)
				{
					rb.velocity += (rb.m_force + (rb.useGravity ? gravity : Vector3.zero)) * dt;
					rb.angularVelocity += rb.m_torque * dt;
					if (rb.angularDrag > 0f) rb.angularVelocity *= Mathf.Max(0f, 1f - rb.angularDrag * dt);
					// In this stub, a body moves by its velocity with no linear drag and no
					// contact response, so overlapping colliders pass through each other, unlike
					// Unity, which applies drag and pushes colliding bodies apart.
					go.transform.position = start + rb.velocity * dt;
					float w = rb.angularVelocity.magnitude;
					if (w > 0f)
						go.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity / w) * go.transform.rotation;
				}
				foreach (Joint j in go.GetComponents<Joint>()) j.Hold(rb);
				rb.m_force = rb.m_torque = Vector3.zero;
				moved[rb] = rb.m_hasLast ? rb.m_lastPos : start;
				rb.m_lastPos = go.transform.position;
				rb.m_hasLast = true;
			}
			Collide(moved);
		}

		static void Collide(Dictionary<Rigidbody, Vector3> from)
		{
			List<Collider> cols = Colliders();
			// each collider's body, sphere and sweep, worked out once for all pairs
			int n = cols.Count;
			var rbs = new Rigidbody[n];
			var pos0 = new Vector3[n];
			var pos1 = new Vector3[n];
			var rad = new float[n];
			for (int i = 0; i < n; ++i)
			{
				rbs[i] = cols[i].attachedRigidbody;
				pos1[i] = cols[i].transform.position;
				pos0[i] = Start(pos1[i], rbs[i], from);
				rad[i] = cols[i].WorldRadius;
			}
			var now = new HashSet<long>();
			var hits = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < n; ++i)
				for (int j = i + 1; j < n; ++j)
				{
					Rigidbody ra = rbs[i], rb = rbs[j];
					// In this stub, a pair counts when either collider has a rigidbody, even a
					// kinematic one, unlike Unity, which sends collision messages only when at
					// least one of the two bodies is non-kinematic.
					if ((object)ra == null && (object)rb == null) continue;
					if ((object)ra == rb) continue;
					if (!Overlap(pos0[i] - pos0[j], pos1[i] - pos1[j], rad[i] + rad[j])) continue;
					Collider a = cols[i], b = cols[j];
					long key = ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
					now.Add(key);
					if (!s_touching.Contains(key)) hits.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			s_touching.Clear();
			s_touching.UnionWith(now);
			foreach (var h in hits)
			{
				Send(h.Key, h.Value);
				Send(h.Value, h.Key);
			}
		}
		static Vector3 Start(Vector3 p, Rigidbody r, Dictionary<Rigidbody, Vector3> from)
		{
			if ((object)r != null && from.TryGetValue(r, out Vector3 p0)) return p + (p0 - r.transform.position);
			return p;
		}
		static bool Overlap(Vector3 p0, Vector3 p1, float r)
		{
			// relative motion of a against b during the step, as a segment against b's sphere
			Vector3 d = p1 - p0;
			float len2 = d.sqrMagnitude;
			float t = len2 > 0f ? Mathf.Clamp01(-Vector3.Dot(p0, d) / len2) : 0f;
			return (p0 + d * t).sqrMagnitude <= r * r;
		}
		static void Send(Collider self, Collider other)
		{
			if (self == null || other == null) return;
			Rigidbody rs = self.attachedRigidbody;
			var col = new Collision { collider = other };
			var targets = new List<GameObject> { self.gameObject };
			if (rs != null && rs.gameObject != self.gameObject) targets.Add(rs.gameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && !mb.m_destroyed && mb.m_awoken) Engine.Call(mb, "OnCollisionEnter", col);
		}

	}
}
