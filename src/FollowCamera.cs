using UnityEngine;

public class FollowCamera : MonoBehaviour {
	
	public GameObject target;   //What to follow
	
	private Vector3 offset;     //Private global only 
	
	public float damping = 1;
	
	// Use this for initialization
	void Start () {
		// The offset is target minus camera, so it is subtracted after being rotated to keep the
		// camera on the same side.
		offset = target.transform.position - transform.position;
	}
	
	// LateUpdate is called after Update each frame
	void LateUpdate () 
	{
		// store current Y angle
		float currentAngle = transform.eulerAngles.y;
		
		float desiredAngle = target.transform.eulerAngles.y;
		
		// Damp the rotation around the Y axis
		var angle = Mathf.LerpAngle (currentAngle, desiredAngle, Time.deltaTime * damping);
		
		// Only yaw is followed. The target's pitch and roll never move the camera.
		var rotation = Quaternion.Euler (0, angle, 0);
		
		transform.position = target.transform.position - (rotation * offset);
		
		// Look at the target
		transform.LookAt (target.transform);
	}
 
}
