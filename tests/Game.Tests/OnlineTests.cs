/*
 * Tests sign-in, cloud saves, rankings, sharing and page likes, steering the back end and Facebook
 * sign-in through environment variables. xUnit builds one instance per test, and each instance
 * records the current values of those variables as it is built. Dispose puts them back, so one
 * test's user, friends, reachability or files never reach the next. Start seeds LeaderBoard rows
 * after booting, Row and Cloud read a row back, and Cards reads one label from every ranking card.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

// What the game does online: logins, cloud saves, rankings and Facebook, with the back-end and sign-in stand-ins
// set up through their settings, which each test puts back at its end.
[NoExceptionLogged]
public class OnlineTests : IDisposable
{
	static readonly string[] settings = { "FB_USER_ID", "FB_USER_NAME", "FB_FRIENDS", "FB_LIKES", "INTERNET_REACHABLE", "PARSE_DATA_FILE", "PLAYERPREFS_FILE" };
	/// <summary>
	/// Filled when the instance is constructed, so it holds the settings as they were before this
	/// test changed any of them.
	/// </summary>
	readonly Dictionary<string, string> saved = settings.ToDictionary(s => s, Environment.GetEnvironmentVariable);

	public void Dispose()
	{
		foreach (var s in saved)
			Environment.SetEnvironmentVariable(s.Key, s.Value);
	}

	static void Set(string name, string value) => Environment.SetEnvironmentVariable(name, value);

	/// <summary>A start with Alice (friends Bob and Ann) as the Facebook user and a back end kept in a file.</summary>
	static void Start(params string[] seed)
	{
		// A fixed signed-in user with two friends, ids 1002 and 2000, who are the friends the
		// rankings below filter on.
		Set("FB_USER_ID", "1001");
		Set("FB_USER_NAME", "Alice");
		Set("FB_FRIENDS", "1002:Bob,2000:Ann");
		// An existing file setting is reused, but the file is deleted either way, so each Start
		// begins with no rows.
		if (Environment.GetEnvironmentVariable("PARSE_DATA_FILE") == null)
			Set("PARSE_DATA_FILE", Path.GetTempFileName());
		File.Delete(Environment.GetEnvironmentVariable("PARSE_DATA_FILE"));
		Host.Boot();
		foreach (string row in seed)
		{
			// Each seed has the form "id:name:score[:data]", and data defaults to "0" when left
			// out. For example, "2000:Ann:1000" makes a row with score 1000. int.Parse throws on a
			// score that is not a number.
			string[] f = row.Split(':');
			var o = new ParseObject("LeaderBoard");
			o["FB_ID"] = f[0];
			o["FB_NAME"] = f[1];
			o["SCORE"] = int.Parse(f[2]);
			o["data"] = f.Length > 3 ? f[3] : "0";
			// Wait blocks until the row is stored, so it exists before any login step runs.
			o.SaveAsync().Wait();
		}
	}

	/// <summary>
	/// Ten rows with scores from 1000 down to 100 in steps of 100, none of them the signed-in user
	/// (id 1001).
	/// </summary>
	static readonly string[] players = { "2000:Ann:1000", "2001:Ben:900", "2002:Cid:800", "1002:Bob:700", "2004:Eve:600", "2005:Fay:500", "2006:Gus:400", "2007:Hal:300", "2008:Ivy:200", "2009:Jon:100" };

	/// <summary>
	/// Single throws unless exactly one row has the id, so every read also proves that logins made
	/// no duplicate row.
	/// </summary>
	static ParseObject Row(string id) => ParseObject.GetQuery("LeaderBoard").WhereEqualTo("FB_ID", id).FindAsync().Result.Single();
	/// <summary>
	/// Unescapes the stored data field, so it can be compared with GetData's string directly.
	/// </summary>
	static string Cloud(string id) => ParseBackend.UnEscapeURLAndString(Row(id).Get<string>("data"));
	/// <summary>
	/// Joins one label of every card with commas, so empty cards show as empty entries, as in ",,".
	/// </summary>
	static string Cards(Func<AchievementPanel, UILabel> label) => string.Join(",", LeaderBoard.action.cards.Select(c => label(c.GetComponent<AchievementPanel>()).text));
	static bool Shown(GameObject go) => go.activeInHierarchy;

	/// <summary>A run that ends at once, through its reward screen to the results, where the rankings show.</summary>
	static void Results()
	{
		// The run ends on the first obstacle; the waits cover the reward screen and then the
		// change to results.
		foreach (string step in new[] { "tapToPlay", "hit:obstacle", "wait:12", "RewardContinue", "wait:2" })
			Host.Do(step);
	}

	[Fact]
	public void FacebookLoginCreatesTheRowCloudSavesTheAccountAndTheNextLoginRestoresIt()
	{
		Start();
		Host.Do("FB_Login");
		Assert.Equal(GameManager.CurrentMenu.intro, GameManager.action.currentMenu);
		Assert.True(ZombieRush.Event.EventManager.isEventRetrieved);
		ParseObject row = Row("1001");
		Assert.Equal("Alice", row.Get<string>("FB_NAME"));
		Assert.Equal(0, row.Get<int>("SCORE"));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, row.Get<string>("DEVICE_ID"));

		// The upgrade spends the start's 500 coins, leaving 0, and saves the account to the row.
		foreach (string step in new[] { "openShop", "Weapon0Upgrade", "upgradeItem", "exitShop" })
			Host.Do(step);
		Assert.Equal(0, Data.action.totalCoins);
		string account = Data.action.GetData();
		Assert.Equal(account, Cloud("1001"));

		// Another device: no local save, the account comes from the row.
		Host.Boot();
		Assert.Equal(500, Data.action.totalCoins);
		Host.Do("FB_Login");
		Assert.Equal(account, Data.action.GetData());
		Assert.Equal(1, Data.action.weapons[0].level);
		// Logging in again reuses the same row, so the table still holds exactly one.
		Assert.Single(ParseObject.GetQuery("LeaderBoard").FindAsync().Result);
	}

	[Fact]
	public void GuestKeepsTheAccountLocallyAndGetsItBackOnTheNextStart()
	{
		Start();
		// PlayerPrefs go to a file of their own, so the next Boot reads what this guest saved.
		Set("PLAYERPREFS_FILE", Path.GetTempFileName());
		File.Delete(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
		Host.Boot();
		Host.Do("Guest_Login");
		Assert.True(Data.action.isOfflineMode);
		foreach (string step in new[] { "openShop", "Weapon0Upgrade", "upgradeItem", "exitShop" })
			Host.Do(step);
		Assert.Equal(Data.action.GetData(), PlayerPrefs.GetString("Data_LocalSaveData"));
		// A guest writes its account only to PlayerPrefs, never to the LeaderBoard.
		Assert.Empty(ParseObject.GetQuery("LeaderBoard").FindAsync().Result);

		Host.Boot();
		Host.Do("Guest_Login");
		Assert.Equal(0, Data.action.totalCoins);
		Assert.Equal(1, Data.action.weapons[0].level);
	}

	[Fact]
	public void WithoutConnectionThePopupsShowAndTheRetriesWorkOnceOnline()
	{
		Start();
		Set("INTERNET_REACHABLE", "0");
		Host.Do("FB_Login");
		// Offline, the login shows the no-internet popup and hides the first login button.
		// Retrying while still offline keeps the popup up, and Back restores the buttons.
		Assert.True(Shown(ParseBackend.instance.noInternetPopup));
		Assert.False(Shown(ParseBackend.instance.buttons[0]));
		Host.Do("RetryInternet");
		Assert.True(Shown(ParseBackend.instance.noInternetPopup));
		Host.Do("BackFromNoInternet");
		Assert.False(Shown(ParseBackend.instance.noInternetPopup));
		Assert.True(Shown(ParseBackend.instance.buttons[0]));
		Set("INTERNET_REACHABLE", "1");
		Host.Do("FB_Login");
		Assert.Equal(GameManager.CurrentMenu.intro, GameManager.action.currentMenu);
	}

	[Fact]
	public void AFailedCloudSaveOffersItsRetryWhichSavesOnceOnline()
	{
		Start();
		Host.Do("FB_Login");
		string before = Cloud("1001");
		// Going offline before the upgrade makes its cloud save fail. The row keeps the earlier
		// data until the retry succeeds, and the retry then saves the current GetData.
		Set("INTERNET_REACHABLE", "0");
		foreach (string step in new[] { "openShop", "Weapon0Upgrade", "upgradeItem" })
			Host.Do(step);
		Assert.True(Shown(SystemConnectionPopup.Instance.popup));
		Set("INTERNET_REACHABLE", "1");
		Assert.Equal(before, Cloud("1001"));
		Host.Do("RetryConnection");
		Assert.False(Shown(SystemConnectionPopup.Instance.popup));
		Assert.Equal(Data.action.GetData(), Cloud("1001"));
	}

	[Fact]
	public void GlobalRankingShowsTheTopOrThePlayersPlaceBetweenItsNeighbours()
	{
		Start(players);
		Host.Do("FB_Login");
		Results();
		Host.Do("rankingGlobal");
		// Below the top 7: the top two, a gap, the next higher score, the player with its place; nobody lower.
		Assert.Equal("Ann,Ben,,Jon,Alice,,", Cards(p => p.Mtitle));
		Assert.Equal("1000,900,,100,0,,", Cards(p => p.Mreward));
		Assert.Equal(",,,,11,,", Cards(p => p.rank));

		// Seeded at 750, the user falls between 800 and 700, inside the top seven, so ranks 1 to 7
		// show straight through.
		Start(players.Append("1001:Alice:750").ToArray());
		Host.Do("FB_Login");
		Results();
		Host.Do("rankingGlobal");
		Assert.Equal("Ann,Ben,Cid,Alice,Bob,Eve,Fay", Cards(p => p.Mtitle));
		Assert.Equal("1,2,3,4,5,6,7", Cards(p => p.rank));
		// The user's own card, at index 3, is tinted a colour other than white.
		Assert.NotEqual(Color.white, LeaderBoard.action.cards[3].GetComponent<AchievementPanel>().Micon.color);
	}

	[Fact]
	public void SigningInDuringPlayMergesTheCloudAccountAndLoadsTheFriendsRanking()
	{
		Set("FB_USER_ID", null);
		// This first start has no Facebook user, and the guest's account with 4321 coins is
		// escaped to serve as the seeded row's data.
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.totalCoins = 4321;
		string cloud = ParseBackend.EscapeURLAndString(Data.action.GetData());
		Start(players.Append("1001:Alice:300:" + cloud).ToArray());
		// As a guest on the new start the default 500 coins show, because the row has not been
		// read yet.
		Host.Do("Guest_Login");
		Assert.Equal(500, Data.action.totalCoins);
		// Signing in during play takes the account from the row (4321 coins) and leaves offline
		// mode. The friends ranking then holds only the two friends and the user, at 1000, 700 and
		// 300.
		Host.Do("FBlogin");
		Assert.False(Data.action.isOfflineMode);
		Assert.Equal(4321, Data.action.totalCoins);
		Assert.Equal("Alice", InitPlugins.action.nameFB);
		Assert.Equal("Ann,Bob,Alice,,,,", Cards(p => p.Mtitle));
		Assert.Equal("1,2,3,,,,", Cards(p => p.rank));
	}

	[Fact]
	public void ARunPostsANewBestOnlyAndItsResultsShareTheFramedPicture()
	{
		Start(players);
		Host.Do("FB_Login");
		// Two seconds in, the run collects one CoinBig and then dies, scoring 500. That is posted
		// as the user's first best.
		foreach (string step in new[] { "tapToPlay", "wait:2", "hit:CoinBig", "hit:obstacle", "wait:6", "RewardContinue", "wait:8", "RewardContinue", "wait:5" })
			Host.Do(step);
		Assert.Equal(500, Row("1001").Get<int>("SCORE"));
		Assert.Equal("Ann,Bob,Alice,,,,", Cards(p => p.Mtitle));
		Assert.Equal("1000,700,500,,,,", Cards(p => p.Mreward));

		// Cancelled, the share button comes back; shared, it goes until the next results.
		Host.Do("FBshare");
		Assert.True(Shown(GameManager.action.shareTextWindow.gameObject));
		Host.Do("closeFBuploadScreen");
		Assert.False(Shown(GameManager.action.shareTextWindow.gameObject));
		Assert.True(Shown(GameManager.action.facebookShareButton.gameObject));
		Host.Do("FBshare");
		GameManager.action.inputTextShare.value = "Beat this";
		Assert.Contains("[FB] Photo posted", MenuTests.Log("FBShareUpload"));
		Assert.Equal("Beat this", InitPlugins.action.shareText_adress);
		Assert.False(Shown(GameManager.action.shareTextWindow.gameObject));
		Assert.True(Shown(InitPlugins.action.canSharePopup) && !Shown(InitPlugins.action.cantSharePopup));

		// The second run scores 0, so the row's best stays at 500: only a new best is posted.
		foreach (string step in new[] { "playAgain", "wait:3", "hit:obstacle", "wait:14", "RewardContinue", "wait:5" })
			Host.Do(step);
		Assert.Equal(0, Data.action.currentScore);
		Assert.Equal(500, Row("1001").Get<int>("SCORE"));
		Set("INTERNET_REACHABLE", "0");
		// Offline, the upload shows the can't-share popup instead of the share confirmation.
		Host.Do("FBshare");
		Host.Do("FBShareUpload");
		Assert.True(Shown(InitPlugins.action.cantSharePopup) && !Shown(InitPlugins.action.canSharePopup));
	}

	[Fact]
	public void APageLikePaysItsCoinsOnceAndAPageNotLikedPaysNothing()
	{
		Start();
		// FB_LIKES lists the pages the user likes, here only the game's own page.
		Set("FB_LIKES", "GamePage");
		Host.Do("Guest_Login");
		Host.Do("openIAP");
		Host.Do("FBLikeGame");
		Assert.True(FB.IsLoggedIn);
		// The like is checked when the game resumes. The liked page pays 100 coins (500 to 600)
		// once, and its button hides.
		Host.Do("resume");
		Host.Do("wait:1");
		Assert.Equal(600, Data.action.totalCoins);
		Assert.True(Data.action.fb_zombie_liked);
		Assert.False(Shown(Host.Find("FBLikeGame")));
		Host.Do("resume");
		Host.Do("wait:2");
		Assert.Equal(600, Data.action.totalCoins);

		// The maker's page is not in FB_LIKES, so the check pays nothing and its button stays.
		Host.Do("FBLikeMaker");
		Host.Do("resume");
		Host.Do("wait:1");
		Assert.Equal(600, Data.action.totalCoins);
		Assert.False(Data.action.fb_garnovia_liked);
		Assert.True(Shown(Host.Find("FBLikeMaker")));

		// A check that fails (offline) pays nothing and lifts the screen blocker.
		Set("INTERNET_REACHABLE", "0");
		Host.Do("FBLikeMaker");
		Host.Do("resume");
		Host.Do("wait:1");
		Assert.Equal(600, Data.action.totalCoins);
		Assert.False(Shown(Host.Find("FBLikeMaker").GetComponent<OpenURLButton>().screenBlocker));
	}
}
