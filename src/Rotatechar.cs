/*
 * Turns the character to face left or right by the sign of the player's sideways movement, easing
 * toward it, and stops turning while the player's gravity is zero.
 */
using UnityEngine;

public class Rotatechar : MonoBehaviour {
	
	private Quaternion rotTmp = Quaternion.identity;
	void Start () {
		
	}
	
	void Update () {
		if(PlayerControlerMG.action.moveSide.x < 0) {
			Vector3 rt = Vector3.left;
			rt.y=0;
			rotTmp = Quaternion.LookRotation(rt);
			
		}
		if(PlayerControlerMG.action.moveSide.x > 0) {
			Vector3 rt = Vector3.right;
			rt.y=0;
			rotTmp = Quaternion.LookRotation(rt);
		}
		if(PlayerControlerMG.action.gravity!=0) {
			transform.rotation = Quaternion.Slerp(transform.rotation,rotTmp,Time.deltaTime*3);
		}
	}
}
