/*
 * Static setters store the push registration and receipt callbacks on
 * PushNotificationsAndroid.Instance; if no instance exists yet, the callback is dropped without
 * error.
 */
using UnityEngine;

public class PushwooshNotification : MonoBehaviour
{

	public static void SetPushNotificationRegisteredCallback(System.Action<bool> callback)
	{
		if(PushNotificationsAndroid.Instance!=null)
		{
			PushNotificationsAndroid.Instance.RegisteredForPushNotificationsCallback = callback;
		}
	}

	public static void SetPushNotificationReceivedCallback(System.Action callback)
	{
		if(PushNotificationsAndroid.Instance!=null)
		{
			PushNotificationsAndroid.Instance.PushNotificationsReceivedCallback = callback;
		}
	}

	
}
