using System;
using System.Collections;
using UnityEngine;

public class NetworkAbility : MonoBehaviour
{
    /// <summary>
    /// Lazily created singleton: RequestInstance builds a GameObject holding this component when
    /// none exists, and Awake claims the slot only when it is still empty.
    /// </summary>
    static NetworkAbility _instance = null;

    public static NetworkAbility Instance
    {
        get
        {
            return RequestInstance();
        }
        set
        {
            _instance = value;
        }
    }

    static NetworkAbility RequestInstance()
    {
        if(_instance == null)
        {
            GameObject obj = new GameObject("NetworkAbility");
            _instance = obj.AddComponent<NetworkAbility>();
        }
        return _instance;
    }

	/// <summary>
	/// Set by each Check and invoked exactly once per check. A later Check overwrites it, so a ping
	/// still pending reports to the newer callback.
	/// </summary>
	Action<bool> actionCallback;

	bool _internetPossiblyAvailable;

	public static bool isNetworkAvailable { get; private set; }


	[SerializeField]
	bool allowWLAN = true;
	[SerializeField]
	bool allowRoaming = true;
	[SerializeField]
	string pingAddress = "8.8.8.8";
	[SerializeField]
	float waitingTime = 5.0f;

    void Awake()
    {
        if (!_instance) _instance = this;
	}

	public void Check(Action<bool> callback)
	{
		actionCallback = callback;

		// Reachability only reports the link type. Carrier data is gated by allowRoaming and LAN
		// by allowWLAN, and no link fails at once without pinging.
		switch(Application.internetReachability )
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				_internetPossiblyAvailable = allowRoaming;
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				_internetPossiblyAvailable = allowWLAN;
				break;
			default:
				_internetPossiblyAvailable = false;
				break;
		}

		if(_internetPossiblyAvailable)
		{
			StartCoroutine(Ping());
		}
		else 
		{
			isNetworkAvailable = false;
			actionCallback.Invoke(false);
		}
	}

	IEnumerator Ping()
	{
		Ping ping = new Ping(pingAddress);

		float waitStartTime = Time.time;

		// Resumes every frame until the ping completes. After waitingTime seconds (default 5) it
		// reports false and destroys the ping.
		while(!ping.isDone)
		{
			if(Time.time - waitStartTime > waitingTime)
			{
				isNetworkAvailable = false;

				actionCallback.Invoke(false);
				ping.DestroyPing();

				yield break;
			}

			yield return ping;
		}

		// A completed ping whose time is not above zero counts as failure. Here the callback runs
		// before isNetworkAvailable is updated.
		if(ping.time > 0)
		{
			actionCallback.Invoke(true);
			isNetworkAvailable = true;
		}
		else 
		{
			actionCallback.Invoke(false);
			isNetworkAvailable = false;
		}
	}
}
