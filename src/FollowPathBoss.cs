/*
 * Moves the boss along the same motion path as the player-following object, keeping it ahead of
 * the player. Run seeds the path position, speed and path from the player's follower, and
 * FixedUpdate then advances a normalized path position each physics step. SpeedUp and SlowDown
 * start coroutines that take over speed control while they run, and Escape switches to
 * accelerating toward a fixed speed. When the position passes the path's end, it moves onto the
 * town's next path.
 */
using System.Collections;
using UnityEngine;

public class FollowPathBoss : MonoBehaviour
{
	public static FollowPathBoss instance;

	public FinalBossController controller;

	public MotionPath motionPath;

	public float startPosition;

	public float speed;

	public bool loop;

	private float uv;

	private bool isEcape;

	public bool go;

	private float _currentPathLenght;

	private bool wasInit;

	private bool isSpeedChanged;

	public void PauseBoss()
	{
		controller.PauseRun();
		go = false;
	}

	public void ResumeBoss()
	{
		controller.ResumeRun();
		go = true;
	}

	public void SpeedUp(float distanceToReach)
	{
		isSpeedChanged = true;
		// Unity's string-based StopCoroutine only stops coroutines started by name, so both ramps
		// are started by string; stopping both first leaves only one ramp active.
		StopCoroutine("LerpSpeedDown");
		StopCoroutine("LerpSpeedUp");
		StartCoroutine("LerpSpeedUp", distanceToReach);
	}

	public void SlowDown(float distanceToReach)
	{
		isSpeedChanged = true;
		StopCoroutine("LerpSpeedDown");
		StopCoroutine("LerpSpeedUp");
		StartCoroutine("LerpSpeedDown", distanceToReach);
	}

	/// <summary>
	/// Lowers speed by 6 per second, clamped to 0.1–100, until the boss is within the given
	/// distance of the player.
	/// </summary>
	private IEnumerator LerpSpeedDown(float distance)
	{
		while (Vector3.Distance(FollowMotionPath.instance.transform.position, transform.position) > distance)
		{
			yield return null;
			speed -= Time.deltaTime * 6f;
			speed = Mathf.Clamp(speed, 0.1f, 100f);
		}
		isSpeedChanged = false;
	}

	/// <summary>
	/// Raises speed by 18 per second, unclamped, until the boss is at least the given distance from
	/// the player.
	/// </summary>
	private IEnumerator LerpSpeedUp(float distance)
	{
		while (Vector3.Distance(FollowMotionPath.instance.transform.position, transform.position) < distance)
		{
			yield return null;
			speed += Time.deltaTime * 18f;
		}
		isSpeedChanged = false;
	}

	private void Awake()
	{
		instance = this;
		wasInit = false;
	}

	private void Run()
	{
		PlayerController.instance.CancelMagnet();
		float length = FollowMotionPath.instance.motionPath.length;
		float playerUv = FollowMotionPath.instance.uv;
		// Converts a 15-unit lead into normalized path units, for example length 300 and player
		// position 0.5 give (150 + 15) / 300 = 0.55.
		startPosition = (playerUv * length + 15f) / length;
		speed = FollowMotionPath.instance.speed;
		motionPath = FollowMotionPath.instance.motionPath;
		this.uv = startPosition;
		if (motionPath == null)
		{
			enabled = false;
		}
		_currentPathLenght = FollowMotionPath.instance.motionPath.length;
		controller.StartRun();
		if (StartBoost.isActivated)
		{
			StartBoost.instance.DisableStartBoost();
		}
		wasInit = true;
		go = true;
	}

	private void FixedUpdate()
	{
		if (!FollowMotionPath.instance.go || FollowMotionPath.instance.isPaused || !go || !wasInit)
		{
			return;
		}
		if (FollowMotionPath.instance.motionPath == null)
		{
			return;
		}
		if (!isEcape && !isSpeedChanged)
		{
			// Within 13.5 units of the player, speed grows by 0.5 each physics step; otherwise it
			// matches the player's speed.
			if (Vector3.Distance(transform.position, FollowMotionPath.instance.transform.position) < 13.5f)
			{
				speed += 0.5f;
			}
			else
			{
				speed = FollowMotionPath.instance.speed;
			}
		}
		else if (isEcape)
		{
			speed = Mathf.Lerp(speed, 40f, 3f * Time.smoothDeltaTime);
		}
		// Speed is divided by path length so that uv stays normalized to 0–1 along the current
		// path.
		uv += speed / _currentPathLenght * Time.fixedDeltaTime;
		// Once the boss is past the end of the path and the town offers a different path, it
		// starts that path at position 0.
		if (uv >= 1f && ProceruralTown.instance.nextPath != motionPath)
		{
			GetNewPath();
			return;
		}
		Vector3 position = motionPath.PointOnNormalizedPath(uv);
		Vector3 normal = motionPath.NormalOnNormalizedPath(uv);
		position = new Vector3(position.x, Mathf.Clamp(PlayerController.instance.transform.position.y - transform.position.y, 0f, 100f), position.z);
		transform.position = new Vector3(position.x, transform.position.y, position.z);
		transform.forward = speed > 0f ? normal : -normal;
	}

	private void Escape()
	{
		isEcape = true;
		controller.Escape();
	}

	private void GetNewPath()
	{
		motionPath = ProceruralTown.instance.nextPath;
		_currentPathLenght = motionPath.length;
		uv = 0f;
	}
}
