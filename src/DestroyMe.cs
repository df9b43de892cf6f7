/*
 * Destroys its own GameObject whenever DestroyOnDemand is called.
 */
using UnityEngine;

public class DestroyMe: MonoBehaviour {

	public void DestroyOnDemand()
	{
		Destroy(gameObject);
	}
}
