using System.Collections;
using UnityEngine; 
using ZombieRush;
/// <summary>
/// Moves along the current path by normalized distance uv in [0,1]; when a path ends it takes
/// ProceruralTown's next path and asks for a new city part.
/// The rig stands until go and while paused; each second its metres go to missions and events.
/// </summary>
public class FollowMotionPath : MonoBehaviour
{
    public static FollowMotionPath instance;

    public MotionPath   motionPath = null;
    public float        startPosition = 0;
    // The tutorial's speed.
    public float        speed = 20f;
    public bool         loop    = false;
     
     
	public float        uv = 0;
	public bool go;
	public bool isPaused;
	 float pathLenght;
	float travelDistance;
	int reportedDistance;

	void Awake()
	{
	    instance = this;
	}

	void Start()
	{
	    uv = startPosition;
	    // A path set in the inspector is followed before any GetNewPath, so its length is taken here.
	    if (motionPath != null) pathLenght = motionPath.length;
	} 

	void FixedUpdate () {
        if(isPaused)
        {
            return;
        }
        if (motionPath != null)
		{
			// -- Update the offset along the normalized distance of the path ...
			if (go)
			{
				uv += ( speed/pathLenght ) * Time.fixedDeltaTime;
				travelDistance += speed * Time.fixedDeltaTime;
			}
		    if (loop)
		    {
		        // A negative uv wraps to the end, so negative speed loops backwards.
		        uv = (uv < 0) ? 1 + (uv) : uv;
		        uv %= 1f;     
		    }
			else
			{
				// -- Remember, this is normalized distance; hence it might not be a linear
				// 	  value of length compared to what the time.delta would do.
				if(uv >= 1f)
				{
					// Clearing the path lets the check below take the next one.
					motionPath = null;
					uv = 0;
					return;
				}
			}
			
			// -- Update the position and rotation ...
			Vector3 position = motionPath.PointOnNormalizedPath(uv);
			Vector3 normal 	 = motionPath.NormalOnNormalizedPath(uv);
			
			transform.position = position;
			// Negative speed runs backwards, so facing flips to match.
			transform.forward  = speed < 0 ? -normal : normal;
		}
		if(motionPath == null && ProceruralTown.instance.nextPath)
		{
			
		    GetNewPath();
		}

	}

    private void GetNewPath()
    {
        motionPath = ProceruralTown.instance.nextPath;
        // Cached here and in Start.
        pathLenght = motionPath.length;
        uv = 0;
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

	public void StartUpdateMission()
	{
		StopCoroutine("UpdateMission");
		StartCoroutine("UpdateMission");
	}

	IEnumerator UpdateMission()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			int meters = (int)travelDistance;
			if (isPaused || PlayerController.IS_IN_MINIGAME || meters <= reportedDistance)
			{
				continue;
			}
			ZombieRush.Event.EventManager.UpdateEvent(Entity.Player, Action.Reach, Entity.Distance, meters - reportedDistance, true);
			reportedDistance = meters;
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Reach, Entity.Distance, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(meters));
		}
	}
}
