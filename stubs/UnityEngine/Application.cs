// Stand-in for UnityEngine.Application and AsyncOperation (Unity 4).
// Really does: LoadLevel/LoadLevelAsync queue a level load that Engine.Frame performs at the end of the
// frame (old scene destroyed except DontDestroyOnLoad objects, Engine.SceneLoader builds the new one,
// Awake/OnEnable, then OnLevelWasLoaded); Quit is logged and sets Engine.QuitRequested; OpenURL is logged;
// internetReachability comes from the environment variable INTERNET_REACHABLE ("0" = not reachable);
// systemLanguage, the device's language, from SYSTEM_LANGUAGE (English unless it says Thai); platform is
// Android, the device the game's plug-ins (billing, notifications, push) are built for.
using System;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { English = 10, Thai = 36 }
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static bool runInBackground { get; set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			get { return Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		internal static bool Reachable { get { return Environment.GetEnvironmentVariable("INTERNET_REACHABLE") != "0"; } }

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
			Engine.pendingOp = null;
		}
		public static AsyncOperation LoadLevelAsync(int index)
		{
			var op = new AsyncOperation();
			Engine.pendingLevel = index;
			Engine.pendingOp = op;
			return op;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
	}
}
