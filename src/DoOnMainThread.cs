using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued by back-end callbacks (worker threads) on the main thread, each frame; the
/// queue takes them from any thread.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
	public static readonly System.Collections.Concurrent.ConcurrentQueue<System.Action> ExecuteOnMainThread = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();

	void Update()
	{
		System.Action action;
		while (ExecuteOnMainThread.TryDequeue(out action))
			action();
	}
}
