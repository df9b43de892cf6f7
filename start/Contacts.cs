// The start program's share of the physics engine for a few moving triggers of the gameplay scene: the
// engine stand-in reports no contacts by itself. Each physics step this object is told OnTriggerEnter
// of each collider of the given names that has come within `radius` of it, and OnTriggerExit of each
// that has left. The obstacle spawner meets the road's slots with it, a bullet what it flies into.
using System.Collections.Generic;
using UnityEngine;

public class Contacts : MonoBehaviour
{
	public float radius;
	public string[] names;
	readonly HashSet<Collider> inside = new HashSet<Collider>();

	void FixedUpdate()
	{
		var now = new HashSet<Collider>();
		foreach (Collider other in Physics.OverlapSphere(transform.position, radius))
			if (System.Array.IndexOf(names, other.name) >= 0)
				now.Add(other);
		foreach (Collider other in now)
			if (inside.Add(other))
				SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		inside.RemoveWhere(other =>
		{
			if (now.Contains(other))
				return false;
			if (other)
				SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
			return true;
		});
	}

	void OnDisable()
	{
		inside.Clear();
	}
}
