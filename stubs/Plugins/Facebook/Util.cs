// Replacement for the Facebook SDK sample helper class Util, as the game's login code calls it.
// Really does: parses the "me" profile JSON that FB.API returns. DeserializeJSONProfile gives the
// profile's top-level text and number fields (e.g. "id", "name") as strings; DeserializeJSONFriends
// gives the items of friends.data (each a Dictionary<string,object> with "id"), empty when absent.
using System.Collections.Generic;

public static class Util
{
	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		Dictionary<string, object> json = MiniJSONDecode.Json.Deserialize(response) as Dictionary<string, object>;
		if (json != null)
		{
			foreach (KeyValuePair<string, object> pair in json)
			{
				if (pair.Value is string || pair.Value is long || pair.Value is double)
					profile[pair.Key] = pair.Value.ToString();
			}
		}
		return profile;
	}

	public static List<object> DeserializeJSONFriends(string response)
	{
		Dictionary<string, object> json = MiniJSONDecode.Json.Deserialize(response) as Dictionary<string, object>;
		object friends;
		if (json != null && json.TryGetValue("friends", out friends) && friends is Dictionary<string, object>)
		{
			List<object> data = ((Dictionary<string, object>)friends).ContainsKey("data") ? ((Dictionary<string, object>)friends)["data"] as List<object> : null;
			if (data != null)
				return data;
		}
		return new List<object>();
	}
}
