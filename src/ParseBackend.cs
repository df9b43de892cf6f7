/*
 * Runs the login and cloud-save flow of the preload scene. It picks a backend key set, checks that
 * a test URL answers, and signs the player in with Facebook or as a guest account tied to the
 * device. It then keeps one serialized game-data string in sync with Parse. Every backend step has
 * two branches chosen by USE_PARSE_SDK: direct HTTP calls to the Parse REST API, or Parse SDK
 * tasks whose continuations hand their Unity work to DoOnMainThread.ExecuteOnMainThread. Handlers
 * only raise the setData, runGame and leaderBoardUpdated flags. FixedUpdate later applies the
 * data, starts the game or notifies LeaderBoard.action on the main thread.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ZombieRush.Event;
using System;
using Parse;
using System.Linq;


/// <summary>
/// Besides the Singleton base, Awake also assigns the static instance field, so callers here reach
/// the object either way.
/// </summary>
public class ParseBackend : Singleton<ParseBackend>
{
	/// <summary>
	/// Each credential comes as a development and production pair; Awake copies one member of every
	/// pair into the static properties below, chosen by DEVELOPMENT_VERSION.
	/// </summary>
	private const string PRODUCTION_APPID = "YOUR_PRODUCTION_APP_ID";
	private const string DEVELOPMENT_APPID = "YOUR_DEVELOPMENT_APP_ID";
	
	private const string PRODUCTION_RESTAPI_KEY = "YOUR_PRODUCTION_REST_API_KEY";
	private const string DEVELOPMENT_RESTAPI_KEY = "YOUR_DEVELOPMENT_REST_API_KEY";
	
	private const string PRODUCTION_MASTERKEY = "YOUR_PRODUCTION_MASTER_KEY";
	private const string DEVELOPMENT_MASTERKEY = "YOUR_DEVELOPMENT_MASTER_KEY";

    private const string PRODUCTION_DOTNETKEY = "YOUR_PRODUCTION_DOTNET_KEY";
    private const string DEVELOPMENT_DOTNETKEY = "YOUR_DEVELOPMENT_DOTNET_KEY";
		
	/// <summary>
	/// Header names put on every REST request in the non-SDK branches; the shown requests send the
	/// application id and REST key.
	/// </summary>
	public const string HEADER_APPID = "X-Parse-Application-Id";
	public const string HEADER_RESTAPIKEY = "X-Parse-REST-API-Key";
	public const string HEADER_MASTERKEY = "X-Parse-Master-Key";

    /// <summary>
    /// Chooses between the raw REST branch and the Parse SDK branch in every backend method; Awake
    /// sets it to true before any of them can run.
    /// </summary>
    public static bool USE_PARSE_SDK = true;

	public static ParseBackend instance;
	
	/// <summary>
	/// Inspector switch read once in Awake; choosing production destroys developmentCanvas, so that
	/// reference must be assigned in a production build.
	/// </summary>
	public bool DEVELOPMENT_VERSION = true;
	/// <summary>
	/// Serialized game state shared by every login path; it is stored remotely after
	/// EscapeURLAndString and turned back with UnEscapeURLAndString when read.
	/// </summary>
	public string currentGameData = string.Empty;

	/// <summary>
	/// deviceUserID is the objectId of the guest account, whose username and password are both
	/// deviceID; FBUserID is the objectId of the player's LeaderBoard row, used in REST update
	/// URLs.
	/// </summary>
	public string deviceUserID = string.Empty;
	public string deviceID = string.Empty;
	public string FBUserID = string.Empty;
	public string sessionToken = string.Empty;
	public string facebookName = string.Empty;
	/// <summary>
	/// Last score known to be on the server; SaveFbUserScore uploads only scores greater than or
	/// equal to this.
	/// </summary>
	public int currentHighScore;

	/// <summary>
	/// Starts with the development values; Awake overwrites all four keys before any request is
	/// made.
	/// </summary>
	private static string _APP_ID = DEVELOPMENT_APPID;
	public static string APP_ID
	{
		get { return _APP_ID; }
		private set{ _APP_ID = value; }
	}

	private static string _RESTAPI_KEY = DEVELOPMENT_RESTAPI_KEY;
	public static string RESTAPI_KEY
	{
		get { return _RESTAPI_KEY; }
		private set{ _RESTAPI_KEY = value; }
	}

	private static string _MASTER_KEY = DEVELOPMENT_MASTERKEY;
	public static string MASTER_KEY
	{
		get { return _MASTER_KEY; }
		private set{ _MASTER_KEY = value; }
	}

	private static string _DOTNET_KEY = DEVELOPMENT_DOTNETKEY;
	public static string DOTNET_KEY
	{
		get { return _DOTNET_KEY; }
		private set{ _DOTNET_KEY = value; }
	}

	//FB
	public bool isFBPlayer;
	public Transform developmentCanvas;

	//UI
	public GameObject mainTextObject;
	public GameObject pleaseWaitObject;
	public GameObject shareTextObject;
	public GameObject[] buttons;

	//No Internet
	public GameObject noInternetPopup;
	/// <summary>
	/// When true, CheckInternet only toggles the popup and neither starts Facebook init nor hides
	/// the login buttons.
	/// </summary>
	[HideInInspector] public bool isLoadingLevel;

	//AssetBundle Loading
	[HideInInspector] public bool assetBundleFinishedLoading;

	//Booleans
	private bool setData = false;
	/// <summary>
	/// Set only in TryingToLogIn; once set, resuming the app no longer re-shows the login buttons
	/// through OnApplicationPause.
	/// </summary>
	private bool loginInProgress = false;
	/// <summary>
	/// Makes StartGame refresh the running game's state instead of loading scene 1; set by
	/// LoginToFbDuringGameplay and cleared by StartGame.
	/// </summary>
	private bool updateDataDuringGameplay = false;

	//Cache
	private static bool runGame;
	private static bool leaderBoardUpdated;
	/// <summary>
	/// Stays Checking while CheckInternet waits, then becomes Positive or Negitive depending on
	/// CheckURL.
	/// </summary>
	public InternetStatus hasInternet;
	/// <summary>
	/// Facebook profile fields parsed from the "me" response; the same dictionary is also handed to
	/// InitPlugins.profile.
	/// </summary>
	private Dictionary<string,string> profile;

	private void Awake()
	{
        USE_PARSE_SDK = false;
        USE_PARSE_SDK = true;

        isFBPlayer = false;
		instance = this;
		// This identifier later serves as both username and password of the guest Parse account.
		deviceID = SystemInfo.deviceUniqueIdentifier;
		if(DEVELOPMENT_VERSION)
		{
			APP_ID = DEVELOPMENT_APPID;
			RESTAPI_KEY = DEVELOPMENT_RESTAPI_KEY;
			MASTER_KEY = DEVELOPMENT_MASTERKEY;
            DOTNET_KEY = DEVELOPMENT_DOTNETKEY;
        }
		else
		{
			APP_ID = PRODUCTION_APPID;
			RESTAPI_KEY = PRODUCTION_RESTAPI_KEY;
			MASTER_KEY = PRODUCTION_MASTERKEY;
            DOTNET_KEY = PRODUCTION_DOTNETKEY;
            // Production builds also drop the development canvas, so it never appears outside
            // development.
            Destroy(developmentCanvas.gameObject);
		}

        if (USE_PARSE_SDK)
        {
            // The prefab path follows DEVELOPMENT_VERSION the same way the keys do. Parenting it
            // under this object ties its lifetime to the backend object.
            GameObject parseInitializer = Instantiate(Resources.Load<GameObject>(DEVELOPMENT_VERSION ? "Prefabs/Parse/DevelopmentParseInitializer" : "Prefabs/Parse/ProductionParseInitializer"), Vector3.zero, Quaternion.identity) as GameObject;
            parseInitializer.transform.parent = this.transform;
        }
    }
	private void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume, with pauseStatus false, in scene 0 with no Facebook login started brings
		// the login buttons back.
		if(!pauseStatus)
		{
			if(Application.loadedLevel == 0 && !loginInProgress)
			{
				StartCoroutine(ShowButtons());
			}
		}
	}

	private void Start()
	{
		// The callback added here accepts a server certificate only when there are no SSL policy
		// errors; it applies to the HttpWebRequest calls in this class.
		ServicePointManager.ServerCertificateValidationCallback += ( sender,  certificate,  chain,  sslPolicyErrors)=>
		{ return sslPolicyErrors == SslPolicyErrors.None;
		};
		
		Debug.LogWarning("SetLocal Start");
		// Local data is loaded first so currentGameData holds a baseline before any login. The
		// create-account paths upload Data.action.GetData() as the new account's data.
		Data.action.SetLocalData();
		currentGameData = Data.action.GetData();
		
		StartCoroutine(ShowButtons());
    }
		
	
	/// <summary>
	/// Handles at most one flag per tick, because setData returns early. A login that raises
	/// setData and runGame applies the data on one tick and starts the game on a later one.
	/// Example: tick 1 calls SetData, tick 2 calls StartGame if events are ready.
	/// leaderBoardUpdated is checked only on ticks where neither earlier branch returned.
	/// </summary>
	private void FixedUpdate()
	{

		if(setData)
		{
			setData = false;
			Data.action.SetData(currentGameData);
			return;
		}
		
		if(runGame)
		{
			// runGame stays raised tick after tick until offline mode is on or EventManager
			// reports the event retrieved; only then does StartGame run, once.
			if(Data.action.isOfflineMode == true || EventManager.isEventRetrieved == true)
			{
		        StartGame();
				runGame = false;
				return;
		    }
		}
		if(leaderBoardUpdated)
		{
			leaderBoardUpdated = false;
			LeaderBoard.action.OnScoreSaved();
		}
	}

	private void Update()
	{
		if(Application.loadedLevel == 0)
		{
			// In the preload scene Escape first closes the no-internet popup; only when that popup
			// is hidden does it quit.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(noInternetPopup.activeSelf == true)
				{
					BackFromNoInternetPopupInPreloadScene();
				}
				else
				{
					Debug.Log("Quit");
					Application.Quit();
				}
			}
		}	
    }

	/// <summary>
	/// Calls the GetEventData cloud function and expects eventID, choosenIndex and
	/// remainingMiliseconds in the result. int.Parse throws if either number is missing from the
	/// string form or not an integer. All of this is queued to the main thread because
	/// CallCloudFunction invokes its callback from a task continuation. The optional callback runs
	/// after EventManager has been updated.
	/// </summary>
	public void RetrievingCurrentEvent(Action callback = null)
	{
		CallCloudFunction("GetEventData",
		delegate(Dictionary<string, object> eventData)
		{
			  DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
				EventManager.Instance.RetrievingCurrentEvent(eventData["eventID"].ToString(), int.Parse(eventData["choosenIndex"].ToString()), int.Parse(eventData["remainingMiliseconds"].ToString()));
				if(null!=callback) {
					callback();
				}
			  });
		});
	}

	/// <summary>
	/// Always sends an empty parameter dictionary. The callback runs only on success with a
	/// non-null result, on the task's continuation thread, so callers must move Unity work to the
	/// main thread themselves. Failures are only logged.
	/// </summary>
	public void CallCloudFunction(string functionName, Action<Dictionary<string, object>> callback)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		ParseCloud.CallFunctionAsync<Dictionary<string, object>>(functionName, parameters).ContinueWith(t => {
			if(t.IsFaulted) 
				Debug.LogError( t.Exception.GetBaseException ().Message );
			if(t.IsCanceled) 
				Debug.LogError( "Canceled!" );
			
			// The short-circuit order reads t.Result only for a task that completed normally;
			// reading Result of a faulted task would rethrow its exception.
			if(t.IsFaulted  ||  t.IsCanceled  ||  (null==t.Result))
			{
				Debug.LogError( "t.Result is NULL" );
				return;
			}

			callback( t.Result );
		});
	}
	
	/// <summary>
	/// Strips one enclosing pair of double quotes, then one of single quotes, assuming the closing
	/// character matches without checking it. Example: "\"'abc'\"" becomes "'abc'" and then "abc".
	/// The input must be non-empty; the length check on the second test covers a value that was
	/// exactly two double quotes.
	/// </summary>
	public static string GetParsedString(string text)
	{
		if(text[0] == '"')
		{
			text = text.Remove(0,1);
			text = text.Remove(text.Length -1,1);
		}
		
		if(text.Length > 0 && text[0] == '\'')
		{
			text = text.Remove(0,1);
			text = text.Remove(text.Length -1,1);
		}
		return text;
	}

	/// <summary>
	/// Stops and restarts by name, so a check started this way is replaced rather than doubled.
	/// </summary>
	public void RetryInternetConnection()
	{
		noInternetPopup.SetActive(false);
		StopCoroutine("CheckInternet");
		StartCoroutine("CheckInternet");
	}
	
	/// <summary>
	/// Blocks the caller while the request runs, up to 4.5 s each for the response and for reading.
	/// HttpWebRequest throws a WebException for error statuses and network failures, and those land
	/// in the catch as Negitive.
	/// </summary>
	public void CheckURL (string resource)
	{
		HttpWebRequest request = WebRequest.Create(resource) as HttpWebRequest;
		request.Timeout = 4500;
		request.ReadWriteTimeout = 4500;
		
		try
		{	
			using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
			{	
				// Accepts 200 through 298; for example 200 and 204 pass, 299 does not.
				bool inSuccessRange = (int)response.StatusCode < 299 && response.StatusCode >= HttpStatusCode.OK;
				if (inSuccessRange)
				{	using(var reader = new StreamReader(response.GetResponseStream()))
					{
						hasInternet = InternetStatus.Positive;
					}
				}
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
			hasInternet = InternetStatus.Negitive;
		}
	}

	/// <summary>
	/// CheckURL runs synchronously, so hasInternet is normally settled before the loop, which then
	/// yields nothing. On Positive it hides the popup and starts FB.Init, whose completion calls
	/// OnFacebookInitDone; on failure it shows the popup and keeps the buttons hidden.
	/// </summary>
	IEnumerator CheckInternet()
	{
		hasInternet = InternetStatus.Checking;
		// The URL comes from the MAINTENANCE_URL environment variable, falling back to a fixed
		// address when it is unset.
		CheckURL(Environment.GetEnvironmentVariable("MAINTENANCE_URL") ?? "https://maintenance-check.example/maintenance.txt");

		while(hasInternet == InternetStatus.Checking)
		{
			yield return 0;
		}

		if(hasInternet == InternetStatus.Positive)
		{
			noInternetPopup.SetActive(false);
			if(!isLoadingLevel)
				FB.Init(OnFacebookInitDone);
		}
		else
		{
			noInternetPopup.SetActive(true);
			if(!isLoadingLevel)
				HideButtons();
		}
	}

	void RequestFacebookName ()
	{
		Debug.Log("Request Facebook Name");
		// Asks for id, name and up to 100 friend ids in one call; the response goes to
		// APICallback.
		FB.API("me?fields=id,name,friends.limit(100).fields(id)" , Facebook.HttpMethod.GET , APICallback);
	}

	void OnFacebookInitDone()
	{	
	     // An existing Facebook session skips the login dialog and goes straight to the profile
	     // request.
	     if(FB.IsLoggedIn)
	     {
			RequestFacebookName();
	     }
	     else
	     {
			TryingToLogIn();
	     }
	}

	void LoginCallback(FBResult result)
	{
		// A login error or a dismissed dialog, which leaves FB.IsLoggedIn false, returns the
		// player to the login buttons.
		if(result.Error != null)
		{
			StartCoroutine(ShowButtons());
		}
		else if(!FB.IsLoggedIn)
		{
			StartCoroutine(ShowButtons());
		}
		else
		{
			RequestFacebookName();
		}
	}

	/// <summary>
	/// Profile and friends are both parsed from the same response text. With a name present, the
	/// flow continues to CheckIfPlayerExist, which sees the Facebook session and goes to
	/// CheckIfFbPlayerExist. On an API error the connection popup repeats the request.
	/// </summary>
	void APICallback(FBResult result)
	{
		if(result.Error != null)
		{
			Debug.LogError("Error to get Facebook Name: " + result.Error);
			SystemConnectionPopup.Instance.InitializeAndShow(() =>
			{
				RequestFacebookName();
			});
			return;
		}

		profile = Util.DeserializeJSONProfile(result.Text);
		InitPlugins.friends = Util.DeserializeJSONFriends(result.Text);
		InitPlugins.profile = profile;
		
		if(profile.ContainsKey("name"))
		{
		  facebookName = profile["name"];
		  Data.action.fb_playerName = facebookName;	
		  CheckIfPlayerExist();
		}
		else
		{
			// Without a name the session is dropped and a placeholder name stored. The popup's
			// action reruns OnFbLoginClicked, which restarts from the connectivity check.
			Debug.LogWarning("Game cannot access to get user name from facebook. Need to relogin to solve this problem.");
			FB.Logout();
			facebookName = "-";
			SystemConnectionPopup.Instance.InitializeAndShow(() =>
			{
				OnFbLoginClicked();
			});
		}
	}

	/// <summary>
	/// All work happens before the yield break, so starting this coroutine updates the UI right
	/// away; the LoginButtons values index into buttons, which must have entries at those
	/// positions.
	/// </summary>
	public IEnumerator ShowButtons()
	{
		mainTextObject.SetActive(true);
		pleaseWaitObject.SetActive(false);
		shareTextObject.SetActive(true);
		
		buttons[(int)LoginButtons.FB_Login].SetActive(true);
		buttons[(int)LoginButtons.Guest_Login].SetActive(true);
		
		yield break;
	}
	/// <summary>
	/// Mirror of ShowButtons, with the please-wait text shown in place of the main and share texts.
	/// </summary>
	public void HideButtons()
	{
		mainTextObject.SetActive(false);
		pleaseWaitObject.SetActive(true);
		shareTextObject.SetActive(false);
		
		buttons[(int)LoginButtons.FB_Login].SetActive(false);
		buttons[(int)LoginButtons.Guest_Login].SetActive(false);
	}

	public void OnFbLoginClicked()
	{
		// Clearing offline mode makes FixedUpdate wait for the current event before starting the
		// game.
		Data.action.isOfflineMode = false;
		HideButtons();
		StartCoroutine(CheckInternet());
	}

	void TryingToLogIn()
	{
		loginInProgress = true;
	    // Requests email, publishing and friend-list permissions; LoginCallback receives the
	    // outcome while the buttons stay hidden.
	    FB.Login("email,publish_actions,user_friends", LoginCallback);
		HideButtons();
	}
	public void OnGuestLoginButton()
	{
		// Offline mode must be set first, because CheckIfPlayerExistOffline returns at once
		// without it; it also lets FixedUpdate start the game without an event.
		Data.action.isOfflineMode = true;
		CheckIfPlayerExistOffline();
		HideButtons();
	}

	public void CheckIfPlayerExistOffline()
	{
		if(!Data.action.isOfflineMode)
			return;

		// Loads the local save, then GetLocalDeviceData raises the flags that make FixedUpdate
		// apply the data and start the game.
		Data.action.GetLocalSaveData();
		GetLocalDeviceData();
	}

	/// <summary>
	/// Goes to the Facebook path whenever a session exists; otherwise it uses the guest account
	/// named after deviceID. The REST branch logs in by GET. Any WebException, including a rejected
	/// login for an unknown account, falls through to CreateDeviceUser. The SDK branch first
	/// searches users by username and then either creates or logs in.
	/// </summary>
	public void CheckIfPlayerExist()
	{
        if (!USE_PARSE_SDK)
        {
            if (FB.IsLoggedIn)
            {
                CheckIfFbPlayerExist();
                return;
            }

            string username = "username=" + WWW.EscapeURL(deviceID + "");
            string password = "password=" + WWW.EscapeURL(deviceID + "");
            string url = "https://api.parse.com/1/login";

            WebRequest request = WebRequest.Create(url + "?" + username + "&" + password);
            request.ContentType = "application/json";
            request.Method = "GET";

            request.Headers[HEADER_APPID] = APP_ID;
            request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;

            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    JSONObject json = JSONObject.Parse(result);

                    // The stored data is unwrapped by GetParsedString and then decoded with
                    // UnEscapeURLAndString, reversing the encoding applied on upload.
                    currentGameData = UnEscapeURLAndString(GetParsedString(json.GetString("data")));
                    deviceUserID = GetParsedString(json.GetString("objectId"));
                    sessionToken = json.GetString("sessionToken");
                }
                setData = true;
                GetLocalDeviceData();
            }
            catch (WebException)
            {
                CreateDeviceUser();
            }
        }
        else {
            //PARSE SDK

            if (FB.IsLoggedIn)
            {
                CheckIfFbPlayerExist();
            }
            else
            {
                ParseQuery<ParseUser> query = ParseUser.Query.WhereEqualTo("username", deviceID);
                // This continuation runs off the main thread; only the failure path and the login
                // result handling are queued to the main thread.
                query.FindAsync().ContinueWith(findTask =>
                {
                    if (findTask.IsCanceled || findTask.IsFaulted)
                    {
                        DoOnMainThread.ExecuteOnMainThread.Enqueue(() => StartCoroutine(ShowButtons()));
                        return;
                    }
                    IEnumerable<ParseUser> users = findTask.Result;
                    if (Enumerable.Count(users) == 0)
                    {
                        //user not exist then create new one
                        CreateDeviceUser();
                    }
                    else
                    {
                        //user exist then login
                        ParseUser.LogInAsync(deviceID, deviceID).ContinueWith(t =>
                        {
                            // Result handling, including the reads from ParseUser.CurrentUser, is
                            // queued so it runs on the main thread.
                            DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                            {
                                if (t.IsFaulted || t.IsCanceled)
                                {
                                    StartCoroutine(ShowButtons());
                                    return;
                                }

                                currentGameData = UnEscapeURLAndString(GetParsedString(ParseUser.CurrentUser.Get<string>("data")));
                                deviceUserID = GetParsedString(ParseUser.CurrentUser.ObjectId);
                                setData = true;
                                GetLocalDeviceData();
                                    
                            });
                        });
                    }
                });
            }
        }
	}

	/// <summary>
	/// Creates the guest account with deviceID as username and password and the current local data
	/// as its data field.
	/// </summary>
	void CreateDeviceUser()
	{
        if (!USE_PARSE_SDK)
        {
            string url = "https://api.parse.com/1/users";
            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            request.Headers[HEADER_APPID] = APP_ID;
            request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;

            // The body is written and closed before GetResponse, which sends the request.
            using (var stream = request.GetRequestStream())
            {
                currentGameData = Data.action.GetData();
                using (var streamWriter = new StreamWriter(stream))
                {
                    // After EscapeURLAndString the data contains only URL-encoded characters, so
                    // quotes and backslashes in the game data cannot end the JSON string.
                    string json = "{\"username\":\"" + deviceID +
                                          "\",\"password\":\"" + deviceID +
                                         "\",\"data\":\"" + EscapeURLAndString(currentGameData) + "\"}";
                    streamWriter.Write(json);
                }
            }

            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                // A status other than 200 sends control back to CheckIfPlayerExist, which logs the
                // account in; a 200 ends the method here.
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    CheckIfPlayerExist();
                    return;
                }
            }
            catch (WebException e)
            {
                // Network failures show the connection popup, whose action repeats the whole
                // account creation.
                Debug.LogException(e);
                SystemConnectionPopup.Instance.InitializeAndShow(() =>
                {
                    CreateDeviceUser();
                });
            }
        }
        else {
            //PARSE SDK
            ParseUser user = new ParseUser()
            {
                Username = deviceID,
                Password = deviceID,
            };

            currentGameData = Data.action.GetData();
            user["data"] = EscapeURLAndString(currentGameData);
            // Sign-up is followed by a login with the same credentials, so the SDK holds a current
            // user. A failure at either step returns the player to the login buttons on the main
            // thread.
            user.SignUpAsync().ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() => StartCoroutine(ShowButtons()));
                    return;
                }

                ParseUser.LogInAsync(deviceID, deviceID).ContinueWith(task =>
                {
                        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                        {
                            if (task.IsFaulted || task.IsCanceled)
                            {
                                StartCoroutine(ShowButtons());
                                return;
                            }
                            setData = true;
                            GetLocalDeviceData();
                        });
                });
            });
        }
    }

	/// <summary>
	/// Facebook players are stored as rows of the LeaderBoard class found by FB_ID, not as Parse
	/// users. A match loads data, score and objectId, raises the start flags and fetches the
	/// current event so FixedUpdate can start. No match creates a new row.
	/// </summary>
	public void CheckIfFbPlayerExist()
	{
        if (!USE_PARSE_SDK)
        {
            // The REST query filter is a JSON object URL-encoded into the where parameter.
            string where = "where=" + WWW.EscapeURL("{\"FB_ID\":\"" + FB.UserId + "\"}");
            string url = "https://api.parse.com/1/classes/LeaderBoard/";

            WebRequest request = WebRequest.Create(url + "?" + where);
            request.ContentType = "application/json";
            request.Method = "GET";

            request.Headers[HEADER_APPID] = APP_ID;
            request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;

            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    JSONObject json = JSONObject.Parse(result);
                    JSONArray results = json.GetArray("results");
                    // When several rows share the FB_ID only the first is used.
                    if (results.Length > 0)
                    {
                        JSONObject user = JSONObject.Parse(results[0].ToString());
                        currentGameData = UnEscapeURLAndString(GetParsedString(user["data"].ToString()));
                        // SCORE must parse as an int, or int.Parse throws.
                        int currentScore = int.Parse(user["SCORE"].ToString());
                        FBUserID = GetParsedString(user["objectId"].ToString());

                        GetCurrentFbUserData(currentGameData, currentScore);
                        isFBPlayer = true;
                        RetrievingCurrentEvent();
                    }
                    else
                    {
                        CreateNewFacebookUser();
                    }
                }
            }
            catch (WebException e)
            {
                Debug.LogException(e);
                SystemConnectionPopup.Instance.InitializeAndShow(() =>
                {
                    CheckIfFbPlayerExist();
                });
            }
        }
        else {
            //PARSE SDK
            ParseQuery<ParseObject> query = ParseObject.GetQuery("LeaderBoard").WhereEqualTo("FB_ID", FB.UserId);
            query.FindAsync().ContinueWith(t =>
            {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        if (t.IsCanceled || t.IsFaulted)
                        {
                            StartCoroutine(ShowButtons());
                            return;
                        }
                        IEnumerable<ParseObject> fbUser = t.Result;
                        // Zero matches means no row exists yet for this Facebook id, so a new one
                        // is created.
                        if (Enumerable.Count(fbUser) == 0)
                        {
                            CreateNewFacebookUser();
                        }
                        else
                        {
                            currentGameData = UnEscapeURLAndString(GetParsedString(fbUser.First().Get<string>("data")));
                            FBUserID = GetParsedString(fbUser.First().ObjectId);
                            int currentScore = fbUser.First().Get<int>("SCORE");
                            isFBPlayer = true;

                            GetCurrentFbUserData(currentGameData, currentScore);
                            Debug.Log("user ID: " + FBUserID);
                            Debug.Log("currentData: " + currentGameData);
                            RetrievingCurrentEvent();
                        }
                    });
            });
        }
    }

	/// <summary>
	/// Creates the LeaderBoard row for a new Facebook player with FB_ID, current score, escaped
	/// data and name; the SDK branch also stores DEVICE_ID. The REST branch accepts only 201
	/// Created and takes FBUserID from the returned objectId. Both branches then raise the start
	/// flags and fetch the current event.
	/// </summary>
	void CreateNewFacebookUser()
	{
        if (!USE_PARSE_SDK)
        {
            string url = "https://api.parse.com/1/classes/LeaderBoard/";
            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            request.Headers[HEADER_APPID] = APP_ID;
            request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;
            // Seeding currentHighScore with the uploaded score makes later SaveFbUserScore calls
            // compare against what the row holds.
            currentHighScore = Data.action.currentScore;

            using (var stream = request.GetRequestStream())
            {
                stream.Flush();
                currentGameData = Data.action.GetData();
                isFBPlayer = true;
                using (var streamWriter = new StreamWriter(stream))
                {
                    string json = "{\"FB_ID\":\"" + FB.UserId +
                                           "\",\"SCORE\":" + Data.action.currentScore.ToString() +
                                          ",\"data\":\"" + EscapeURLAndString(currentGameData) +
                                           "\",\"FB_NAME\":\"" + facebookName + "\"}";
                    streamWriter.WriteLine(json);
                }
            }

            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                if (httpResponse.StatusCode != HttpStatusCode.Created)
                {
                    return;
                }
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    JSONObject json = JSONObject.Parse(result);
                    FBUserID = GetParsedString(json["objectId"].ToString());
                    isFBPlayer = true;

                    // A second quote strip that acts only if the id still had another layer of
                    // double quotes.
                    if (FBUserID[0] == '"')
                    {
                        FBUserID = FBUserID.Remove(0, 1);
                        FBUserID = FBUserID.Remove(FBUserID.Length - 1, 1);
                    }

                    RetrievingCurrentEvent();
                    GetLocalDeviceData();
                }
            }
            catch (WebException e)
            {
                Debug.LogException(e);
                SystemConnectionPopup.Instance.InitializeAndShow(() =>
                {
                    CreateNewFacebookUser();
                });
            }
        }
        else {
            //PARSE SDK
            ParseObject leaderBoard = new ParseObject("LeaderBoard");
            leaderBoard["FB_ID"] = FB.UserId;
            leaderBoard["DEVICE_ID"] = deviceID;
            leaderBoard["SCORE"] = Data.action.currentScore;
            leaderBoard["FB_NAME"] = facebookName;
            currentGameData = Data.action.GetData();
            leaderBoard["data"] = EscapeURLAndString(currentGameData);
            currentHighScore = Data.action.currentScore;

            leaderBoard.SaveAsync().ContinueWith(t =>
            {
                DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                {
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        StartCoroutine(ShowButtons());
                        return;
                    }
                    isFBPlayer = true;
                    GetLocalDeviceData();
                    RetrievingCurrentEvent();
                });  
            });

        }

    }

	public void SaveData()
	{
		// A Facebook session or Facebook player saves remotely, and offline mode saves locally. An
		// online guest saves nothing here.
		if(FB.IsLoggedIn || isFBPlayer)
		{
			 UpdateFacebookUserData();
		}
		else if(Data.action.isOfflineMode)
		{
			Debug.LogWarning("Saving!!!!");
			Data.action.SaveToLocalSaveData();
		}
	}

	void UpdateFacebookUserData()
	{
		// Refreshed first so both branches upload the latest state from Data.action.
		currentGameData = Data.action.GetData();
        if (!USE_PARSE_SDK)
        {
            // REST updates the row by objectId, so FBUserID must already be set by
            // CheckIfFbPlayerExist or CreateNewFacebookUser.
            string url = "https://api.parse.com/1/classes/LeaderBoard/" + FBUserID;
            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "PUT";

            request.Headers[HEADER_APPID] = APP_ID;
            request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;

            try
            {
                using (var stream = request.GetRequestStream())
                {
                    using (var streamWriter = new StreamWriter(stream))
                    {
                        string json = "{\"data\":\"" + EscapeURLAndString(currentGameData) + "\"}";
                            streamWriter.Write(json);

                    }
                }
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                httpResponse.Close();
                if (httpResponse.StatusCode != HttpStatusCode.Created)
                {
                    return;
                }
            }
            catch (WebException e)
            {
                Debug.LogException(e);
                // Only connection and name-resolution failures offer a retry; other web errors are
                // only logged.
                if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    SystemConnectionPopup.Instance.InitializeAndShow(() =>
                    {
                        UpdateFacebookUserData();
                    });
                }
            }
        }
        else {
            //PARSE SDK
            ParseQuery<ParseObject> query = ParseObject.GetQuery("LeaderBoard").WhereEqualTo("FB_ID", FB.UserId);
            // The SDK branch finds the row by FB_ID rather than by FBUserID.
            query.FindAsync().ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    SystemConnectionPopup.Instance.InitializeAndShow(() =>
                    {
                        UpdateFacebookUserData();
                    });
                    return;
                }
                IEnumerable<ParseObject> fbUser = t.Result;
                if (Enumerable.Count(fbUser) != 0)
                {
                    ParseObject currentFBUser = fbUser.First();
                    // The row is saved once; after that completes, the new data is assigned on the
                    // main thread and written by a second SaveAsync.
                    currentFBUser.SaveAsync().ContinueWith(r =>
                    {
                        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                        {
                            currentFBUser["data"] = EscapeURLAndString(currentGameData);
                            currentFBUser.SaveAsync();
                        });
                    });
                }
            });

        }
    }

	public void LoginToFbDuringGameplay()
	{
		// With this flag raised, the start flags set by a found account make StartGame update the
		// running game instead of loading scene 1.
		updateDataDuringGameplay = true;
		CheckIfFbPlayerExist();
	}

	/// <summary>
	/// Uploads only when the new score is at least currentHighScore; a lower score just raises
	/// leaderBoardUpdated. Example: high 120 and score 90 sends nothing, while score 150 writes
	/// SCORE 150 and makes currentHighScore 150.
	/// </summary>
	public void SaveFbUserScore(int currentScore)
	{
        if (!USE_PARSE_SDK)
        {
            if (currentScore >= currentHighScore)
            {
                string url = "https://api.parse.com/1/classes/LeaderBoard/" + FBUserID;
                WebRequest request = WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "PUT";

                request.Headers[HEADER_APPID] = APP_ID;
                request.Headers[HEADER_RESTAPIKEY] = RESTAPI_KEY;

                try
                {
                    using (var stream = request.GetRequestStream())
                    {
                        using (var streamWriter = new StreamWriter(stream))
                        {
                            string json = "{\"SCORE\":" + currentScore.ToString() + "}";
                            streamWriter.Write(json);
                        }
                    }
                    HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                    // Both status outcomes record the new high score and raise leaderBoardUpdated;
                    // only a 200 goes on to read the body.
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        leaderBoardUpdated = true;
                        currentHighScore = currentScore;
                        return;
                    }
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        string result = streamReader.ReadToEnd();
                        leaderBoardUpdated = true;
                        currentHighScore = currentScore;
                    }
                }
                catch (WebException e)
                {
                    Debug.LogException(e);
                    if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
                    {
                        SystemConnectionPopup.Instance.InitializeAndShow(() =>
                        {
                            // The retry resends the same score.
                            SaveFbUserScore(currentScore);
                        });
                    }
                }

            }
            else
            {
                leaderBoardUpdated = true;
                return;
            }
        }
        else {
            //PARSE SDK
            if (currentScore >= currentHighScore)
            {
                ParseQuery<ParseObject> query = ParseObject.GetQuery("LeaderBoard").WhereEqualTo("FB_ID", FB.UserId);
                query.FindAsync().ContinueWith(t =>
                {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        if (t.IsCanceled || t.IsFaulted)
                        {
                            return;
                        }
                        IEnumerable<ParseObject> fbUser = t.Result;
                        if (Enumerable.Count(fbUser) != 0)
                        {
                            ParseObject currentFBUser = fbUser.First();
                            // As in UpdateFacebookUserData, SCORE and FB_NAME are assigned after a
                            // first save and written by a second. This continuation is not queued,
                            // so currentHighScore changes off the main thread.
                            currentFBUser.SaveAsync().ContinueWith(r =>
                            {
                                currentFBUser["SCORE"] = currentScore;
                                currentFBUser["FB_NAME"] = Data.action.fb_playerName;
                                currentFBUser.SaveAsync();
                                currentHighScore = currentScore;
                            });
                        }
                        // Raised after any successful lookup, even one with no matching row; a
                        // failed lookup leaves it unset.
                        leaderBoardUpdated = true;
                    });
                });
            }
            else
            {
                leaderBoardUpdated = true;
            }
        }
    }

	public void StartGame()
	{
		// During gameplay the downloaded data replaces the running state. It is saved to prefs,
		// the power-ups are saved, the GUI counters are refreshed and the leaderboard is
		// re-requested, with no scene change.
		if(updateDataDuringGameplay)
		{
			Debug.LogError("Update User in the game.");
			Data.action.SetData(currentGameData);
			Data.action.SaveDataToPlayerPrefs();
			Data.action.SavePowerUps();
			Data.action.StartRemote();			
			GameManager.action.UpdateGameGui_Coins();
			GameManager.action.UpdateGameGui_Tokens();
			GameManager.action.UpdateGameGui_Nuke();
			GameManager.action.UpdateGameGui_AmmoLabel();
			GameManager.action.UpdateGameGui();
			GameManager.action.SavingUI(false);
			
			LeaderBoard.action.RequestUpdateLeaderBoard();

			updateDataDuringGameplay = false;
			return;
		}
	
		
		Debug.LogError("Starting the game.");
		// The normal path persists the applied data, starts the remote service, then loads scene
		// 1.
		Data.action.SaveDataToPlayerPrefs();
		Data.action.StartRemote();
		Application.LoadLevel(1);
	}
	

	/// <summary>
	/// Only raises the flags; FixedUpdate applies currentGameData on one tick and starts the game
	/// on a later one.
	/// </summary>
	void GetLocalDeviceData()
	{
		Debug.Log("Get local device data.");
		setData = true;
		runGame = true;
	}

	void GetCurrentFbUserData(string data, int score)
	{
		Debug.Log("Get current facebook data.");

		// Stores the downloaded score and data so FixedUpdate's SetData and later saves use them.
		currentHighScore = score;
		currentGameData = data;
		setData = true;
		runGame = true;
	}

	public void BackFromNoInternetPopupInPreloadScene()
	{
		// Same effect as Escape in the preload scene: close the popup and offer the login buttons
		// again.
		noInternetPopup.SetActive(false);
		StartCoroutine(ShowButtons());
	}

	public static string UnEscapeURLAndString( string str )
	{
		// Reverses EscapeURLAndString in the opposite order, URL-decoding first and then undoing
		// the regex escapes. For "a.b", the upload holds the URL-encoded form of "a\.b"; decoding
		// gives "a\.b", and Regex.Unescape gives "a.b".
		return System.Text.RegularExpressions.Regex.Unescape( WWW.UnEscapeURL( str, Encoding.UTF8 ) );
	}
	
	public static string EscapeURLAndString( string str )
	{
		// Regex escapes come first, so their backslashes are then percent-encoded along with any
		// quotes.
		return WWW.EscapeURL( System.Text.RegularExpressions.Regex.Escape( str ), Encoding.UTF8 );
	}

}
