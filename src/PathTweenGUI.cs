using UnityEngine;

/// <summary>
/// Starts and resets the player's road (FollowMotionPath) for MainGameManager, and holds the
/// player and the bullet spawn point of the gameplay scene.
/// </summary>
public class PathTweenGUI : MonoBehaviour
{
	public static PathTweenGUI instance;

	public Transform bulletSpawnPoint;

	public PlayerController _current_player;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The player starts moving along the road, also when a death or pause of the last run left
	/// it paused.
	/// </summary>
	public void StartGame()
	{
		FollowMotionPath.instance.go = true;
		FollowMotionPath.instance.ResumeGame();
	}

	/// <summary>
	/// Back to the start of the road: the next path is picked again, and the player stands until
	/// StartGame.
	/// </summary>
	public void RestartAllPaths()
	{
		FollowMotionPath.instance.uv = FollowMotionPath.instance.startPosition;
		FollowMotionPath.instance.motionPath = null;
		FollowMotionPath.instance.go = false;
	}
}
