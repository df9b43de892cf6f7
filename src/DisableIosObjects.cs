/*
 * Awake is empty, so this component has no runtime effect.
 */
using UnityEngine;

public class DisableIosObjects: MonoBehaviour {
	void Awake () {
	}
}
