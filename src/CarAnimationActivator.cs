/*
 * Holds one GameObject reference assigned in the inspector and defines no behaviour of its own.
 */
using UnityEngine;

public class CarAnimationActivator : MonoBehaviour {

	public GameObject target;
}
