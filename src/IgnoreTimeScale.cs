using System.Collections;
using UnityEngine;

/// <summary>
/// Delays on real time, so they run while the game is paused (Time.timeScale 0). The coroutines
/// are started by the caller, or through action, the instance placed in the scene.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	public static IgnoreTimeScale action;

	void Awake()
	{
		action = this;
	}

	/// <summary>
	/// Calls callback after delay real seconds; with no delay it is called at once.
	/// </summary>
	public static IEnumerator InvokeIgnoreTimeScale(System.Action callback, float delay)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		callback();
	}

	public static IEnumerator InvokeIgnoreTimeScale<T>(System.Action<T> callback, float delay, T arg)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		callback(arg);
	}

	public static IEnumerator WaitForSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}
}
