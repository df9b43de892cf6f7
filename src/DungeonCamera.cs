using UnityEngine;

public class DungeonCamera : MonoBehaviour {
	
	public GameObject target;   //What to follow
	
	private Vector3 offset;     //Private global only 
	
	public float damping = 1;
	
	// Use this for initialization
	void Start () {
		// The camera-to-target offset is captured once, at Start. The target must already be
		// assigned by then.
		offset = transform.position - target.transform.position;
	
	}
	
	// LateUpdate is called after Update each frame
	void LateUpdate () {
		//Get the current position (added the offset so we can follow multiple position
		var desiredPosition = target.transform.position + offset;
		
		
		// The lerp fraction depends on the frame time. At 60 fps with damping 1, the camera closes
		// about 1/60 of the gap each frame.
		var position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime*damping);
		
		transform.position = position;
		
		//Make the transform look at the target
		transform.LookAt(target.transform.position);
	}
	
}
