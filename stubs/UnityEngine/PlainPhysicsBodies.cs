// Stand-in for the engine's rigid body (Rigidbody). Nothing is simulated: velocity, mass and flags are
// only stored, and a force or torque the game applies is only added to what was applied before.
using System;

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
		Vector3 force;
		Vector3 torque;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { this.force += force; }
		public void AddTorque(Vector3 torque) { this.torque += torque; }
		public void AddTorque(float x, float y, float z) { torque += new Vector3(x, y, z); }
	}
}
