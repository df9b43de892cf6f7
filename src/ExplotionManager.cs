/*
 * On start, each direct child object is switched on independently with a 70 in 100 chance and off
 * otherwise.
 */
using UnityEngine;

public class ExplotionManager : MonoBehaviour {
	#region MONO_FUNCTIONS
	// Use this for initialization
	void Start () {
		foreach (Transform explosion in transform)
		{
			if (Random.Range(0, 100) < 70) {
				explosion.gameObject.SetActive(true);
			}
			else {
				explosion.gameObject.SetActive(false);
			}
		}
	}

	#endregion MONO_FUNCTIONS
}
