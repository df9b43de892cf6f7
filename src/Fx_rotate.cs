/*
 * While rotateMe is set, toggled by On and Off, spins toRotate about a fixed axis; Awake first
 * resets its Euler angles to (-90, 0, 0).
 */
using UnityEngine;

public class Fx_rotate : JalnovexBehavior {
	
	public Transform toRotate;
	public int direction = 1;
	public bool rotateMe;
	
	public Vector3 vector = new Vector3(0, 1, 0);
	public float startSpeed = 4;
	public float speed = 4;
	
	float speedLerpTimer = 0;

	void Awake()
	{
		toRotate.eulerAngles = new Vector3(-90, 0, 0);
	}
	
	void On()
	{
		rotateMe = true;
	}

	void Off()
	{
		rotateMe = false;
	}

	void FixedUpdate()
	{
		if(rotateMe)
		{
			if(startSpeed == speed)
			{
				toRotate.RotateAround(vector, Time.smoothDeltaTime * speed * direction);
			}
			else
			{
				if(speedLerpTimer <= 1)
					speedLerpTimer += Time.smoothDeltaTime;
					
				// When the speeds differ, the rate eases from speed to startSpeed over about a
				// second of smoothed time, since the timer stops growing once it passes 1.
				toRotate.RotateAround(vector, Time.smoothDeltaTime * Mathf.Lerp(speed, startSpeed,speedLerpTimer) * direction);
			}
		}
	}
}
