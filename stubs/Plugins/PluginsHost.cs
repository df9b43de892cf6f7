// Part of the plug-in stand-ins: their HOST INTERFACE (not plug-in API), for the start program and the tests.
// Really does: PluginsHost.Reset(), called at each boot, puts the stand-ins' own state back as at a fresh start
// of the app: the Facebook stand-in signed out with no callbacks waiting, Chartboost with no listeners, the
// billing stand-in with no recorded purchases, and the Parse stand-in's rows read
// again from PARSE_DATA_FILE (none when it is not set). BackEndCalls counts the Parse stand-in's calls, whose
// answers come on worker threads, and BackEndCallsInFlight those not answered yet, so that the host can let
// them land before it goes on.
using System.Threading;

public static class PluginsHost
{
	internal static int calls, inFlight;

	public static int BackEndCalls
	{
		get { return Volatile.Read(ref calls); }
	}

	public static int BackEndCallsInFlight
	{
		get { return Volatile.Read(ref inFlight); }
	}

	public static void Reset()
	{
		FB.Reset();
		PluginCallbacks.Reset();
		Parse.ParseServer.Reset();
		ChartboostSDK.Chartboost.Reset();
		GoogleIAB.Reset();
	}
}
