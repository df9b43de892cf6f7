using UnityEngine; 
/// <summary>
/// Moves along the current path by normalized distance uv in [0,1]; when a path ends it takes
/// ProceruralTown's next path and asks for a new city part.
/// </summary>
public class FollowMotionPathV2 : MonoBehaviour
{
    public MotionPath   motionPath = null;
    public float        startPosition = 0;
    public float        speed;
    public bool         loop    = false;
     
     
	float        uv = 0;
	public bool isPaused;
	 float pathLenght;

	void Start()
	{
	    uv = startPosition;
	} 

	void FixedUpdate () {
        if(isPaused)
        {
            return;
        }
        if (motionPath != null)
		{
			// -- Update the offset along the normalized distance of the path ...
			uv += ( speed/pathLenght ) * Time.fixedDeltaTime;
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
					// Clearing the path leaves uv at 0, which lets the check below pick up the
					// next path.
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
			transform.forward  = speed > 0 ? normal : -normal;
		}
		if(uv <= 0 && ProceruralTown.instance.nextPath)
		{
			
		    GetNewPath();
		}

	}

    private void GetNewPath()
    {
        motionPath = ProceruralTown.instance.nextPath;
        // Cached here; pathLenght stays 0 until the first path is taken.
        pathLenght = motionPath.length;
        uv = 0;
        ProceruralTown.instance.CreateNewCityPart();
    }
}
