/*
 * Exercises the Parse REST API with blocking WebRequest calls. Each method builds a URL with query
 * parameters, adds the application id and REST key headers, waits on GetResponse, checks the
 * status code and reads the whole body. Start installs a certificate validation callback and then
 * runs LessThen and GreaterThen in that order. LoginUser stores a session token and object id in
 * fields that UpdateUser needs, so a login must succeed before an update. Because the calls block,
 * each one holds the calling thread, Unity's main thread when run from Start, until the server
 * answers.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ParseTester : MonoBehaviour
{
	/// <summary>
	/// Session token from LoginUser, sent as X-Parse-Session-Token by UpdateUser. It is null until
	/// a login succeeds.
	/// </summary>
	private string token;
	/// <summary>
	/// Object id of the logged-in user from LoginUser, appended to the users URL in UpdateUser.
	/// </summary>
	private string coolDudeId;

	public ParseTester ()
	{
	}

	void Start () {
		// ServicePointManager is static, so this callback governs every HTTPS WebRequest in the
		// process. It accepts a certificate only when the chain and name checks report no errors,
		// and each run of Start adds one more delegate.
		ServicePointManager.ServerCertificateValidationCallback += delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
			return sslPolicyErrors == SslPolicyErrors.None;
		};
		LessThen();
		GreaterThen();
	}


	void GetOneUser(){
		string url = "https://api.parse.com/1/classes/_User/";
		// Only the value of each "key=value" pair is escaped, so the '=' stays and the server
		// gets the where parameter; the same applies to every pair below.
		string where =  "where=" + WWW.EscapeURL("{\"username\":\"cooldude\"}");

		WebRequest webRequest = WebRequest.Create (url + "?" + where); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		// GetResponse blocks until the reply arrives. Error statuses surface as a WebException
		// instead of reaching the check below, and only LoginUser catches that exception.
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;

		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
			JSONObject json = JSONObject.Parse(response);
			// Parse returns query matches in a results array. Only the first match is parsed, and
			// an empty array ends the method.
			JSONArray results = json.GetArray("results");
			
			
			if(results.Length > 0){
				JSONObject user = JSONObject.Parse(results[0].ToString());
			}
			else{
				//No Highscore
				return;
			}
		}
	}

	/// <summary>
	/// limit=1 with order=-SCORE asks for the single LeaderBoard row with the highest SCORE; the
	/// minus sign means descending.
	/// </summary>
	void GetSortLimit(){
		string limit = "limit=1";
		string orderby = "order=-SCORE";
		
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		
		WebRequest webRequest = WebRequest.Create (url + "?" + limit + "&" + orderby); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	void CreateUser(){
		string url = "https://api.parse.com/1/users";
		WebRequest webRequest = WebRequest.Create (url); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "POST";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;

		using  (var stream = webRequest.GetRequestStream())
		{
			// Creating a user through the users endpoint answers 201 Created, which is why the
			// check below differs from the GET methods.
			string json = "{\"username\":\"cooldude\",\"password\":\"PASSWORD_PLACEHOLDER\",\"data\":\"0;0;0;0;0;0;0\"}";
			using (var writer = new StreamWriter(stream))
			{
				writer.Write(json);
			}
		}

		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.Created)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	/// <summary>
	/// Sends the credentials as query parameters of a GET to the login endpoint and, on success,
	/// stores sessionToken and objectId and returns true. A failed login makes GetResponse throw a
	/// WebException, which is caught and returned as false, leaving both fields as they were.
	/// </summary>
	bool LoginUser(){
		string url = "https://api.parse.com/1/login";
		string un =  "username=" + WWW.EscapeURL("cooldude");
		string pw =  "password=" + WWW.EscapeURL("PASSWORD_PLACEHOLDER");
		
		WebRequest webRequest = WebRequest.Create (url + "?" + un + "&" + pw); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		try{
			HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
			using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
			{ 
				string response = streamReader.ReadToEnd(); 
				JSONObject json = JSONObject.Parse(response);
				token = json.GetString("sessionToken");
				coolDudeId = json.GetString("objectId");
			}
		}
		catch( WebException){
			return false;
		}
		
		return true;
	}

	void CreateHightScore(){
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		WebRequest webRequest = WebRequest.Create (url); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "POST";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		using  (var stream = webRequest.GetRequestStream())
		{
			// Posting to the class URL creates a new row on each call, so every call adds another
			// row, even with the same FB_ID. Success is 201 Created.
			string json = "{\"FB_ID\":\"myFB_ID\",\"SCORE\":0,\"data\":\"234234234324234\"}";
			using (var writer = new StreamWriter(stream))
			{
				writer.Write(json);
			}
		}
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.Created)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}


	/// <summary>
	/// Needs LoginUser first: the URL ends with coolDudeId, and the session token header authorizes
	/// changing that user.
	/// </summary>
	void UpdateUser(){
		string url = "https://api.parse.com/1/users/" + coolDudeId;
		WebRequest webRequest = WebRequest.Create (url); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "PUT";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		webRequest.Headers["X-Parse-Session-Token"] = token;
		
		using  (var stream = webRequest.GetRequestStream())
		{
			string json = "{\"data\":\"sadfasdfasdfasdf\"}";
			using (var writer = new StreamWriter(stream))
			{
				writer.Write(json);
			}
		}
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		// A PUT that succeeds answers 200 OK; its body is read, which closes the response.
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	
	void UpdateHightScore(){
		// Targets one fixed LeaderBoard object by its id and changes only its SCORE field, leaving
		// its other fields as they are.
		string url = "https://api.parse.com/1/classes/LeaderBoard/aS51QQOUGX";
		WebRequest webRequest = WebRequest.Create (url); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "PUT";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		using  (var stream = webRequest.GetRequestStream())
		{
			string json = "{\"SCORE\":696969}";
			using (var writer = new StreamWriter(stream))
			{
				writer.Write(json);
			}
		}
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		// Same 200 check as UpdateUser.
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	void ArrayTest(){
		string limit = "limit=10";
		string orderby = "order=-SCORE";
		string inArray = string.Empty;
		// The two ids are joined as quoted JSON strings, giving "myFB_ID","1000000000000001". $in
		// then matches rows with either FB_ID, highest SCORE first, at most 10 rows.
		inArray += "\"myFB_ID\"";
		inArray += "," + "\"1000000000000001\"";
		string where = "where=" + WWW.EscapeURL("{\"FB_ID\":{\"$in\":[" + inArray + "]}}");
		
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		
		WebRequest webRequest = WebRequest.Create (url + "?" + where + "&" + orderby + "&" + limit); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
		   return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
		   string response = streamReader.ReadToEnd(); 
		}
	}

	/// <summary>
	/// Finds the two scores at or just above 150. $gte keeps SCORE ≥ 150, $nin drops FB_ID 3545345,
	/// and ascending order with limit=2 puts the closest scores first. With other rows scoring 140,
	/// 150, 170 and 300, it returns 150 and 170.
	/// </summary>
	void GreaterThen(){
		string limit = "limit=2";
		string orderby = "order=SCORE";
		string value = "150";
		string id = "3545345";
		string where = "where=" + WWW.EscapeURL("{\"SCORE\":{\"$gte\":" + value + "},\"FB_ID\":{\"$nin\":[\"" + id + "\"]}}");
		
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		
		WebRequest webRequest = WebRequest.Create (url + "?" + where + "&" + orderby + "&" + limit); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	/// <summary>
	/// Mirror of GreaterThen: $lte with descending order returns the two highest scores at or below
	/// 150, again excluding FB_ID 3545345. With rows scoring 100, 120 and 150, it returns 150 and
	/// 120.
	/// </summary>
	void LessThen(){
		string limit = "limit=2";
		string orderby = "order=-SCORE";
		string value = "150";
		string id = "3545345";
		string where = "where=" + WWW.EscapeURL("{\"SCORE\":{\"$lte\":" + value + "},\"FB_ID\":{\"$nin\":[\"" + id + "\"]}}");
		
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		
		WebRequest webRequest = WebRequest.Create (url + "?" + where + "&" + orderby + "&" + limit); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}

	/// <summary>
	/// count=1 with limit=0 asks for the number of matching rows and none of the rows themselves.
	/// The where built below is {"FB_ID":{"$ne":"1000000000000001"},"SCORE":{"$gte":15}}, so it
	/// counts rows from other FB_IDs with SCORE at least 15.
	/// </summary>
	void Count(){
		string limit = "limit=0";
		string orderby = "order=-SCORE";
		string count = "count=1";
		string value = "15";
		string id = "\"1000000000000001\"";
		string scoreFilter = "\"SCORE\":{\"$gte\":" + value + "}";
		string idFilter = "\"FB_ID\":{\"$ne\":" + id + "}";
		
		string url = "https://api.parse.com/1/classes/LeaderBoard/";
		
		// Both conditions go in one where parameter, which the server applies together.
		WebRequest webRequest = WebRequest.Create (url + "?where=" + WWW.EscapeURL("{" + idFilter + "," + scoreFilter + "}") + "&" + orderby + "&" + count + "&" + limit); 
		webRequest.ContentType = "application/json";
		webRequest.Method = "GET";
		webRequest.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
		webRequest.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;
		
		HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse(); 
		if(httpResponse.StatusCode != HttpStatusCode.OK)
			return;
		
		using(var streamReader = new StreamReader(httpResponse.GetResponseStream())) 
		{ 
			string response = streamReader.ReadToEnd(); 
		}
	}
}
