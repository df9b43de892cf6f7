/*
 * Restarts the legacy animation clip "car" from its beginning whenever Init is called.
 */
using UnityEngine;

public class CrossingCar : MonoBehaviour {

	public void Init(){
		animation.Rewind();
		animation.Play("car");
	}
}
