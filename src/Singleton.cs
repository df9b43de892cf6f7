using UnityEngine;

/// <summary>
/// Base of the scene-placed managers. Instance finds the live component on first use and caches
/// it; it creates nothing, so it is null while no such component exists, and null again once the
/// component is destroyed. Subclasses declare their own Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed component compares equal to null, so it is looked up again.
			if (instance == null)
				instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}
}
