// Part of the plug-in stand-ins (Facebook sign-in, ads): stands in for the hidden object through
// which those SDKs deliver their answers to the game a frame later.
// Really does: Post queues a callback; a hidden persistent object (created on first use) runs the
// queued callbacks in its next Update, on the main thread.
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks runner;
	static readonly Queue<System.Action> pending = new Queue<System.Action>();

	internal static void Post(System.Action callback)
	{
		pending.Enqueue(callback);
		if (!runner)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginCallbacks>();
		}
	}

	/// <summary>Host interface: drops the callbacks not yet delivered.</summary>
	internal static void Reset()
	{
		pending.Clear();
	}

	void Update()
	{
		for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
			pending.Dequeue()();
	}
}
