// Stand-in for the Facebook SDK 6.x calls the game makes (FB, FBResult, Facebook.HttpMethod and the
// delegates): sign-in without Facebook.
// Really does: signs in the local user named by environment variables. FB_USER_ID is the user's id
// and FB_USER_NAME the name (the id when unset); FB_FRIENDS lists friends as "id:name,id:name".
// Init completes; Login signs that user in, or fails as a cancelled login (FBResult.Error set) when
// FB_USER_ID is unset; Logout signs out (UserId is then ""). API answers "me?..." with the profile
// {id, name, friends:{data:[{id, name}]}}, "/me/likes/<page>" with {"data":[]} unless FB_LIKES (page ids,
// comma-separated) names the page, then with the page in data and a "paging" object, and logs
// and accepts a "me/photos" POST (with its form); other queries fail, and so does every query while
// there is no connection (INTERNET_REACHABLE is "0"). As with the real SDK, every
// callback arrives a frame later on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }
	/// <summary>Null on success.</summary>
	public string Error { get; private set; }

	internal FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	static string userId = "";

	public static bool IsLoggedIn
	{
		get { return userId != ""; }
	}

	/// <summary>"" when logged out.</summary>
	public static string UserId
	{
		get { return userId; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[FB] Init");
		if (onInitComplete != null)
			PluginCallbacks.Post(() => onInitComplete());
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		string id = Environment.GetEnvironmentVariable("FB_USER_ID");
		FBResult result;
		if (string.IsNullOrEmpty(id))
		{
			Debug.Log("[FB] Login cancelled (FB_USER_ID is not set)");
			result = new FBResult("{\"is_logged_in\":false,\"user_id\":\"\",\"cancelled\":true}", "User cancelled login");
		}
		else
		{
			userId = id;
			Debug.Log("[FB] Login " + id + " (" + scope + ")");
			result = new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + id + "\"}");
		}
		if (callback != null)
			PluginCallbacks.Post(() => callback(result));
	}

	/// <summary>Host interface: signed out, as at a fresh start of the app.</summary>
	internal static void Reset()
	{
		userId = "";
	}

	public static void Logout()
	{
		Debug.Log("[FB] Logout");
		userId = "";
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
	{
		string path = query.TrimStart('/');
		FBResult result;
		if (!IsLoggedIn)
			result = new FBResult("", "Not logged in");
		else if (Environment.GetEnvironmentVariable("INTERNET_REACHABLE") == "0")
			result = new FBResult("", "No connection");
		else if (method == Facebook.HttpMethod.GET && (path == "me" || path.StartsWith("me?")))
			result = new FBResult(ProfileJson());
		else if (method == Facebook.HttpMethod.GET && path.StartsWith("me/likes/"))
			result = new FBResult(Array.IndexOf((Environment.GetEnvironmentVariable("FB_LIKES") ?? "").Split(','), path.Substring(9)) < 0 ? "{\"data\":[]}"
				: "{\"data\":[{\"id\":\"" + path.Substring(9) + "\"}],\"paging\":{\"cursors\":{}}}");
		else if (method == Facebook.HttpMethod.POST && path.StartsWith("me/photos"))
		{
			Debug.Log("[FB] Photo posted");
			result = new FBResult("{\"id\":\"" + DateTime.UtcNow.Ticks + "\"}");
		}
		else
			result = new FBResult("", "Unsupported request: " + method + " " + query);
		Debug.Log("[FB] API " + method + " " + query + (result.Error != null ? " -> " + result.Error : ""));
		if (callback != null)
			PluginCallbacks.Post(() => callback(result));
	}

	static string ProfileJson()
	{
		List<object> friends = new List<object>();
		string list = Environment.GetEnvironmentVariable("FB_FRIENDS");
		if (!string.IsNullOrEmpty(list))
		{
			foreach (string entry in list.Split(','))
			{
				string[] parts = entry.Split(new[] { ':' }, 2);
				friends.Add(new Dictionary<string, object> { { "id", parts[0].Trim() }, { "name", parts.Length > 1 ? parts[1].Trim() : "" } });
			}
		}
		string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
		return MiniJSONDecode.Json.Serialize(new Dictionary<string, object>
		{
			{ "id", userId },
			{ "name", string.IsNullOrEmpty(name) ? userId : name },
			{ "friends", new Dictionary<string, object> { { "data", friends } } }
		});
	}
}
