// Stand-in for UnityEngine.Time (Unity 4).
// Really does: the clock of the frame loop; Engine.Frame(dt) advances it (scaled by timeScale, and unscaled).
// realtimeSinceStartup is the unscaled time of the frames run, so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		static float scaledDelta, unscaledDelta;
		internal static bool inFixedStep;

		public static float time { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }

		internal static void Advance(float dt)
		{
			unscaledDelta = dt;
			scaledDelta = dt * timeScale;
			unscaledTime += dt;
			time += scaledDelta;
			frameCount++;
		}

		internal static void Reset()
		{
			time = unscaledTime = fixedTime = 0f;
			scaledDelta = unscaledDelta = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			inFixedStep = false;
		}
	}
}
