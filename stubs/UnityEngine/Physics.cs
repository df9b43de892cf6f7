// Stand-in for UnityEngine.Physics, RaycastHit and the colliders (Unity 4).
// Really does: answers Raycast and OverlapSphere against the world bounds (axis-aligned boxes) of the live,
// enabled colliders of active objects, with layer masks. Rigid bodies move and stop on the colliders below
// them (PlainPhysicsBodies.cs); no other contacts: contact messages (OnTriggerEnter...) are delivered by the
// host with SendMessage. CharacterController.Move moves the transform by the motion, without collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len == 0f) return false;
			Vector3 dir = direction / len;
			bool any = false;
			foreach (var c in LiveColliders(layerMask))
			{
				// A collider whose box contains the origin is hit here at distance 0, and since
				// nothing is nearer it wins. Unity reports no hit for a collider the ray starts
				// inside.
				if (!IntersectRay(c.bounds, origin, dir, out float d) || d > maxDistance || any && d >= hitInfo.distance) continue;
				any = true;
				hitInfo = new RaycastHit { point = origin + dir * d, distance = d, collider = c };
			}
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var r = new List<Collider>();
			foreach (var c in LiveColliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float dx = Math.Max(Math.Max(min.x - position.x, 0f), position.x - max.x);
				float dy = Math.Max(Math.Max(min.y - position.y, 0f), position.y - max.y);
				float dz = Math.Max(Math.Max(min.z - position.z, 0f), position.z - max.z);
				if (dx * dx + dy * dy + dz * dz <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}

		/// <summary>
		/// The body is empty and the layer pair is not recorded. In Unity this call only stops
		/// contacts between the two layers and leaves raycasts alone, and Raycast and OverlapSphere
		/// here ignore it as well.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

		internal static List<Collider> LiveColliders(int layerMask)
		{
			var r = new List<Collider>();
			foreach (var go in Engine.SceneObjects())
			{
				if (((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy) continue;
				foreach (var c in go.components) if (c is Collider col && col.enabled && !col.destroyed) r.Add(col);
			}
			return r;
		}

		// slab test; a ray starting inside the box hits at distance 0
		static bool IntersectRay(Bounds b, Vector3 o, Vector3 d, out float dist)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { dist = 0f; return false; } continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { dist = 0f; return false; }
			}
			dist = tmin;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// This is always the collider's transform, while Unity gives the attached rigidbody's
		/// transform when the collider has one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// world axis-aligned bounds of the local box (center, size)
		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 center, out Vector3 size);
				Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + new Vector3(((i & 1) != 0 ? 0.5f : -0.5f) * size.x, ((i & 2) != 0 ? 0.5f : -0.5f) * size.y, ((i & 4) != 0 ? 0.5f : -0.5f) * size.z);
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w);
					max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The sphere's bounds are built from the corners of its enclosing cube, so they grow with
		/// rotation. For example, radius 0.5 turned 45 degrees about y spans about 1.41 in x and z,
		/// while Unity's sphere bounds stay 1 wide.
		/// </summary>
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (2f * radius); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;   // 0 = x, 1 = y, 2 = z
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			float d = 2f * radius, h = Math.Max(height, d);
			s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius); }
		/// <summary>
		/// This returns nothing, while Unity's Move returns CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
	}
}
