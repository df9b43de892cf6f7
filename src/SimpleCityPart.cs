/*
 * Links a road piece to its motion path and optional obstacle slot for the town builder.
 */
using UnityEngine;

public class SimpleCityPart : MonoBehaviour
{
	public MotionPath motionPath;

	public ObstacleSlot slot;
}
