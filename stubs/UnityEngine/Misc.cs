// Stand-in for UnityEngine.Screen, SleepTimeout, SystemInfo, Handheld and UnityEngine.UI.Text (Unity 4).
// Really does: a fixed 1280x720 screen at 320 dpi; deviceUniqueIdentifier is a hash of the machine name
// (stable per machine); Handheld.Vibrate is logged, nothing vibrates; UI.Text only holds its string.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}
}

namespace UnityEngine.UI
{
	// Stand-in for the engine's UI text (UnityEngine.UI.Text): a component that only holds its string.
	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
