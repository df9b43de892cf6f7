/*
 * Destroys the target when a collider whose parent is tagged Player enters this trigger.
 */
using UnityEngine;

public class DestroyOnTriggerEnter: MonoBehaviour {
	
	
	public GameObject target;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.transform.parent && other.transform.parent.tag == "Player")
		{
			Destroy(target.gameObject);
		}
	}
}
