/*
 * Coroutine that waits for the end of the current frame, then logs the screen size.
 */
using UnityEngine;
using System.Collections;

public class ResolutionController : MonoBehaviour {
	
	public ResolutionController (){}
	
	void Awake(){
	}

	
	public IEnumerator LateResolutionReport(){
		yield return new WaitForEndOfFrame();
		Debug.Log ("Current resolution is: "+Screen.width+" x "+Screen.height);
	}
}
