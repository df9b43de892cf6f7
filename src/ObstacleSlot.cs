using UnityEngine;

/// <summary>
/// A place on a road piece where ObstacleManager puts an obstacle pattern. slotType picks the
/// kind of pattern, specialPatternID a fixed one (0 = none); currentObstacle is the pattern there.
/// </summary>
public class ObstacleSlot : MonoBehaviour
{
	public GameObject currentObstacle;
	public int slotType;
	public int specialPatternID;

	/// <summary>
	/// Returns the pattern in this slot to ObstacleManager's pool.
	/// </summary>
	public void PutBackToThePuller()
	{
		ObstacleManager.instance.PutPatternBack(this);
	}
}
