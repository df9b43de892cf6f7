using UnityEngine;

public class MouseAimCamera : MonoBehaviour {
	
	public GameObject target;   //What to follow
	
	private Vector3 offset;     //Private global only 
	
	public float rotateSpeed = 5;
	
	// Use this for initialization
	void Start () {
		offset = target.transform.position - transform.position;
	}

	// LateUpdate is called after Update each frame
	void LateUpdate () {
		
		var horizontal = Input.GetAxis ("Mouse X") * rotateSpeed;
		// Mouse X turns the target itself, and the camera then orbits to match the target's new
		// yaw.
		target.transform.Rotate (0, horizontal, 0);
		
		//grab the rotation of the player so we can record it
		var desiredAngle = target.transform.eulerAngles.y;
		
		var rotation = Quaternion.Euler (0, desiredAngle, 0);
		
		// The camera keeps its Start offset, rotated by the target's yaw.
		transform.position = target.transform.position - (rotation * offset);
		
		transform.LookAt (target.transform);
	}
 
}
