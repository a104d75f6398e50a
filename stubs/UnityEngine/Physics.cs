// Stand-in for Unity's physics (Unity is not here): plain rigid bodies on axis-aligned box colliders,
// push-out contacts without friction or spin, trigger/collision messages, ray and sphere queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each step runs in a fixed order: wheels add their drive and brake changes, then each awake
	/// non-kinematic body integrates its accumulated changes and gravity, and only then are
	/// collider boxes read and overlapping bodies pushed apart, so contacts see the moved
	/// positions. Overlapping pairs are keyed by instance ID and compared with the set kept in
	/// touching from the previous step. That comparison yields the enter, stay and exit messages,
	/// sent through SendMessage to the collider's object and to its body's object. Ray and sphere
	/// queries read the active colliders at call time.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public struct JointSpring { public float spring; public float damper; public float targetPosition; }
	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
		/// <summary>
		/// Always 0 in this stub, whereas Unity reports the distance between the two shapes at this
		/// contact point.
		/// </summary>
		public float separation { get { return 0f; } }
	}

	/// <summary>What a collision message carries, seen from the receiver: the other collider and its body.</summary>
	public class Collision
	{
		internal Vector3 m_RelativeVelocity;
		internal Collider m_Collider;
		/// <summary>
		/// Enter and stay messages get exactly one point here, the centre of the overlap of the two
		/// boxes, while exit messages keep this empty array; Unity can report several contact
		/// points for one collision.
		/// </summary>
		internal ContactPoint[] m_Contacts = new ContactPoint[0];
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
		public GameObject gameObject { get { var t = transform; return t != null ? t.gameObject : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		/// <summary>
		/// Always zero in this stub, whereas Unity reports the total impulse applied to resolve the
		/// contact; the push-out in step never records one.
		/// </summary>
		public Vector3 impulse { get { return Vector3.zero; } }
	}

	public struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 forwardDir { get; set; }
		public Vector3 sidewaysDir { get; set; }
		public float force { get; set; }
		public float forwardSlip { get; set; }
		public float sidewaysSlip { get; set; }
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		const float Skin = 0.01f;   // how close two boxes count as touching

		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = defaultGravity;
		public static bool queriesHitTriggers = true;

		internal static int stepCount;
		// Pairs that overlapped after the last step, and whether they were a trigger pair.
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static void reset()
		{
			gravity = defaultGravity;
			queriesHitTriggers = true;
			touching = new Dictionary<(Collider, Collider), bool>();
			stepCount = 0;
		}

		// ---- what takes part ----
		internal static bool takesPart(Collider c)
		{
			return !ReferenceEquals(c, null) && !c.destroyed && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
		}

		static List<Collider> activeColliders()
		{
			var list = new List<Collider>();
			foreach (var go in Runtime.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var comp in go.components) if (comp is Collider c && !c.destroyed && c.enabled) list.Add(c);
			}
			return list;
		}

		static List<Rigidbody> activeBodies()
		{
			var list = new List<Rigidbody>();
			foreach (var go in Runtime.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var comp in go.components) if (comp is Rigidbody rb && !rb.destroyed) list.Add(rb);
			}
			return list;
		}

		// ---- queries ----
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = cast(origin, direction, maxDistance, layerMask, hitsTriggers(queryTriggerInteraction), null);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return cast(origin, direction, maxDistance, layerMask, hitsTriggers(queryTriggerInteraction), null).ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		/// <summary>Colliders whose box the sphere touches, nearest first.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			bool triggers = hitsTriggers(queryTriggerInteraction);
			var found = new List<KeyValuePair<float, Collider>>();
			foreach (var c in activeColliders())
			{
				if (c is WheelCollider || (c.isTrigger && !triggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds;
				var d = position - Vector3.Min(Vector3.Max(position, b.min), b.max);
				if (d.sqrMagnitude <= radius * radius) found.Add(new KeyValuePair<float, Collider>(d.sqrMagnitude, c));
			}
			return found.OrderBy(kv => kv.Key).Select(kv => kv.Value).ToArray();
		}

		static bool hitsTriggers(QueryTriggerInteraction q)
		{
			return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
		}

		internal static List<RaycastHit> cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool triggers, Func<Collider, bool> skip)
		{
			var hits = new List<RaycastHit>();
			float len = direction.magnitude;
			if (len < 1e-9f) return hits;
			var dir = direction / len;
			foreach (var c in activeColliders())
			{
				if (c is WheelCollider || (c.isTrigger && !triggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (skip != null && skip(c)) continue;
				float t; Vector3 n;
				if (slab(c.bounds, origin, dir, out t, out n) && t <= maxDistance)
					hits.Add(new RaycastHit { m_Collider = c, point = origin + dir * t, normal = n, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		// Ray against a box; a ray that starts inside the box does not hit it (as in Unity).
		static bool slab(Bounds b, Vector3 o, Vector3 d, out float tHit, out Vector3 normal)
		{
			tHit = 0f; normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
			int axis = -1;
			Vector3 mn = b.min, mx = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;
			tHit = tmin;
			normal[axis] = sign;
			return true;
		}

		// Overlap of box a with box b: the smallest push (depth along normal, pointing from b to a) that
		// separates them. Overlap counts from -skin on every axis.
		static bool overlap(Bounds a, Bounds b, float skin, out Vector3 normal, out float depth)
		{
			normal = Vector3.zero; depth = float.PositiveInfinity;
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			int axis = 0; float sign = 1f;
			for (int i = 0; i < 3; i++)
			{
				float o1 = amax[i] - bmin[i], o2 = bmax[i] - amin[i];
				if (o1 <= -skin || o2 <= -skin) return false;
				float d = Math.Min(o1, o2);
				if (d < depth) { depth = d; axis = i; sign = o1 < o2 ? -1f : 1f; }
			}
			normal[axis] = sign;
			return true;
		}

		// ---- the fixed step ----
		sealed class Entry { public Collider c; public Rigidbody body; public Bounds b; }

		internal static void step(float dt)
		{
			stepCount++;
			var bodies = activeBodies();
			var colliders = activeColliders();

			// wheels drive and brake their bodies
			foreach (var c in colliders)
				if (c is WheelCollider wc && !wc.destroyed) wc.drive(dt);

			// integrate
			foreach (var rb in bodies)
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				if (!rb.isKinematic && !rb.sleeping) rb.integrate(dt);
				rb.linAcc = Vector3.zero; rb.angAcc = Vector3.zero;
			}

			// boxes after the move
			var entries = new List<Entry>();
			foreach (var c in colliders)
			{
				if (c is WheelCollider || !takesPart(c)) continue;
				var body = c.attachedRigidbody;
				if (body != null && !body.detectCollisions) continue;
				entries.Add(new Entry { c = c, body = body, b = c.bounds });
			}
			var preVelocity = new Dictionary<Rigidbody, Vector3>();
			foreach (var e in entries) if (e.body != null) preVelocity[e.body] = e.body.velocityValue;

			// push moving bodies out of what they overlap
			foreach (var rb in bodies)
			{
				if (rb.destroyed || rb.isKinematic || rb.sleeping || !rb.detectCollisions || !rb.gameObject.activeInHierarchy) continue;
				foreach (var a in entries)
				{
					if (a.body != rb || a.c.isTrigger) continue;
					foreach (var b in entries)
					{
						if (b.body == rb || b.c.isTrigger || a.body != rb) continue;
						Vector3 n; float depth;
						if (!overlap(a.b, b.b, 0f, out n, out depth) || depth <= 1e-6f) continue;
						bool dynamic = b.body != null && !b.body.isKinematic;
						if (!dynamic)
						{
							move(rb, n * depth, entries);
							float vn = Vector3.Dot(rb.velocityValue, n);
							if (vn < 0f) rb.velocityValue -= n * vn;
						}
						else
						{
							var other = b.body;
							float ma = Math.Max(rb.mass, 1e-7f), mb = Math.Max(other.mass, 1e-7f);
							move(rb, n * (depth * mb / (ma + mb)), entries);
							move(other, -n * (depth * ma / (ma + mb)), entries);
							float vrel = Vector3.Dot(rb.velocityValue - other.velocityValue, n);
							if (vrel < 0f)
							{
								float j = -vrel / (1f / ma + 1f / mb);
								rb.velocityValue += n * (j / ma);
								other.velocityValue -= n * (j / mb);
							}
							other.sleeping = false;
						}
					}
				}
			}

			// contacts and their messages
			var now = new Dictionary<(Collider, Collider), bool>();
			var enters = new List<(Entry, Entry, Vector3, Vector3, bool)>();
			var stays = new List<(Entry, Entry, Vector3, Vector3)>();
			for (int i = 0; i < entries.Count; i++)
				for (int k = i + 1; k < entries.Count; k++)
				{
					var a = entries[i]; var b = entries[k];
					if (a.body == null && b.body == null) continue;
					if (a.body != null && a.body == b.body) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && !isDynamic(a.body) && !isDynamic(b.body)) continue;
					Vector3 n; float depth;
					if (!overlap(a.b, b.b, trigger ? 0f : Skin, out n, out depth) || (trigger && depth <= 0f)) continue;
					if (a.c.GetInstanceID() > b.c.GetInstanceID()) { var t = a; a = b; b = t; n = -n; }
					var key = (a.c, b.c);
					now[key] = trigger;
					var point = (Vector3.Max(a.b.min, b.b.min) + Vector3.Min(a.b.max, b.b.max)) * 0.5f;
					if (!touching.ContainsKey(key)) enters.Add((a, b, point, n, trigger));
					else if (!trigger) stays.Add((a, b, point, n));
				}
			var before = touching;
			touching = now;

			foreach (var (a, b, point, n, trigger) in enters)
			{
				if (trigger) { send(a.c, "OnTriggerEnter", b.c); send(b.c, "OnTriggerEnter", a.c); }
				else
				{
					send(a.c, "OnCollisionEnter", collision(a, b, point, n, preVelocity));
					send(b.c, "OnCollisionEnter", collision(b, a, point, -n, preVelocity));
				}
			}
			foreach (var (a, b, point, n) in stays)
			{
				send(a.c, "OnCollisionStay", collision(a, b, point, n, preVelocity));
				send(b.c, "OnCollisionStay", collision(b, a, point, -n, preVelocity));
			}
			foreach (var kv in before)
			{
				if (now.ContainsKey(kv.Key)) continue;
				var a = kv.Key.Item1; var b = kv.Key.Item2;
				if (!takesPart(a) || !takesPart(b)) continue;
				if (kv.Value) { send(a, "OnTriggerExit", b); send(b, "OnTriggerExit", a); }
				else
				{
					send(a, "OnCollisionExit", new Collision { m_Collider = b, m_RelativeVelocity = velocityOf(a.attachedRigidbody) - velocityOf(b.attachedRigidbody) });
					send(b, "OnCollisionExit", new Collision { m_Collider = a, m_RelativeVelocity = velocityOf(b.attachedRigidbody) - velocityOf(a.attachedRigidbody) });
				}
			}
		}

		static bool isDynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }
		static Vector3 velocityOf(Rigidbody rb) { return rb != null ? rb.velocityValue : Vector3.zero; }

		static void move(Rigidbody rb, Vector3 delta, List<Entry> entries)
		{
			var t = rb.transform;
			t.position += delta;
			foreach (var e in entries) if (e.c.transform.IsChildOf(t)) e.b = e.c.bounds;
		}

		// The receiver's view: relative velocity (its own minus the other's), the contact normal pointing
		// from the other collider towards it.
		static Collision collision(Entry self, Entry other, Vector3 point, Vector3 normal, Dictionary<Rigidbody, Vector3> pre)
		{
			Vector3 vs = Vector3.zero, vo = Vector3.zero;
			if (self.body != null && !pre.TryGetValue(self.body, out vs)) vs = self.body.velocityValue;
			if (other.body != null && !pre.TryGetValue(other.body, out vo)) vo = other.body.velocityValue;
			return new Collision
			{
				m_Collider = other.c,
				m_RelativeVelocity = vs - vo,
				m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_This = self.c, m_Other = other.c } },
			};
		}

		static void send(Collider self, string message, object arg)
		{
			if (!takesPart(self)) return;
			var go = self.gameObject;
			var rb = self.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Rigidbody : Component
	{
		internal Vector3 velocityValue, angularVelocityValue;
		internal Vector3 linAcc, angAcc;   // accumulated per-second changes until the next step
		/// <summary>
		/// Set only by Sleep(): unlike Unity, no body falls asleep by itself, because
		/// sleepThreshold is never read.
		/// </summary>
		internal bool sleeping;
		Vector3 inertiaCache; int inertiaStamp = -1;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Both fields are stored but never read, so no interpolation and no continuous collision
		/// detection take place, unlike Unity.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public float maxAngularVelocity = 7f;
		public float sleepThreshold = 0.005f;

		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; sleeping = false; } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		/// <summary>
		/// Moves the transform at once, as the position setter does; Unity applies both of these on
		/// the next physics step instead.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { sleeping = true; velocityValue = Vector3.zero; angularVelocityValue = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocityValue + Vector3.Cross(angularVelocityValue, worldPoint - worldCenterOfMass);
		}
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic || !valid(force, "AddForce")) return;
			sleeping = false;
			float m = Math.Max(mass, 1e-7f);
			switch (mode)
			{
				case ForceMode.Force: linAcc += force / m; break;
				case ForceMode.Acceleration: linAcc += force; break;
				case ForceMode.Impulse: velocityValue += force / m; break;
				default: velocityValue += force; break;
			}
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic || !valid(torque, "AddTorque")) return;
			sleeping = false;
			var w = torque;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse)
			{
				// through a box inertia tensor in the body's own axes
				var rot = transform.rotation;
				var local = Quaternion.Inverse(rot) * torque;
				var inertia = inertiaTensor;
				w = rot * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z);
			}
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angAcc += w;
			else angularVelocityValue += w;
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// As in Unity, a NaN or infinite force is refused with an error.
		static bool valid(Vector3 v, string what)
		{
			if (float.IsFinite(v.x) && float.IsFinite(v.y) && float.IsFinite(v.z)) return true;
			Debug.LogError(what + ": force is not valid (" + v + ")");
			return false;
		}

		/// <summary>Pushes away from the explosion, falling off linearly to nothing at the radius (at the centre of mass, no spin).</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			var com = worldCenterOfMass;
			float dist = (com - explosionPosition).magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			var dir = com - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce(dir * (explosionForce * falloff), mode);
		}

		/// <summary>Diagonal inertia of a solid box as big as the body's colliders.</summary>
		public Vector3 inertiaTensor
		{
			get
			{
				// Unlike Unity, this tensor cannot be set, and it ignores the real shapes and
				// centerOfMass; it uses the largest box among the body's own non-trigger,
				// non-wheel colliders and is cached until stepCount changes.
				if (inertiaStamp == Physics.stepCount && inertiaStamp >= 0) return inertiaCache;
				var size = Vector3.zero;
				foreach (var c in GetComponentsInChildren<Collider>())
					if (!c.isTrigger && !(c is WheelCollider) && c.attachedRigidbody == this) size = Vector3.Max(size, c.bounds.size);
				if (size == Vector3.zero) size = Vector3.one;
				float m = Math.Max(mass, 1e-7f) / 12f;
				inertiaCache = new Vector3(
					Math.Max(m * (size.y * size.y + size.z * size.z), 1e-6f),
					Math.Max(m * (size.x * size.x + size.z * size.z), 1e-6f),
					Math.Max(m * (size.x * size.x + size.y * size.y), 1e-6f));
				inertiaStamp = Physics.stepCount;
				return inertiaCache;
			}
		}

		internal void integrate(float dt)
		{
			var v = velocityValue + linAcc * dt;
			if (useGravity) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);
			var w = angularVelocityValue + angAcc * dt;
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			velocityValue = v;
			angularVelocityValue = w;
			var t = transform;
			t.position += v * dt;
			float speed = w.magnitude;
			if (speed > 1e-9f)
			{
				// turn about the centre of mass
				var com = worldCenterOfMass;
				var q = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed);
				t.rotation = q * t.rotation;
				t.position += com - worldCenterOfMass;
			}
		}
	}

	/// <summary>An axis-aligned box in world space; the transform's rotation moves its centre but does not turn it.</summary>
	public class Collider : Component
	{
		bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parentValue)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Bounds box(Vector3 localCenter, Vector3 localSize)
		{
			var s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(localCenter), new Vector3(Math.Abs(s.x * localSize.x), Math.Abs(s.y * localSize.y), Math.Abs(s.z * localSize.z)));
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { var b = bounds; return Vector3.Min(Vector3.Max(position, b.min), b.max); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return box(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		/// <summary>
		/// Unlike Unity's true sphere, the sphere here is the cube around it, sized by the largest
		/// axis of lossyScale, so rays and contacts also hit its corners.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				float d = 2f * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	/// <summary>A flat slab under the terrain's origin height, as wide and deep as its data.</summary>
	public class TerrainCollider : Collider
	{
		TerrainData data;
		public TerrainData terrainData
		{
			get { if (data != null) return data; var t = GetComponent<Terrain>(); return t != null ? t.terrainData : null; }
			set { data = value; }
		}
		/// <summary>
		/// Unlike Unity's terrain collider, which follows the height map, this ignores heights: it
		/// is a slab 10 units deep with its top at the transform's y, and it spans 1000 by 1000
		/// when there is no data.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				var td = terrainData;
				var size = td != null ? td.size : new Vector3(1000f, 0f, 1000f);
				var p = transform.position;
				var b = new Bounds();
				b.SetMinMax(new Vector3(p.x, p.y - 10f, p.z), new Vector3(p.x + size.x, p.y, p.z + size.z));
				return b;
			}
		}
	}

	/// <summary>A wheel: grounded when a ray down from its centre, radius + suspensionDistance long, hits
	/// another body's collider; motor torque pushes the body along the (steered) wheel forward.</summary>
	public class WheelCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float mass = 20f;
		public float wheelDampingRate = 0.25f;
		public float forceAppPointDistance;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };

		public override Bounds bounds { get { var s = transform.lossyScale; float d = 2f * radius * Math.Abs(s.y); return new Bounds(worldCenter, new Vector3(d, d, d)); } }

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal Vector3 forwardDir { get { return transform.rotation * (Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward); } }

		internal bool ground(out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (!Physics.takesPart(this)) return false;
			var own = attachedRigidbody;
			var hits = Physics.cast(worldCenter, -transform.up, radius + suspensionDistance, Physics.AllLayers, false,
				c => c == this || (own != null && c.attachedRigidbody == own));
			if (hits.Count == 0) return false;
			hit = hits[0];
			return true;
		}

		public bool isGrounded { get { RaycastHit hit; return ground(out hit); } }

		/// <summary>
		/// Unity computes forwardSlip from the wheel's spin and includes the damper in force; here
		/// forwardSlip is always 0 and force is spring times compression alone.
		/// </summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			RaycastHit ray;
			if (!ground(out ray)) return false;
			var fwd = forwardDir;
			var side = Vector3.Cross(ray.normal, fwd).sqrMagnitude > 1e-12f ? Vector3.Cross(ray.normal, fwd).normalized : transform.right;
			var rb = attachedRigidbody;
			var pv = rb != null ? rb.GetPointVelocity(ray.point) : Vector3.zero;
			float compression = Mathf.Clamp(radius + suspensionDistance - ray.distance, 0f, suspensionDistance);
			hit = new WheelHit
			{
				point = ray.point, normal = ray.normal, collider = ray.collider,
				forwardDir = fwd, sidewaysDir = side,
				force = suspensionSpring.spring * compression,
				forwardSlip = 0f,
				sidewaysSlip = Vector3.Dot(pv, side),
			};
			return true;
		}

		/// <summary>Revolutions per minute from the body's speed along the wheel.</summary>
		public float rpm
		{
			// Unity's wheel spins with its own inertia, so its rpm can differ from road speed when
			// it slips; here rpm follows only the body's point velocity along forwardDir.
			get
			{
				var rb = attachedRigidbody;
				if (rb == null || radius <= 0f) return 0f;
				float v = Vector3.Dot(rb.GetPointVelocity(worldCenter), forwardDir);
				return v / (2f * Mathf.PI * radius) * 60f;
			}
		}

		/// <summary>
		/// Unlike Unity's wheel, this one applies no suspension force to hold the body up and no
		/// sideways or rolling grip. Only motor torque over radius and a brake that cuts forward
		/// speed act, and the friction curves, damper, mass, wheelDampingRate and
		/// forceAppPointDistance are never read.
		/// </summary>
		internal void drive(float dt)
		{
			var rb = attachedRigidbody;
			if (rb == null || rb.isKinematic || radius <= 0f || (motorTorque == 0f && brakeTorque <= 0f)) return;
			RaycastHit hit;
			if (!ground(out hit)) return;
			var fwd = forwardDir;
			if (motorTorque != 0f) rb.AddForceAtPosition(fwd * (motorTorque / radius), worldCenter);
			if (brakeTorque > 0f)
			{
				float s = Vector3.Dot(rb.velocityValue, fwd);
				float dv = Math.Min(Math.Abs(s), brakeTorque / radius / Math.Max(rb.mass, 1e-7f) * dt);
				rb.velocityValue -= fwd * (Math.Sign(s) * dv);
			}
		}
	}
}
