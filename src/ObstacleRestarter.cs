using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On an obstacle pattern: puts its zombies back when the pattern is reused, and destroys the
/// pickups spawned on it (cacheDestroyObject) when it goes back to the pool.
/// </summary>
public class ObstacleRestarter : MonoBehaviour
{
	public GameObject[] zombies;
	public List<GameObject> cacheDestroyObject = new List<GameObject>();

	/// <summary>
	/// Sent by ObstacleManager when the pattern is taken from the pool.
	/// </summary>
	void Reset()
	{
		for (int i = 0; i < zombies.Length; i++)
		{
			if (zombies[i] == null)
				continue;
			zombies[i].SetActive(true);
			zombies[i].SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Sent by ObstacleManager.PutPatternBack.
	/// </summary>
	void DisablePattern()
	{
		for (int i = 0; i < zombies.Length; i++)
		{
			if (zombies[i] != null)
				zombies[i].SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < cacheDestroyObject.Count; i++)
		{
			if (cacheDestroyObject[i] != null)
				Destroy(cacheDestroyObject[i]);
		}
		cacheDestroyObject.Clear();
	}
}
