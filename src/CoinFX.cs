/*
 * Flies a coin effect toward a target transform over roughly 0.35 seconds and then hides the coin;
 * Init sets the target and starts the move.
 */
using UnityEngine;
using System.Collections;

public class CoinFX : MonoBehaviour {
	
	public Transform target;
	
	public void Init(Transform _target){
		target = _target;
		
		// The move only starts when both objects are active.
		if(target.gameObject.activeSelf && gameObject.activeSelf)
			StartCoroutine(MoveTo());
		
		if(gameObject.GetComponent<Animator>())
			gameObject.GetComponent<Animator>().enabled = false;
	}
	
	IEnumerator MoveTo(){
		float t = 0.0f;
		while(t < 1.0f)
		{
			yield return null;
			// Each step eases from the coin's current, already moved position, so the coin closes
			// in on the target faster as t grows.
			t += Time.smoothDeltaTime / 0.35f;
			transform.position = new Vector3(
				Mathfx.Hermite(transform.position.x,target.position.x,t),
				Mathfx.Hermite(transform.position.y,target.position.y,t),
				Mathfx.Hermite(transform.position.z,target.position.z,t));
		}
		transform.position = target.position;
		gameObject.SetActive(false);
	}
}
