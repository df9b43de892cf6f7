// Stand-in for the Parse SDK 1.x ParseCloud, as the game calls it: cloud functions run by the
// in-process ParseServer (no network).
// Really does: "GetEventData" reads the event definitions the game ships (Resources text asset
// "Json/Event", loaded on the calling thread) and answers a Dictionary<string,object> {eventID,
// choosenIndex, remainingMiliseconds} for the current UTC time (see ParseServer). Any other function
// name fails. The task completes on a worker thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			if (name == "GetEventData")
			{
				TextAsset events = Resources.Load<TextAsset>("Json/Event");
				string text = events != null ? events.text : null;
				return ParseObject.Complete(() => (T)(object)ParseServer.GetEventData(text, DateTime.UtcNow));
			}
			return ParseObject.Complete<T>(() => { throw new InvalidOperationException("Cloud function not found: " + name); });
		}
	}
}
