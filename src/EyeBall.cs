/*
 * Flies this object to a target, then hides it on arrival, and at start turns its model to face
 * the player. Init stores the target and starts the flight coroutine only when both objects are
 * active. It also turns off any Animator so that nothing else drives the position.
 */
using UnityEngine;
using System.Collections;


public class EyeBall : MonoBehaviour {
    public Transform eyeModel;
	public Transform target = null;
	
	public bool isLookAtPlayer = true;
	public void Init(Transform _target)
	{
		target = _target;

        if (target.gameObject.activeSelf && gameObject.activeSelf) 
        {
			StartCoroutine(MoveTo());
		}
		if(gameObject.GetComponent<Animator>())
		{
			gameObject.GetComponent<Animator>().enabled = false;
		}
        
	}

	IEnumerator MoveTo()
	{
		float t = 0.0f;
		while (t < 1.0)
		{
			yield return null;
			// t grows by frame time divided by 0.35, so the loop ends after about 0.35 seconds.
			// Each frame passes the current position back in as the start value.
			t += Time.smoothDeltaTime / 0.35f;
			transform.position = new Vector3(Mathfx.Hermite(transform.position.x
			                                                ,target.position.x,t),
			                                 Mathfx.Hermite(transform.position.y
			                                                ,target.position.y,t),
			                                 Mathfx.Hermite(transform.position.z
			                                                ,target.position.z,t));
		}
		// Snaps exactly onto the target in case the last step did not land on it, then hides the
		// object.
		transform.position = target.position;
		gameObject.SetActive(false);

	}
    
    void Start()
    {
		if(isLookAtPlayer){
        eyeModel.transform.LookAt(PlayerController.instance.transform.position);
		}
    }
}
