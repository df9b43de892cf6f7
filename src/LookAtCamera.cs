/*
 * Turns this object to face the target after each frame's Update.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	public GameObject target;
	
	void LateUpdate () {
		transform.LookAt(target.transform);		
	}
}
