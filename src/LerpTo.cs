/*
 * Each frame moves this object a frame-rate-dependent fraction of the way toward target; a
 * main-camera follower switches once to inGametarget after the game starts.
 */
using UnityEngine;

public class LerpTo : MonoBehaviour {

	public Transform target;
	public bool isMainCameraTarget;
	public Transform inGametarget;
	public bool isActive = true;
	public float positionSpeed = 10F;
	public float rotationSpeed = 10F;
	
	void Update()
	{
		if(isMainCameraTarget)
			if(MainGameManager.instance._gameWasStarted)
			{
				target = inGametarget;
				isMainCameraTarget = false;
			}
		if(isActive)
		{
			// A missing target turns following off, and nothing in this class sets isActive back
			// to true.
			if(target == null)
			{
				isActive = false;
				return;
			}
			Lerp();
		}
	}
	
	void Lerp()
	{
		Vector3 position = transform.position;
		position = Vector3.Lerp(position, target.position, Time.deltaTime*positionSpeed);
		transform.position = position;
	}
}
