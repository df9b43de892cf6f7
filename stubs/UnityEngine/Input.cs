// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Gyroscope (Unity 4).
// Really does: answers from the state the host feeds (host interface, not Unity API):
//   Input.SetTouches(params Touch[])   touches for the next frame only (set them again for every frame)
//   Input.SetKey(KeyCode, bool), Input.SetAcceleration(Vector3)
// GetKeyDown is derived per frame from the state changes between frames; no axis is moved (GetAxis is 0).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Escape = 27, U = 117 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
	}

	public static class Input
	{
		static Touch[] pendingTouches = new Touch[0], frameTouches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>(), keysFrame = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; private set; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }

		public static bool GetKeyDown(KeyCode key) { return keysFrame.Contains(key) && !keysPrev.Contains(key); }
		public static float GetAxis(string axisName) { return 0f; }

		// ---- host interface ----
		public static void SetTouches(params Touch[] touches) { pendingTouches = touches ?? new Touch[0]; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }

		internal static void BeginFrame()
		{
			frameTouches = pendingTouches;
			pendingTouches = new Touch[0];
			keysPrev.Clear(); keysPrev.UnionWith(keysFrame);
			keysFrame.Clear(); keysFrame.UnionWith(keys);
		}

		internal static void Reset()
		{
			pendingTouches = frameTouches = new Touch[0];
			keys.Clear(); keysPrev.Clear(); keysFrame.Clear();
			acceleration = Vector3.zero;
			gyro = new Gyroscope();
		}
	}
}
