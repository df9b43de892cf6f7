// Stand-in for the engine's rigid body (Rigidbody). Really does: on each physics step (Engine.Frame, after
// FixedUpdate) a body that is not kinematic nor frozen (FreezeAll) takes the forces applied since the last
// step into its velocity by their ForceMode and its mass, takes gravity (0, -9.81, 0) while useGravity is
// set, and moves its transform by its velocity; its transform's position falls no lower than the top of a
// collider below it (not a trigger, not its own or its children's), where its fall stops. No rotation:
// torque is only added up; no other contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		Vector3 velocityChange;
		Vector3 torque;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
			velocityChange += force;
		}
		public void AddTorque(Vector3 torque) { this.torque += torque; }
		public void AddTorque(float x, float y, float z) { torque += new Vector3(x, y, z); }

		static readonly List<Rigidbody> all = new List<Rigidbody>();	// every body made, until it is destroyed

		public Rigidbody() { all.Add(this); }

		// One physics step of the bodies of the active objects in the scene.
		internal static void Simulate(float dt)
		{
			all.RemoveAll(body => body.destroyed);
			List<(Collider, Bounds)> solids = null;
			foreach (var body in all.ToArray())
				if (body.gameObject.InScene && body.gameObject.activeInHierarchy) body.Step(dt, ref solids);
		}

		// solids: the colliders that are not triggers and their bounds, taken once a step when a body falls.
		void Step(float dt, ref List<(Collider, Bounds)> solids)
		{
			Vector3 change = velocityChange;
			velocityChange = Vector3.zero;
			if (isKinematic || constraints == RigidbodyConstraints.FreezeAll) return;
			velocity += change + (useGravity ? new Vector3(0f, -9.81f, 0f) * dt : Vector3.zero);
			Vector3 from = transform.position, to = from + velocity * dt;
			if (to.y < from.y)
				foreach (var (c, b) in solids ??= Physics.LiveColliders(Physics.AllLayers).FindAll(c => !c.isTrigger).ConvertAll(c => (c, c.bounds)))
				{
					if (b.max.y > from.y || b.max.y < to.y || to.x < b.min.x || to.x > b.max.x || to.z < b.min.z || to.z > b.max.z || Own(c)) continue;
					to.y = b.max.y;
					velocity.y = 0f;
				}
			if (to != from) transform.position = to;
		}

		bool Own(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) if (t == transform) return true;
			return false;
		}
	}
}
