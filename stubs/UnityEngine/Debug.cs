// Stand-in for UnityEngine.Debug (Unity 4).
// Really does: writes log lines to standard error (stdout stays clean for the host's screen print),
// prefixed with their kind; thread-safe, since background threads (the Parse stand-in) log too.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		static void Write(string kind, object message)
		{
			lock (gate) System.Console.Error.WriteLine("[" + kind + "] " + (message ?? "Null"));
		}

		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
	}
}
