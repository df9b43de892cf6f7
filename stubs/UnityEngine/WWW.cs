// Stand-in for UnityEngine.WWW, WWWForm and Ping (Unity 4).
// Really does: WWW makes a real HTTP GET (or POST with data) with HttpClient in the background, or reads a
// file:// URL; isDone turns true when it has finished (a yielded WWW waits for that); EscapeURL/UnEscapeURL
// use form-URL encoding. Ping never sends a packet: it is done at once, with a time of 20 ms unless the
// environment variable INTERNET_REACHABLE is "0", then -1.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			System.Threading.Interlocked.Increment(ref Engine.downloads);
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://")) data = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						using var response = postData == null ? await client.GetAsync(url) : await client.PostAsync(url, new ByteArrayContent(postData));
						data = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.Message; }
				done = true;
				System.Threading.Interlocked.Decrement(ref Engine.downloads);
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? new UTF8Encoding(false).GetString(data) : ""; } }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlDecode(s, e); }
	}

	// Form data for a POST (only held: the Facebook stand-in receives it).
	public class WWWForm
	{
		internal readonly System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields[fieldName] = contents; }
	}

	public sealed class Ping
	{
		public Ping(string address) { }
		public bool isDone { get { return true; } }
		public int time { get { return Application.Reachable ? 20 : -1; } }
		public void DestroyPing() { }
	}
}
