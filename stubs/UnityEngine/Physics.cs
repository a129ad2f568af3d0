// Stand-in for the Unity engine (not Unity's code): plain physics. Bodies move by their forces, velocity and
// gravity; shapes answer overlap and ray queries; contacts are not detected (the host sends the messages).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		/// <summary>
		/// Rotation constraints have no effect here, since the stub turns no body. Unity enforces
		/// them.
		/// </summary>
		public RigidbodyConstraints constraints;
		bool moving;
		Vector3 target;

		public Quaternion rotation { get { return transform.rotation; } }

		public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / mass); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			var d = transform.position - explosionPosition;
			if (d.magnitude < explosionRadius) { AddForce(d.normalized * explosionForce * (1 - d.magnitude / explosionRadius)); }
		}

		public void MovePosition(Vector3 position) { target = position; moving = true; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		/// <summary>
		/// The relative point is ignored and the linear velocity is returned. Unity adds the spin
		/// of the body at that point.
		/// </summary>
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return velocity; }

		internal void Step(float dt)
		{
			var p = transform.position;
			var next = p;
			if (moving)
			{
				if (dt > 0) { velocity = (target - p) / dt; }
				next = target;
				moving = false;
			}
			else
			{
				if (useGravity) { velocity += Physics.gravity * dt; }
				next += velocity * dt;
			}
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) { next.z = p.z; velocity.z = 0; }
			transform.position = next;
		}
	}

	public class PhysicMaterial
	{
		public float dynamicFriction = 0.6f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material = new PhysicMaterial();

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody>();
					if (body) { return body; }
				}
				return null;
			}
		}

		internal virtual float Distance(Vector3 p) { return float.MaxValue; }

		internal float MaxScale(bool withY)
		{
			var s = transform.lossyScale;
			return Mathf.Max(Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)), withY ? Mathf.Abs(s.y) : 0);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override float Distance(Vector3 p) { return Mathf.Max(0, Vector3.Distance(p, transform.TransformPoint(center)) - radius * MaxScale(true)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override float Distance(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p) - center;
			var h = size / 2;
			var c = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return Vector3.Distance(p, transform.TransformPoint(c + center));
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;

		internal override float Distance(Vector3 p)
		{
			var half = Vector3.up * Mathf.Max(0, height / 2 - radius);
			Vector3 a = transform.TransformPoint(half), ab = transform.TransformPoint(-half) - a;
			float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
			return Mathf.Max(0, Vector3.Distance(p, a + ab * t) - radius * MaxScale(false));
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }

		public ContactPoint(Vector3 point, Vector3 normal) : this() { this.point = point; this.normal = normal; }
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }

		public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }

		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static List<KeyValuePair<Collider, Collider>> ignored = new List<KeyValuePair<Collider, Collider>>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			ignored.RemoveAll(p => p.Key == collider1 && p.Value == collider2 || p.Key == collider2 && p.Value == collider1);
			if (ignore) { ignored.Add(new KeyValuePair<Collider, Collider>(collider1, collider2)); }
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return ignored.Exists(p => p.Key == collider1 && p.Value == collider2 || p.Key == collider2 && p.Value == collider1);
		}

		static List<Collider> Colliders(int layerMask)
		{
			var found = new List<Collider>();
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) { continue; }
				foreach (var c in go.components)
				{
					var col = c as Collider;
					if (col && col.enabled) { found.Add(col); }
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~4)
		{
			return Colliders(layerMask).FindAll(c => c.Distance(position) <= radius).ToArray();
		}

		// The distance to a convex shape along a ray is convex: find its least value, then the first point at 0.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (var c in Colliders(layerMask))
			{
				if (c.Distance(ray.origin) <= 1e-4f) { continue; }
				float lo = 0, hi = maxDistance;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
					if (c.Distance(ray.GetPoint(m1)) <= c.Distance(ray.GetPoint(m2))) { hi = m2; } else { lo = m1; }
				}
				if (c.Distance(ray.GetPoint(lo)) > 1e-4f) { continue; }
				float a = 0, b = lo;
				for (int i = 0; i < 40; i++)
				{
					float m = (a + b) / 2;
					if (c.Distance(ray.GetPoint(m)) > 1e-4f) { a = m; } else { b = m; }
				}
				if (b < best)
				{
					best = b;
					hitInfo.point = ray.GetPoint(b);
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public struct LayerMask
	{
		static List<string> layers;

		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				layers = new List<string>();
				bool inList = false;
				// Layers are read once from ProjectSettings/TagManager.asset beside the
				// executable, and File.ReadAllLines throws if that file is missing. Unity reads
				// them from its own project settings.
				foreach (var line in File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
				{
					var l = line.Trim();
					if (inList && l.StartsWith("-")) { layers.Add(l.Substring(1).Trim()); }
					else { inList = l == "layers:"; }
				}
			}
			return layerName.Length == 0 ? -1 : layers.IndexOf(layerName);
		}
	}

	public enum ConfigurableJointMotion { Locked, Limited }

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion;
		public SoftJointLimit linearLimit;
	}
}
