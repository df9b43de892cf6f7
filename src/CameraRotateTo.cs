/*
 * Copies the target's world rotation onto this object in every LateUpdate.
 */
using UnityEngine;

public class CameraRotateTo: MonoBehaviour {
	void Start () {
	}

	public Transform target;
	
	void LateUpdate () 
	{
		transform.transform.eulerAngles = target.eulerAngles;
	}
}
