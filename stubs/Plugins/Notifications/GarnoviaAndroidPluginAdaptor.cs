// Stand-in for the Android local-notification bridge GarnoviaAndroidPluginAdaptor, as the game's
// NotificationManager calls it. Nothing is shown on a device.
// Really does: keeps the pending notifications in memory, readable through Pending (id -> due time in
// UTC, title, message), and logs each change. Setting an id again replaces it; clearing removes it.
// The static instance is created on first access.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GarnoviaAndroidPluginAdaptor
{
	public struct Notification
	{
		public DateTime due;
		public string title;
		public string message;
	}

	static GarnoviaAndroidPluginAdaptor _instance;

	public static GarnoviaAndroidPluginAdaptor instance
	{
		get
		{
			if (_instance == null)
				_instance = new GarnoviaAndroidPluginAdaptor();
			return _instance;
		}
	}

	/// <summary>The notifications waiting to be shown, by id.</summary>
	public readonly Dictionary<int, Notification> Pending = new Dictionary<int, Notification>();

	public void SetPendingNotificationBySeconds(int id, int seconds, string title, string message, bool flag)
	{
		Notification n = new Notification { due = DateTime.UtcNow.AddSeconds(seconds), title = title, message = message };
		Pending[id] = n;
		Debug.Log("[Notifications] Pending " + id + " in " + seconds + " s (" + n.due.ToString("u") + "): " + title + " - " + message);
	}

	public void ClearPendingNotification(int id)
	{
		Pending.Remove(id);
		Debug.Log("[Notifications] Cleared " + id);
	}
}
