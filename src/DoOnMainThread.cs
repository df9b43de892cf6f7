using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued by back-end callbacks (worker threads) on the main thread, each frame.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
	public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

	void Update()
	{
		lock (ExecuteOnMainThread)
		{
			while (ExecuteOnMainThread.Count > 0)
				ExecuteOnMainThread.Dequeue().Invoke();
		}
	}
}
