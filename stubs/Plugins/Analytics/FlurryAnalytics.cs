// Stand-in for the Prime31 Flurry analytics back end (Prime31.FlurryAnalytics) as the game calls it.
// Really does: logs the call to the Unity log; nothing is sent anywhere.
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void onEndSession()
		{
			Debug.Log("[Flurry] onEndSession");
		}
	}
}
