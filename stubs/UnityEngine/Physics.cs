// Stand-in for UnityEngine (Unity 4.6 API): physics data holders (nothing is simulated; the host delivers collisions).
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds { get { return WorldBounds(); } }
		/// <summary>
		/// The base collider's bounds are a zero-size box at the transform's position.
		/// </summary>
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// World-space axis-aligned box around a local box (center, size), using the transform's
		// position, rotation and the localScale of it and its parents.
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 s = new Vector3(1f, 1f, 1f);
			for (Transform t = transform; t != null; t = t.parent) { Vector3 l = t.localScale; s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z); }
			Quaternion r = transform.rotation;
			Vector3 c = transform.position + r * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			Vector3 ax = r * new Vector3(size.x * s.x, 0f, 0f), ay = r * new Vector3(0f, size.y * s.y, 0f), az = r * new Vector3(0f, 0f, size.z * s.z);
			return new Bounds(c, new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override Bounds WorldBounds() { return Box(center, size); }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds WorldBounds() { return Box(center, new Vector3(2f * radius, 2f * radius, 2f * radius)); }
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Bounds WorldBounds()
		{
			float d = 2f * radius, h = Mathf.Max(height, d);
			return Box(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public bool detectCollisions = true;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// This moves the transform at once. Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		// Forces change the velocity at once (there is no simulation step); kinematic bodies ignore them.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			float k = mode == ForceMode.VelocityChange ? 1f : mode == ForceMode.Impulse ? 1f / mass
				: mode == ForceMode.Acceleration ? Time.deltaTime : Time.deltaTime / mass;
			velocity = velocity + force * k;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		// A body at rest (speeds under Unity's default sleep thresholds) sleeps; Sleep stops it.
		public bool IsSleeping()
		{
			return velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z < 0.14f * 0.14f
				&& angularVelocity.x * angularVelocity.x + angularVelocity.y * angularVelocity.y + angularVelocity.z * angularVelocity.z < 0.14f * 0.14f;
		}
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		/// <summary>
		/// WakeUp does nothing here, while Unity wakes a sleeping body. IsSleeping here depends
		/// only on the two velocities.
		/// </summary>
		public void WakeUp() { }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	// Built by the host or a test and handed to OnCollisionEnter/Stay/Exit.
	public class Collision
	{
		GameObject _gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];

		public GameObject gameObject
		{
			get { return _gameObject != null ? _gameObject : collider != null ? collider.gameObject : rigidbody != null ? rigidbody.gameObject : null; }
			set { _gameObject = value; }
		}
		public Transform transform { get { var go = gameObject; return go != null ? go.transform : null; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public sealed class Physics
	{
		static readonly bool[,] _ignored = new bool[32, 32];

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { _ignored[layer1, layer2] = _ignored[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return _ignored[layer1, layer2]; }
		/// <summary>
		/// The body is empty, so the two colliders are never ignored. In Unity this call stops
		/// collisions between that pair.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

		/// <summary>
		/// Every Raycast overload here hits nothing and returns false, and the out overloads leave
		/// hitInfo at its default. Unity casts the ray against the colliders in the scene.
		/// </summary>
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5) { hitInfo = new RaycastHit(); return false; }
	}

	public struct LayerMask
	{
		// Layer names by index: Unity's built-in layers; the host may fill in the rest.
		public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layerNames, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] : ""; }
	}
}
