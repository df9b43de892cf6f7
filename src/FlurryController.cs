using System.Collections.Generic;
using UnityEngine;

namespace Flurry
{
	/// <summary>
	/// The game's analytics wrapper: passes events on to the analytics plug-in. Every logged event
	/// is remembered in PlayerPrefs, so IsSetEvent tells whether it was ever logged.
	/// </summary>
	public class FlurryController
	{
		private const string PREF_EVENT = "FLURRY_EVENT_";

		private static FlurryController _instance;

		public static FlurryController instance
		{
			get
			{
				if (_instance == null)
					_instance = new FlurryController();
				return _instance;
			}
		}

		/// <summary>
		/// True while the numbered RUNS_ events (first three runs) are not all logged yet.
		/// </summary>
		public bool isFireRunsEvent;

		public void Init()
		{
			Debug.Log("Flurry: session started");
		}

		public void LogEvent(string eventName)
		{
			Debug.Log("Flurry: " + eventName);
			SetEvent(eventName);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			string text = eventName;
			foreach (KeyValuePair<string, string> pair in parameters)
				text += " " + pair.Key + "=" + pair.Value;
			Debug.Log("Flurry: " + text);
			SetEvent(eventName);
		}

		public bool IsSetEvent(string eventName)
		{
			return PlayerPrefs.GetInt(PREF_EVENT + eventName, 0) == 1;
		}

		private void SetEvent(string eventName)
		{
			if (!IsSetEvent(eventName))
				PlayerPrefs.SetInt(PREF_EVENT + eventName, 1);
		}

		/// <summary>
		/// Runs events fire until the third run's home display, play tap and result are all logged.
		/// </summary>
		public void SetupRunsTriggerEvents()
		{
			isFireRunsEvent = !(IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY3.ToString())
				&& IsSetEvent(FlurryEventType.RUNS_HOME_TAP_PLAY3.ToString())
				&& IsSetEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY3.ToString()));
		}

		/// <summary>
		/// The player's ammo as a range, e.g. "11-25".
		/// </summary>
		public string GetAmmoRange()
		{
			int ammo = Data.action.ammo;
			if (ammo <= 0) return "0";
			if (ammo <= 10) return "1-10";
			if (ammo <= 25) return "11-25";
			if (ammo <= 50) return "26-50";
			if (ammo <= 100) return "51-100";
			return "101+";
		}

		/// <summary>
		/// A loading time in seconds as a range, e.g. "5-10".
		/// </summary>
		public static string GetLoadingTimeRange(double seconds)
		{
			if (seconds < 5) return "0-5";
			if (seconds < 10) return "5-10";
			if (seconds < 20) return "10-20";
			if (seconds < 30) return "20-30";
			if (seconds < 60) return "30-60";
			return "60+";
		}
	}
}
