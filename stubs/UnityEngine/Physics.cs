// Stand-in for Unity's engine (UnityEngine): a small physics step. Rigidbodies fall under
// Physics.gravity and take forces; box, sphere and capsule colliders are tested for overlap,
// send OnCollisionEnter/Stay and OnTriggerEnter/Stay to both sides and push bodies out of what
// they hit; layers set apart with IgnoreLayerCollision do not collide; CapsuleCast sweeps the
// same shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
	}

	public sealed class Rigidbody : Component
	{
		private Vector3 m_Force;
		private Vector3? m_MovePosition;
		private Quaternion? m_MoveRotation;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public float maxAngularVelocity { get; set; } = 7f;
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

		/// <summary>As in Unity, force applies only to an active, non-kinematic body.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic || !gameObject.activeInHierarchy)
			{
				return;
			}
			switch (mode)
			{
				case ForceMode.Force: m_Force += force / mass; break;
				case ForceMode.Acceleration: m_Force += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		/// <summary>Moves the body there on the next physics step.</summary>
		public void MovePosition(Vector3 position) { m_MovePosition = position; }

		public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; }

		/// <summary>
		/// Sleep is judged at once from both squared speeds being under 0.005, not from Unity's
		/// mass-normalized kinetic energy against sleepThreshold, and a kinematic body never counts
		/// as asleep.
		/// </summary>
		public bool IsSleeping() { return !isKinematic && velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.005f; }

		/// <summary>
		/// Empty in this stub: bodies hold no sleep state, so there is nothing to wake, unlike
		/// Unity, which wakes a sleeping body.
		/// </summary>
		public void WakeUp() { }

		internal void Integrate(float dt)
		{
			if (m_MovePosition.HasValue)
			{
				transform.position = m_MovePosition.Value;
				m_MovePosition = null;
			}
			if (m_MoveRotation.HasValue)
			{
				transform.rotation = m_MoveRotation.Value;
				m_MoveRotation = null;
			}
			if (isKinematic)
			{
				m_Force = Vector3.zero;
				return;
			}
			Vector3 v = velocity + (Physics.gravity + m_Force) * dt;
			m_Force = Vector3.zero;
			velocity = v;
			transform.position += v * dt;
			// No angular drag is applied, so a spin keeps its speed, where Unity slows it by a
			// default angularDrag of 0.05.
			Vector3 w = angularVelocity;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			if (w.magnitude > maxAngularVelocity)
			{
				w = w.normalized * maxAngularVelocity;
			}
			angularVelocity = w;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(angle, w) * transform.rotation;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>The shape in world space: a segment with a radius, or a box.</summary>
		internal virtual Shape GetShape() { return Shape.Box(transform, Vector3.zero, Vector3.one); }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape GetShape() { return Shape.Box(transform, center, size); }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			return Shape.Segment(c, c, radius * scale);
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
		public int direction { get; set; } = 1;

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float axisScale = Math.Abs(s[direction]);
			float radiusScale = Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
			float r = radius * radiusScale;
			float half = Math.Max(0f, height * axisScale * 0.5f - r);
			Vector3 axis = Vector3.zero;
			axis[direction] = 1f;
			Vector3 c = transform.TransformPoint(center);
			Vector3 dir = transform.rotation * axis;
			return Shape.Segment(c - dir * half, c + dir * half, r);
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit
	{
		/// <summary>
		/// Only the collider is filled in; Unity's RaycastHit also carries the point, normal and
		/// distance.
		/// </summary>
		public Collider collider { get; internal set; }
	}

	/// <summary>A collider's shape in world space.</summary>
	internal struct Shape
	{
		public bool isBox;
		public Vector3 a;
		public Vector3 b;
		public float radius;
		public Vector3 center;
		public Vector3 half;
		public Quaternion rotation;

		public static Shape Segment(Vector3 a, Vector3 b, float radius)
		{
			return new Shape { a = a, b = b, radius = radius, center = (a + b) * 0.5f };
		}

		public static Shape Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			return new Shape
			{
				isBox = true,
				center = t.TransformPoint(center),
				half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f,
				rotation = t.rotation,
			};
		}

		public Vector3 ClosestOnSegment(Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len > 1e-10f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / len) : 0f;
			return a + ab * t;
		}

		public Vector3 ClosestOnBox(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - center);
			local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			return center + rotation * local;
		}
	}

	public static class Physics
	{
		private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignoredLayers.Clear();
			touching.Clear();
		}

		private static List<Collider> LiveColliders()
		{
			return new List<Collider>(Object.FindObjectsOfType<Collider>()).FindAll(c => c.enabled);
		}

		/// <summary>One physics step: moves the bodies, then settles and reports contacts.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				body.Integrate(dt);
			}
			List<Collider> colliders = LiveColliders();
			Rigidbody[] owners = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider c1 = colliders[i], c2 = colliders[j];
					Rigidbody r1 = owners[i], r2 = owners[j];
					if ((r1 == null && r2 == null) || (r1 != null && r1 == r2) || IsIgnored(c1.gameObject.layer, c2.gameObject.layer))
					{
						continue;
					}
					bool trigger = c1.isTrigger || c2.isTrigger;
					bool dynamic1 = r1 != null && !r1.isKinematic;
					bool dynamic2 = r2 != null && !r2.isKinematic;
					if (!trigger && !dynamic1 && !dynamic2)
					{
						continue;
					}
					if (!Overlap(c1.GetShape(), c2.GetShape(), out Vector3 normal, out float depth, out Vector3 point))
					{
						continue;
					}
					(Collider, Collider) pair = (c1, c2);
					now.Add(pair);
					bool enter = !touching.Contains(pair);
					if (trigger)
					{
						string message = enter ? "OnTriggerEnter" : "OnTriggerStay";
						messages.Add(() => { Send(c1, message, c2); Send(c2, message, c1); });
						continue;
					}
					// A ball rolls: friction holds a sphere only where it lies level, not on a slope or an edge.
					bool roll1 = c1 is SphereCollider && normal.y < 0.999f;
					bool roll2 = c2 is SphereCollider && -normal.y < 0.999f;
					// Contacts change only positions and velocities, so a hit never sets a body
					// spinning, where Unity's contacts also turn a ball.
					Resolve(r1, dynamic1, roll1, r2, dynamic2, roll2, normal, depth);
					string collisionMessage = enter ? "OnCollisionEnter" : "OnCollisionStay";
					// One contact point per pair, where Unity may report several.
					ContactPoint[] contacts = { new ContactPoint { point = point } };
					Collision for1 = new Collision { collider = c2, rigidbody = r2, contacts = contacts };
					Collision for2 = new Collision { collider = c1, rigidbody = r1, contacts = contacts };
					messages.Add(() => { Send(c1, collisionMessage, for1); Send(c2, collisionMessage, for2); });
				}
			}
			// Pairs that stop touching are dropped without a message: no OnCollisionExit or
			// OnTriggerExit is sent, unlike Unity.
			touching = now;
			foreach (Action send in messages)
			{
				send();
			}
		}

		private static bool IsIgnored(int layer1, int layer2)
		{
			return ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		/// <summary>The message goes to the collider's object and, if another, to its body's.</summary>
		private static void Send(Collider to, string message, object arg)
		{
			if (!to || !to.gameObject.activeInHierarchy)
			{
				return;
			}
			EngineLoop.SendMessage(to.gameObject, message, arg);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
			{
				EngineLoop.SendMessage(body.gameObject, message, arg);
			}
		}

		/// <summary>Pushes the dynamic bodies apart along the normal (from 2 to 1) and stops
		/// their approach, by their masses, with friction along the surface unless the body rolls.</summary>
		private static void Resolve(Rigidbody r1, bool dynamic1, bool roll1, Rigidbody r2, bool dynamic2, bool roll2, Vector3 normal, float depth)
		{
			// The lighter body gives way more.
			float share1 = dynamic1 ? (dynamic2 ? r2.mass / (r1.mass + r2.mass) : 1f) : 0f;
			float share2 = dynamic2 ? (dynamic1 ? r1.mass / (r1.mass + r2.mass) : 1f) : 0f;
			if (dynamic1)
			{
				r1.transform.position += normal * (depth * share1);
			}
			if (dynamic2)
			{
				r2.transform.position -= normal * (depth * share2);
			}
			Vector3 v1 = r1 != null ? r1.velocity : Vector3.zero;
			Vector3 v2 = r2 != null ? r2.velocity : Vector3.zero;
			float approach = Vector3.Dot(v1 - v2, normal);
			if (approach >= 0f)
			{
				return;
			}
			if (dynamic1)
			{
				r1.velocity = Friction(r1.velocity - normal * (approach * share1), normal, roll1 ? 0f : -approach * share1);
			}
			if (dynamic2)
			{
				r2.velocity = Friction(r2.velocity + normal * (approach * share2), normal, roll2 ? 0f : -approach * share2);
			}
		}

		private static Vector3 Friction(Vector3 v, Vector3 normal, float impulse)
		{
			Vector3 tangent = v - normal * Vector3.Dot(v, normal);
			float speed = tangent.magnitude;
			float loss = Math.Min(speed, 0.6f * impulse);
			return speed > 1e-6f ? v - tangent / speed * loss : v;
		}

		/// <summary>Whether the shapes overlap; the normal points from the second to the first.</summary>
		private static bool Overlap(Shape s1, Shape s2, out Vector3 normal, out float depth, out Vector3 point)
		{
			if (s1.isBox && s2.isBox)
			{
				return BoxBox(s1, s2, out normal, out depth, out point);
			}
			if (s1.isBox)
			{
				bool hit = SegmentBox(s2, s1, out normal, out depth, out point);
				normal = -normal;
				return hit;
			}
			if (s2.isBox)
			{
				return SegmentBox(s1, s2, out normal, out depth, out point);
			}
			Vector3 p1 = s1.a, p2 = s2.a;
			for (int i = 0; i < 4; i++)
			{
				p1 = s1.ClosestOnSegment(p2);
				p2 = s2.ClosestOnSegment(p1);
			}
			return Spheres(p1, s1.radius, p2, s2.radius, out normal, out depth, out point);
		}

		private static bool Spheres(Vector3 p1, float r1, Vector3 p2, float r2, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 d = p1 - p2;
			float dist = d.magnitude;
			depth = r1 + r2 - dist;
			normal = dist > 1e-6f ? d / dist : Vector3.up;
			point = p2 + normal * r2;
			return depth > 0f;
		}

		private static bool SegmentBox(Shape seg, Shape box, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 p = seg.center;
			Vector3 q = box.ClosestOnBox(p);
			for (int i = 0; i < 4; i++)
			{
				p = seg.ClosestOnSegment(q);
				q = box.ClosestOnBox(p);
			}
			Vector3 d = p - q;
			float dist = d.magnitude;
			point = q;
			if (dist > 1e-5f)
			{
				normal = d / dist;
				depth = seg.radius - dist;
				return depth > 0f;
			}
			// The segment's point is inside the box: leave by the nearest face.
			Vector3 local = Quaternion.Inverse(box.rotation) * (p - box.center);
			depth = float.MaxValue;
			normal = Vector3.up;
			for (int axis = 0; axis < 3; axis++)
			{
				float out1 = box.half[axis] - local[axis];
				float out2 = box.half[axis] + local[axis];
				Vector3 n = Vector3.zero;
				if (out1 < depth) { depth = out1; n[axis] = 1f; normal = box.rotation * n; }
				n = Vector3.zero;
				if (out2 < depth) { depth = out2; n[axis] = -1f; normal = box.rotation * n; }
			}
			depth += seg.radius;
			return true;
		}

		private static bool BoxBox(Shape s1, Shape s2, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3[] axes1 = { s1.rotation * Vector3.right, s1.rotation * Vector3.up, s1.rotation * Vector3.forward };
			Vector3[] axes2 = { s2.rotation * Vector3.right, s2.rotation * Vector3.up, s2.rotation * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(axes1);
			axes.AddRange(axes2);
			foreach (Vector3 u in axes1)
			{
				foreach (Vector3 v in axes2)
				{
					Vector3 c = Vector3.Cross(u, v);
					if (c.sqrMagnitude > 1e-6f)
					{
						axes.Add(c.normalized);
					}
				}
			}
			Vector3 d = s1.center - s2.center;
			depth = float.MaxValue;
			normal = Vector3.up;
			foreach (Vector3 axis in axes)
			{
				float r1 = Project(s1.half, axes1, axis), r2 = Project(s2.half, axes2, axis);
				float dist = Vector3.Dot(d, axis);
				float overlap = r1 + r2 - Math.Abs(dist);
				if (overlap <= 0f)
				{
					point = Vector3.zero;
					return false;
				}
				if (overlap < depth)
				{
					depth = overlap;
					normal = dist >= 0f ? axis : -axis;
				}
			}
			point = s2.ClosestOnBox(s1.center);
			return true;
		}

		private static float Project(Vector3 half, Vector3[] axes, Vector3 axis)
		{
			return half.x * Math.Abs(Vector3.Dot(axes[0], axis)) + half.y * Math.Abs(Vector3.Dot(axes[1], axis)) + half.z * Math.Abs(Vector3.Dot(axes[2], axis));
		}

		/// <summary>Sweeps a capsule along the direction; the first collider of the layers it meets.</summary>
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			direction = direction.normalized;
			Shape start = Shape.Segment(point1, point2, radius);
			// As in Unity, what the capsule already overlaps where it starts is not hit.
			List<Collider> colliders = LiveColliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0
				&& !Overlap(start, c.GetShape(), out Vector3 n, out float d, out Vector3 p));
			float step = Math.Max(0.01f, radius * 0.25f);
			for (float travelled = 0f; travelled <= maxDistance; travelled += step)
			{
				Vector3 offset = direction * travelled;
				Shape sweep = Shape.Segment(point1 + offset, point2 + offset, radius);
				foreach (Collider c in colliders)
				{
					if (Overlap(sweep, c.GetShape(), out _, out _, out _))
					{
						hitInfo = new RaycastHit { collider = c };
						return true;
					}
				}
			}
			return false;
		}
	}
}
