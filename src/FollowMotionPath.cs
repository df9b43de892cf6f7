using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the player rig along the road by normalized distance uv in [0,1] of the current path,
/// as FollowMotionPathV2 does: when a path ends it takes ProceruralTown's next path and asks for a
/// new city part. The rig stands at uv until go is set (PathTweenGUI.StartGame), and nothing
/// moves while paused. The distance run is reported to the mission and event systems.
/// </summary>
public class FollowMotionPath : MonoBehaviour
{
	public static FollowMotionPath instance;

	/// <summary>
	/// Null makes the next physics step take ProceruralTown's next path.
	/// </summary>
	public MotionPath motionPath = null;
	public float startPosition = 0;
	/// <summary>
	/// Units per second along the road. ObstacleManager ramps it during a run; 20 is the tutorial
	/// speed, which the first tutorial level keeps.
	/// </summary>
	public float speed = 20f;
	public float uv = 0;
	public bool go;
	public bool isPaused;

	private float pathLenght;
	private float travelDistance;
	private int reportedDistance;

	void Awake()
	{
		instance = this;
		uv = startPosition;
	}

	void FixedUpdate()
	{
		if (isPaused)
		{
			return;
		}
		if (motionPath == null)
		{
			if (!ProceruralTown.instance.nextPath)
			{
				return;
			}
			GetNewPath();
		}

		if (go)
		{
			uv += (speed / pathLenght) * Time.fixedDeltaTime;
			travelDistance += speed * Time.fixedDeltaTime;
			if (uv >= 1f)
			{
				// Clearing the path makes the next step take the next one from its start.
				motionPath = null;
				uv = 0;
				return;
			}
		}

		Vector3 position = motionPath.PointOnNormalizedPath(uv);
		Vector3 normal = motionPath.NormalOnNormalizedPath(uv);

		transform.position = position;
		// Negative speed runs backwards, so facing flips to match.
		transform.forward = speed < 0 ? -normal : normal;
	}

	private void GetNewPath()
	{
		motionPath = ProceruralTown.instance.nextPath;
		pathLenght = motionPath.length;
		ProceruralTown.instance.CreateNewCityPart();
	}

	public void PauseGame()
	{
		isPaused = true;
	}

	public void ResumeGame()
	{
		isPaused = false;
	}

	public void ResetTravelDistance()
	{
		travelDistance = 0;
		reportedDistance = 0;
	}

	/// <summary>
	/// Reports the metres run so far once a second, like the playtime report of GameManager: the
	/// run's total to the stage mission, the metres added to the event. Paused seconds and the mini
	/// game do not count. Restarted by name, so only one report runs.
	/// </summary>
	public void StartUpdateMission()
	{
		StopCoroutine("UpdateMission");
		StartCoroutine("UpdateMission");
	}

	private IEnumerator UpdateMission()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);

			if (isPaused || PlayerController.IS_IN_MINIGAME)
			{
				continue;
			}

			int meters = (int)travelDistance;
			if (meters <= reportedDistance)
			{
				continue;
			}

			ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Reach, ZombieRush.Entity.Distance, meters - reportedDistance, true);
			reportedDistance = meters;
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Reach, ZombieRush.Entity.Distance, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(meters));
		}
	}
}
