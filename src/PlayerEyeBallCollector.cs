/*
 * Hands this object's transform to any entering EyeBall-named collider that carries an EyeBall
 * component.
 */
using UnityEngine;

public class PlayerEyeBallCollector : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
	    if(other.name == "EyeBall" && other.GetComponent<EyeBall>()) {
			other.GetComponent<EyeBall>().Init(this.transform);
	    }
	}
}
