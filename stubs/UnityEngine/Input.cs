// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Gyroscope (Unity 4).
// Really does: answers from the state the host feeds (host interface, not Unity API):
//   Input.SetTouches(params Touch[])   touches for the next frame only (set them again for every frame)
//   Input.SetMouseButton(int, bool), Input.SetMousePosition(Vector3), Input.SetKey(KeyCode, bool)
//   Input.SetAcceleration(Vector3), Input.SetAxis(string, float)
// GetKeyDown and GetMouseButtonDown/Up are derived per frame from the state changes between frames.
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
		public int tapCount { get; set; }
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
		static readonly bool[] mouse = new bool[3], mousePrev = new bool[3], mouseFrame = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>(), keysFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }

		public static bool GetMouseButton(int button) { return mouseFrame[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseFrame[button] && !mousePrev[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseFrame[button] && mousePrev[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysFrame.Contains(key) && !keysPrev.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

		// ---- host interface ----
		public static void SetTouches(params Touch[] touches) { pendingTouches = touches ?? new Touch[0]; }
		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame()
		{
			frameTouches = pendingTouches;
			pendingTouches = new Touch[0];
			for (int i = 0; i < 3; i++) { mousePrev[i] = mouseFrame[i]; mouseFrame[i] = mouse[i]; }
			keysPrev.Clear(); keysPrev.UnionWith(keysFrame);
			keysFrame.Clear(); keysFrame.UnionWith(keys);
		}

		internal static void Reset()
		{
			pendingTouches = frameTouches = new Touch[0];
			for (int i = 0; i < 3; i++) mouse[i] = mousePrev[i] = mouseFrame[i] = false;
			keys.Clear(); keysPrev.Clear(); keysFrame.Clear();
			axes.Clear();
			mousePosition = acceleration = Vector3.zero;
			gyro = new Gyroscope();
		}
	}
}
