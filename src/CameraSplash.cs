/*
 * Shows the sprite and sets the animator's splash flag, then clears that flag 0.1 seconds later.
 */
using UnityEngine;

public class CameraSplash : MonoBehaviour {

	public void SplashScreen() {
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<Animator>().SetBool("splash", true);
		Invoke("DisableRenderer", 0.1f);
	}
	
	void DisableRenderer() {
		GetComponent<Animator>().SetBool("splash", false);
	}
}
