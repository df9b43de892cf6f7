/*
 * Spins the object around its local z-axis at 700 degrees per second.
 */
using UnityEngine;


public class RotateWheel : MonoBehaviour {
	
	
	
	void Start () {
		
	}
	
	void Update () {
		transform.Rotate(Vector3.forward,700*Time.deltaTime,Space.Self);
	}
}
