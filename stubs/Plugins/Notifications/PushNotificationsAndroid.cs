// Stand-in for the (modified) Pushwoosh Android push bridge PushNotificationsAndroid, as the game's
// PushwooshNotification calls it. No push service is reached.
// Really does: a component that, once placed on an object, is the static Instance and keeps the two
// callbacks the game hands it. No push ever arrives, so they are never called. Instance stays null
// while no such component exists, as on devices without the bridge.
using System;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	public static PushNotificationsAndroid Instance = null;

	public Action<bool> RegisteredForPushNotificationsCallback;

	public Action PushNotificationsReceivedCallback;

	void Awake()
	{
		Instance = this;
	}
}
