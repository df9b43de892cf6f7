/*
 * Holds a static instance slot, a start-up clear flag and two assignable iOS push-notification
 * callbacks.
 */
using UnityEngine;
using System;

public class PushNotificationsIOS : MonoBehaviour {
	
	[SerializeField]
	private bool clearNotificationOnStart = true;
	
	public static PushNotificationsIOS Instance = null;
	
	public Action<bool> RegisteredForPushNotificationsCallback;
	
	public Action PushNotificationsReceivedCallback;

}
