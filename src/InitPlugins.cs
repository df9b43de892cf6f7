using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start-up services that live from the first scene on: the internet check behind the
/// no-internet popup, the Facebook sign-in during play, and the share of the results picture.
/// The popups are its own objects.
/// </summary>
public class InitPlugins : MonoBehaviour
{
	public static InitPlugins action;

	/// <summary>
	/// The Facebook friends (items with "id") and profile (key "name") of the signed-in player.
	/// </summary>
	public static List<object> friends;
	public static Dictionary<string, string> profile;

	/// <summary>
	/// positive until a check fails; GameManager takes the Back key only when it is positive (or
	/// offline), so a failed check holds the player on the no-internet popup until a retry works.
	/// </summary>
	public enum InternetResponse
	{
		positive,
		negative
	}

	public InternetResponse internetResponse;

	public GameObject noInternetPopup;
	public GameObject canSharePopup;
	public GameObject cantSharePopup;

	/// <summary>
	/// The signed-in player's Facebook name, from profile, which either login fills.
	/// </summary>
	public string nameFB
	{
		get { return profile != null && profile.ContainsKey("name") ? profile["name"] : string.Empty; }
	}

	/// <summary>
	/// Cat pictures; GameManager picks one at random for each gameplay scene.
	/// </summary>
	public Texture2D[] cats = new Texture2D[0];

	/// <summary>
	/// The player's text for the share, and the caption under the results picture that goes with
	/// every share.
	/// </summary>
	public string shareText_adress;
	public string shareText_adress_from_web;

	private bool isFBInitialized;
	private bool shareAfterLogin;

	void Awake()
	{
		action = this;
		DontDestroyOnLoad(gameObject);
	}

	private bool IsOnline()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// The retry button of the no-internet popup: the popup stays while the device is offline.
	/// </summary>
	public IEnumerator CheckInternet()
	{
		internetResponse = IsOnline() ? InternetResponse.positive : InternetResponse.negative;
		noInternetPopup.SetActive(internetResponse != InternetResponse.positive);
		yield break;
	}

	/// <summary>
	/// Calls onOnline only when online; otherwise it takes down the Processing spinner that the
	/// caller may have put up, and nothing else happens.
	/// </summary>
	public IEnumerator CheckInternetSilent(System.Action onOnline)
	{
		if (IsOnline())
		{
			onOnline();
		}
		else
		{
			GameManager.action.Processing(false);
		}
		yield break;
	}

	/// <summary>
	/// Signs in to Facebook, loads the profile and friends, and hands over to ParseBackend, which
	/// merges the player's cloud data into the game. With thenShare the share window opens.
	/// </summary>
	public void LoginToFB(bool thenShare)
	{
		shareAfterLogin = thenShare;
		if (FB.IsLoggedIn)
		{
			RequestProfile();
		}
		else if (isFBInitialized)
		{
			OnFBInitDone();
		}
		else
		{
			FB.Init(OnFBInitDone);
		}
	}

	private void OnFBInitDone()
	{
		isFBInitialized = true;
		if (FB.IsLoggedIn)
		{
			RequestProfile();
		}
		else
		{
			FB.Login("email,publish_actions,user_friends", OnFBLogin);
		}
	}

	private void OnFBLogin(FBResult result)
	{
		if (result.Error != null || !FB.IsLoggedIn)
		{
			Debug.LogWarning("Facebook login failed: " + result.Error);
			return;
		}
		RequestProfile();
	}

	private void RequestProfile()
	{
		FB.API("me?fields=id,name,friends.limit(100).fields(id)", Facebook.HttpMethod.GET, OnProfile);
	}

	private void OnProfile(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("Error to get Facebook Name: " + result.Error);
			return;
		}

		profile = Util.DeserializeJSONProfile(result.Text);
		friends = Util.DeserializeJSONFriends(result.Text);
		if (profile.ContainsKey("name"))
		{
			Data.action.fb_playerName = nameFB;
			ParseBackend.instance.facebookName = nameFB;
		}

		// ParseBackend takes the saving screen down when the merged data is in.
		Data.action.isOfflineMode = false;
		GameManager.action.SavingUI(true);
		ParseBackend.instance.LoginToFbDuringGameplay();

		if (shareAfterLogin)
		{
			shareAfterLogin = false;
			GameManager.action.isFBSharing = true;
			GameManager.action.inputTextShare.value = string.Empty;
			GameManager.action.facebookShareButton.gameObject.SetActive(false);
			GameManager.action.shareTextWindow.gameObject.SetActive(true);
			canSharePopup.SetActive(true);
			cantSharePopup.SetActive(false);
		}
	}

	/// <summary>
	/// Posts the framed results picture with the player's text and the caption to the player's
	/// photos, then shows whether it went through.
	/// </summary>
	public void ShareFinalScreen()
	{
		WWWForm form = new WWWForm();
		form.AddBinaryData("image", GameManager.action.framedScreenshot.EncodeToPNG(), "Screenshot.png");
		form.AddField("message", (shareText_adress + "\n" + shareText_adress_from_web).Trim());
		FB.API("me/photos", Facebook.HttpMethod.POST, OnShared, form);
	}

	private void OnShared(FBResult result)
	{
		bool shared = result.Error == null;
		canSharePopup.SetActive(shared);
		cantSharePopup.SetActive(!shared);
	}
}
