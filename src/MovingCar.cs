/*
 * Slides an object toward a target's x and z over a set time once Init is called, keeping its own
 * height. A blocking variant plays a sound at the start of the move. At the end it plays an
 * explosion, shakes the camera and sets off two barrels 0.23 s apart. Restart puts the object back
 * at basePosition and deactivates it.
 */
using UnityEngine;
using System.Collections;

public class MovingCar : JalnovexBehavior
{
	public Vector3 basePosition;
	public Transform target;
	public bool isActivated;
	public bool isBlocking;
	public Transform barrelTransform;
	public Transform barrelTransform2;
	public Animator explosion;
	public float time = 1f;

	bool hasPlayedSound;

	void Start()
	{
		// Without a barrel the object cannot block, so the explosion branch never reaches
		// barrelTransform.
		if (barrelTransform == null)
		{
			isBlocking = false;
		}
	}

	public void Restart()
	{
		isActivated = false;
		StopCoroutine("MoveTo");
		transform.localPosition = basePosition;
		gameObject.SetActive(false);
	}

	public void Init()
	{
		StartCoroutine("MoveTo");
		isActivated = true;
		hasPlayedSound = false;
	}

	void Update()
	{
		// A non-blocking object plays sound 21 once, on the first frame the player is within 50
		// units of it.
		if ( !isBlocking && isActivated && !hasPlayedSound && Vector3.Distance( PlayerController.instance.transform.position , transform.position ) < 50)
		{
			hasPlayedSound = true;
			SfxManager.action.PlaySound( 21, true );
		}
	}

	IEnumerator MoveTo()
	{
		if ( isBlocking )
		{
			SfxManager.action.PlaySound( 12 );
		}
		Vector3 start = transform.position;
		Vector3 end = new Vector3( target.position.x, transform.position.y, target.position.z);
		float t = 0;
		while (t < 1)
		{
			yield return null;
			if (FollowMotionPath.instance.isPaused || Time.timeScale <= 0f)
			{
				continue;
			}
			// Advances by fixedDeltaTime / time on each unpaused frame; with time 1 and a fixed
			// step of 0.02, the move takes 50 frames.
			t += Time.fixedDeltaTime / time;

			transform.position = Vector3.Lerp(start, end, t);
		}

		// Lerp clamps t at 1; this line places the object exactly on end after the loop exits.
		transform.position = end;

		if (isBlocking && explosion)
		{
			explosion.Play("explosion");
			CameraShake.action.EnableShake();
			barrelTransform.gameObject.GetComponent<Fx_Barel>().InitFx(false);
			Invoke("explodeBarrel2", 0.23f);
		}
	}

	void explodeBarrel2()
	{
		barrelTransform2.gameObject.GetComponent<Fx_Barel>().InitFx(false);
	}
}
