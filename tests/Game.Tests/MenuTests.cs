/*
 * Drives the menus through named Host steps such as taps, keys, hits, swipes, drags and waits,
 * then reads the game objects' visible state and Data. Home clears the popup flag that Back and
 * the event tutorial wait on, then boots and logs in. Tests that must survive a second start run
 * inside TwoStarts. That helper points PlayerPrefs, the back end's rows and the Facebook user at
 * files and settings of their own, so the second Home reads what the first one saved. Log captures
 * engine output while steps run, and OnlineTests and ProgressTests use it to check messages.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[NoExceptionLogged]
public class MenuTests
{
	/// <summary>
	/// Read each time rather than stored, because every Boot creates a new GameManager.action.
	/// </summary>
	static GameManager Gm { get { return GameManager.action; } }

	static void Home(string login = "Guest_Login")
	{
		RewardPopUp.isRewardPopUpOpen = false;	// a static left by an earlier start's popup (Back and the event tutorial wait for it)
		Host.Boot();
		Host.Do(login);
	}

	/// <summary>
	/// Checks activeInHierarchy, so an object counts as hidden when any of its parents is inactive,
	/// not only when it is itself switched off.
	/// </summary>
	static bool Shows(string name) { return Host.Find(name).activeInHierarchy; }

	/// <summary>Runs the steps with PlayerPrefs and the back end's rows kept in files of their own, so that a
	/// second Boot is a second start; fbUser signs in to Facebook as that user.</summary>
	static void TwoStarts(Action steps, string prefs = null, string fbUser = null)
	{
		// A fresh GUID gives each call its own pair of files, so no run reads another run's prefs
		// or rows.
		string file = Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid());
		if (prefs != null)
			File.WriteAllText(file + ".prefs", "{\"ints\":{" + prefs + "}}");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file + ".prefs");
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", file + ".rows");
		// A null value removes FB_USER_ID, so there is no Facebook user unless the caller names
		// one.
		Environment.SetEnvironmentVariable("FB_USER_ID", fbUser);
		// The finally block clears the three settings and deletes both files even when an
		// assertion fails. This keeps later tests from starting on this test's save.
		try { steps(); }
		finally
		{
			foreach (string name in new[] { "PLAYERPREFS_FILE", "PARSE_DATA_FILE", "FB_USER_ID" })
				Environment.SetEnvironmentVariable(name, null);
			File.Delete(file + ".prefs");
			File.Delete(file + ".rows");
		}
	}

	/// <summary>What the engine logs while the steps run.</summary>
	internal static string Log(params string[] steps)
	{
		// Swaps Console.Error for a StringWriter while the steps run. The finally block puts the
		// old writer back, so a step that throws does not silence every later test's error output.
		// The method returns all the text written in between.
		TextWriter error = System.Console.Error;
		StringWriter log = new StringWriter();
		System.Console.SetError(log);
		try { foreach (string step in steps) Host.Do(step); }
		finally { System.Console.SetError(error); }
		return log.ToString();
	}

	[Fact]
	public void SettingsSwitchesFlipTheirSpritesSaveAndSurviveASecondStart()
	{
		TwoStarts(() =>
		{
			// The first start has no prefs file, so all three switches start on and music plays.
			Home();
			Assert.True(SfxManager.action.musicAudioSrc.isPlaying);
			Host.Do("openSettings");
			Assert.Equal(GameManager.CurrentMenu.settings, Gm.currentMenu);
			Assert.True(Shows("SettingsMenu"));
			// Each tap turns one switch off, so after three taps sound, music and vibration are
			// all off.
			foreach (string s in new[] { "buttonSFX", "buttonBGM", "buttonVibrate" })
				Host.Do(s);
			Assert.False(Data.action.isSound || Data.action.isMusic || Data.action.isVibrating);
			Assert.False(Gm.spriteSFXIntroON.activeSelf || Gm.spriteBGMIntroON.activeSelf || Gm.spriteVIBRATEIntroOn.activeSelf);
			// The off sprites are checked on both the intro and the pause sets, so a tap must
			// update every copy of a switch.
			Assert.True(Gm.spriteSFXIntroOFF.activeSelf && Gm.spriteBGMpauseOff.activeSelf && Gm.spriteVIBRATEIntro2Off.activeSelf);
			Assert.False(SfxManager.action.musicAudioSrc.isPlaying);
			Host.Do("closeSettings");
			Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
			Assert.False(Shows("SettingsMenu"));

			// This is a second start on the same files: the three off states come back from
			// PlayerPrefs, and music stays silent from the outset.
			Home();
			Assert.False(Data.action.isSound || Data.action.isMusic || Data.action.isVibrating);
			Assert.True(Gm.spriteSFXIntroOFF.activeSelf && Gm.spriteBGMIntroOFF.activeSelf && Gm.spriteVIBRATEIntroOff.activeSelf);
			Assert.False(SfxManager.action.musicAudioSrc.isPlaying);
			Host.Do("openSettings");
			Host.Do("buttonSFX");
			// The click sound of that tap was still off; the next tap's plays, and music restarts in settings.
			Assert.True(Data.action.isSound && !SfxManager.action.soundSrc[27].isPlaying);
			Host.Do("buttonBGM");
			Assert.True(SfxManager.action.musicAudioSrc.isPlaying && SfxManager.action.soundSrc[27].isPlaying);
		});
	}

	[Fact]
	public void LanguageButtonsSwitchLabelsAndFontsAndTheChoiceHoldsAtTheNextStart()
	{
		TwoStarts(() =>
		{
			// On a phone set to Thai, the settings offer the language choice.
			Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Thai");
			Home();
			// The setting is cleared right after the first Home, so the system language affects
			// that first start only.
			Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
			Host.Do("openSettings");
			Host.Do("localizationButtonThai");
			// The finally block switches back to English even when an assertion fails, so the
			// checks after it see the English caption and font again.
			try
			{
				UILabel caption = Translator.action.Phrases[0].label;
				Assert.Equal("แตะเพื่อเล่น", caption.text);
				Assert.Same(Translator.action.fontThai, caption.bitmapFont);
				Assert.Equal("Selected", Gm.thaiLangButton.spriteName);
				Assert.Equal(LanguageCode.TH, Data.action.currentLanguage);

				// The next start, on a phone set to English, reads Thai back, and its settings still open the group with the language choice.
				Home();
				Assert.Equal("แตะเพื่อเล่น", Translator.action.Phrases[0].label.text);
				Host.Do("openSettings");
				Assert.True(Shows("SettingsLangMenu") && !Shows("SettingsMenu"));
			}
			finally
			{
				Host.Do("localizationButtonEnglish");
			}
			Assert.Equal("TAP TO PLAY", Translator.action.Phrases[0].label.text);
			Assert.Same(Translator.action.fontEnglish, Translator.action.Phrases[0].label.bitmapFont);
			Assert.Equal("Unlocked", Gm.thaiLangButton.spriteName);
			// The choice is kept in PlayerPrefs as the two-letter code under M2H_lastLanguage.
			Assert.Equal("EN", PlayerPrefs.GetString("M2H_lastLanguage"));
			Host.Do("closeSettings");
			Assert.False(Shows("SettingsLangMenu"));
		});
	}

	[Fact]
	public void CreditsAndTheBackKeyLeadFromCreditsToSettingsToHome()
	{
		Home();
		Host.Do("openSettings");
		Host.Do("credits");
		Assert.Equal(GameManager.CurrentMenu.credits, Gm.currentMenu);
		Assert.True(Shows("CreditsMenu") && !Shows("SettingsMenu"));
		Host.Do("exitCredits");
		Assert.Equal(GameManager.CurrentMenu.settings, Gm.currentMenu);
		Assert.True(Shows("SettingsMenu") && !Shows("CreditsMenu"));

		Host.Do("credits");
		// Escape from credits steps back one level to settings rather than home. A second Escape
		// then goes from settings to the intro.
		Host.Do("key:Escape");
		Assert.Equal(GameManager.CurrentMenu.settings, Gm.currentMenu);
		Assert.False(Shows("CreditsMenu"));
		Host.Do("key:Escape");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.False(Shows("SettingsMenu"));
	}

	[Fact]
	public void TheMissionsMenuShowsTheMissionCardsAndClosesHome()
	{
		Home();
		Host.Do("openMissions");
		Assert.Equal(GameManager.CurrentMenu.missions, Gm.currentMenu);
		// Host.Show gives a text dump of the shown labels by name, so this checks a mission card's
		// title label.
		Assert.Contains("Mtitle: KILL 100 ZOMBIES", Host.Show());
		// Claiming everything first shows that the close still leads back to the intro after a
		// claim.
		Host.Do("claimAllRewards");
		Host.Do("closeMissions");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.False(Shows("MissionsMenu"));
	}

	[Fact]
	public void LocationsUnlockWithTokensAndSelectTheMapThatIsPlayed()
	{
		TwoStarts(() =>
		{
			// The fresh save starts with 3 tokens and map 1 as the current map.
			Home();
			Host.Do("showLocations");
			Assert.Equal(GameManager.CurrentMenu.locations, Gm.currentMenu);
			// Map 1 is the first location: it is the current one, with no buttons.
			Assert.False(Shows("Location0Select") || Shows("Location0Unlock"));
			Assert.True(Shows("Location1Unlock") && Shows("Location2Unlock"));

			Host.Do("Location2Unlock");		// 6 tokens: too dear for 3
			Assert.Equal(3, Data.action.totalTokens);
			// This one costs the 3 tokens and becomes the current map (map 2). The old current
			// location 0 gains a Select button, and the newly bought one shows none.
			Host.Do("Location1Unlock");
			Assert.Equal(0, Data.action.totalTokens);
			Assert.Equal(2, Data.action.currentMap);
			Assert.True(LocationManager.action.locations[1].isUnlocked && Shows("Location0Select") && !Shows("Location1Select"));
			Assert.Equal("0", Gm.tokenLabelTotal.text);
			// A price of 30 or more counts down for a second; a second tap then charges nothing.
			LocationManager.action.locations[3].price = Data.action.totalTokens = 60;
			// The first tap goes straight to OnClick and pays the 60. The Host.Do tap that follows
			// must not charge again, so the total stays at 0.
			Host.Find("Location3Unlock").SendMessage("OnClick");
			Host.Do("Location3Unlock");
			Assert.True(Data.action.totalTokens == 0 && LocationManager.action.locations[3].isUnlocked);

			// Selecting location 0 makes map 1 current again, so location 1 now offers its own
			// Select button.
			Host.Do("Location0Select");
			Assert.Equal(1, Data.action.currentMap);
			Assert.True(Shows("Location1Select"));
			Home();		// a second start: the bought location stays bought
			Host.Do("showLocations");
			Assert.True(Shows("Location1Select") && !Shows("Location1Unlock"));
			Host.Do("exitLocations");
			Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
			Assert.False(Shows("LocationsMenu"));
			// Play can be reached straight after leaving the locations menu, with no other screen
			// in between.
			Host.Do("tapToPlay");
			Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		});
	}

	[Fact]
	public void FirstRunTutorialShowsItsStepsAndTipsOnceAndIsRemembered()
	{
		TwoStarts(() =>
		{
			Home();
			// With no seeded prefs the first run plays as the tutorial level.
			Host.Do("tapToPlay");
			Assert.True(PlayerController.instance.isLevelTutorial);
			// A hit: step sets off the named trigger in the level. This one starts the right-swipe
			// phase and shows the hand.
			Host.Do("hit:swipeRT");
			Assert.Equal(Tutorial.TutPhase.swipeR, Tutorial.action.tutPhase);
			Assert.True(Tutorial.action.hand.gameObject.activeSelf);
			// The pause trigger stops the path so the player waits in place until the swipe is
			// made.
			Host.Do("hit:TutorialPause");
			Assert.True(FollowMotionPath.instance.isPaused);
			// Swiping right closes the phase: the phase goes back to none, the path moves on and
			// the hand hides.
			Host.Do("swipe:right");
			Assert.Equal(Tutorial.TutPhase.none, Tutorial.action.tutPhase);
			Assert.False(FollowMotionPath.instance.isPaused || Tutorial.action.hand.gameObject.activeSelf);

			Host.Do("hit:shootT");
			Assert.True(TutorialTips.action.tips[1].gameObject.activeSelf);
			Host.Do("hit:TutorialPause");
			// A tap closes tip 1 and also lifts the pause set by the trigger before it.
			Host.Do("tap");
			Assert.False(TutorialTips.action.tips[1].gameObject.activeSelf || FollowMotionPath.instance.isPaused);

			// Reaching the finish trigger records finishedTutorial level 1 and ends tutorial mode
			// for the rest of this run.
			Host.Do("hit:TutorialFinished");
			Assert.Equal(1, Data.action.finishedTutorialLevel_1);
			Assert.False(PlayerController.instance.isLevelTutorial);

			// The second start reads the saved flag, so the run is no tutorial and the swipe
			// trigger starts no phase.
			Home();
			Host.Do("tapToPlay");
			Assert.False(PlayerController.instance.isLevelTutorial);
			Host.Do("hit:swipeRT");
			Assert.Equal(Tutorial.TutPhase.none, Tutorial.action.tutPhase);
		});
	}

	[Fact]
	public void MapThreeTutorialShowsTheSwipeFromAJumpOnlyUntilItIsFinished()
	{
		// The seeded prefs put the player on map 3 with map 1's tutorial done, so the first run
		// plays map 3's tutorial.
		TwoStarts(() =>
		{
			Home();
			Host.Do("tapToPlay");
			Assert.True(PlayerController.instance.isLevelTutorial);
			Host.Do("hit:SwipeJumpT2");
			Assert.Equal(Tutorial.TutPhase.swipeFromJump, Tutorial.action.tutPhase);
			Assert.True(TutorialTips.action.tips[5].gameObject.activeSelf && FollowMotionPath.instance.isPaused);
			Host.Do("swipe:right");
			Assert.False(TutorialTips.action.tips[5].gameObject.activeSelf || FollowMotionPath.instance.isPaused);
			Host.Do("hit:TutorialFinished");
			// Map 3's finish is saved under its own key, FinishedTutorial3, apart from map 1's
			// flag.
			Assert.Equal(1, PlayerPrefs.GetInt("FinishedTutorial3"));

			Home();
			Host.Do("tapToPlay");
			Assert.False(PlayerController.instance.isLevelTutorial);
			Host.Do("hit:SwipeJumpT2");
			Assert.False(TutorialTips.action.tips[5].gameObject.activeSelf || FollowMotionPath.instance.isPaused);
		}, "\"Data_currentMap\":3,\"Data_highestLevel\":3,\"FinishedTutorial\":1");
	}

	[Fact]
	public void StartBoostTutorialPausesTheFirstBoostOnlyAndIsRemembered()
	{
		// The seeded prefs skip map 1's tutorial and give two start boosts, so one boost is left
		// for the second run.
		TwoStarts(() =>
		{
			Home();
			Host.Do("tapToPlay");
			Host.Do("wait:1");	// the boost is offered a second into the run
			Host.Do("startBoost");
			Assert.True(FollowMotionPath.instance.isPaused && Gm.startBoostTutorialGui.gameObject.activeSelf);
			foreach (string tilt in new[] { "tilt:-1", "tilt:1", "tilt:-1", "tilt:0" })	// the tutorial's tilts: left, right, left
				Host.Do(tilt);
			// After the full tilt sequence the tutorial closes, the path moves again and the flag
			// is set.
			Assert.False(FollowMotionPath.instance.isPaused || Gm.startBoostTutorialGui.gameObject.activeSelf);
			Assert.True(Data.action.isShowedStartBoostTutorial);

			Home();
			Assert.True(Data.action.isShowedStartBoostTutorial);
			Host.Do("tapToPlay");
			Host.Do("wait:1");
			// On the second start the flag hides the tutorial's boost button. Using the boost then
			// activates it without pausing.
			Assert.False(Gm.startBoostButtonGOTutorial.activeSelf);
			Host.Do("startBoost");
			Assert.True(StartBoost.isActivated);
			Assert.False(FollowMotionPath.instance.isPaused || Gm.startBoostTutorialGui.gameObject.activeSelf);
		}, "\"FinishedTutorial\":1,\"Data_startBoostAmount\":2");
	}

	[Fact]
	public void EventTutorialLeadsFromTheIconToTheListOnceAndIsRemembered()
	{
		TwoStarts(() =>
		{
			// The Facebook user 1501 with highest level 3 is seeded, so the home screen opens the
			// event tutorial's first step.
			Home("FB_Login");
			Assert.True(Shows("EventTutorialStep0"));
			Host.Do("EventTutorialIcon");
			Assert.True(ZombieRush.Event.EventContent.isShown && Shows("EventTutorialStep1") && !Shows("EventTutorialStep0"));
			Host.Do("EventTutorialContinue");
			Assert.True(Shows("EventTutorialStep2"));
			Host.Do("drag:EventScrollView:100");		// not yet far enough
			Assert.Equal(0, Data.action.finishedEventTutorial);
			// Only this longer drag finishes the tutorial: step 2 hides and FinishedEventTutorial
			// is stored in prefs.
			Host.Do("drag:EventScrollView:200");
			Assert.False(Shows("EventTutorialStep2"));
			Assert.Equal(1, PlayerPrefs.GetInt("FinishedEventTutorial"));
			Host.Do("EventClose");

			// On the next start, with the same files, the stored flag keeps step 0 hidden.
			Home("FB_Login");
			Assert.Equal(1, Data.action.finishedEventTutorial);
			Assert.False(Shows("EventTutorialStep0"));
		}, "\"Data_highestLevel\":3", "1501");
	}

	[Fact]
	public void BackOnHomeAsksToQuitReturnCancelsAndQuitSavesFirst()
	{
		Home();
		Host.Do("key:Escape");
		// Back on home opens the exit prompt and sets exitingGame. Return clears both again
		// without quitting.
		Assert.True(Shows("ExitMenu") && Gm.exitingGame);
		Host.Do("returnExitMenu");
		Assert.False(Shows("ExitMenu") || Gm.exitingGame);
		Assert.False(Engine.QuitRequested);

		// Coins are changed just before quitting, so the asserts below prove that quitting saves
		// the current state. The state lands both as the Data_totalCoins int and in the
		// semicolon-separated Data_LocalSaveData string.
		Data.action.totalCoins = 777;
		Host.Do("key:Escape");
		Host.Do("quitExitMenu");
		Assert.True(Engine.QuitRequested);
		Assert.Equal(777, PlayerPrefs.GetInt("Data_totalCoins"));
		Assert.Contains(";", PlayerPrefs.GetString("Data_LocalSaveData"));

		// A second Back on the exit prompt quits as well.
		Home();
		Data.action.totalCoins = 778;
		Host.Do("key:Escape");
		Host.Do("key:Escape");
		Assert.True(Engine.QuitRequested);
		// The saved account string begins with the coin total, so it must start with "778;".
		Assert.StartsWith("778;", PlayerPrefs.GetString("Data_LocalSaveData"));
	}

	[Fact]
	public void ConnectionChecksShowTheirPopupsAndForceUpdateOpensTheStoreAndQuits()
	{
		TwoStarts(() =>
		{
			Home("FB_Login");
			// An INTERNET_REACHABLE value of "0" makes the check come back negative. The finally
			// block clears the setting even when an assertion fails.
			Environment.SetEnvironmentVariable("INTERNET_REACHABLE", "0");
			try
			{
				Host.Do("checkInternetConnection");
				Assert.Equal(InitPlugins.InternetResponse.negative, InitPlugins.action.internetResponse);
				Assert.True(InitPlugins.action.noInternetPopup.activeSelf);
				Host.Do("key:Escape");		// online, Back waits for a check that works
				Assert.False(Shows("ExitMenu"));
			}
			finally { Environment.SetEnvironmentVariable("INTERNET_REACHABLE", null); }
			// With the setting cleared the check comes back positive, its popup hides, and Back
			// opens the exit prompt again.
			Host.Do("checkInternetConnection");
			Assert.Equal(InitPlugins.InternetResponse.positive, InitPlugins.action.internetResponse);
			Assert.False(InitPlugins.action.noInternetPopup.activeSelf);
			Host.Do("key:Escape");
			Assert.True(Shows("ExitMenu"));
			Host.Do("returnExitMenu");
		}, null, "1601");

		// Nothing in the game shows the loading screen's retry popup, the locked-game popup with its update
		// button, or the Facebook offer with its offline button: the test shows them.
		Home();
		// MAINTENANCE_URL is changed outside TwoStarts, so its old value is kept here and put back
		// in the finally block.
		string maintenance = Environment.GetEnvironmentVariable("MAINTENANCE_URL");
		Environment.SetEnvironmentVariable("MAINTENANCE_URL", "http://127.0.0.1:1/down");
		try
		{
			Gm.preloadRetryPopup.SetActive(true);
			Host.Do("retryStreamline");
			// With the maintenance address pointed where the test expects no answer, the retry
			// reports no internet.
			Assert.Equal(InternetStatus.Negitive, ParseBackend.instance.hasInternet);
		}
		finally { Environment.SetEnvironmentVariable("MAINTENANCE_URL", maintenance); }
		// With the old address back, the retry closes its popup and reports internet.
		Gm.preloadRetryPopup.SetActive(true);
		Host.Do("retryStreamline");
		Assert.False(Gm.preloadRetryPopup.activeSelf);
		Assert.Equal(InternetStatus.Positive, ParseBackend.instance.hasInternet);

		Host.Do("openBigPopUp");
		Assert.True(Shows("BigPopUp"));
		Assert.Contains("bigPopUpLabel: LOREM IPSUM", Host.Show());
		Host.Do("closeBigPopUp");
		Assert.False(Shows("BigPopUp"));
		// Playing offline from the Facebook offer clears isOnline and lands on the intro.
		Gm.FBOnlineGUI.gameObject.SetActive(true);
		Host.Do("playOffline");
		Assert.False(Gm.isOnline);
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);

		// This is checked before ForceUpdate, so the quit request seen after it can only come from
		// that step.
		Assert.False(Engine.QuitRequested);
		Gm.gameLockedPopUp.gameObject.SetActive(true);
		Assert.Contains("Application.OpenURL market://", Log("ForceUpdate"));
		Assert.True(Engine.QuitRequested);
	}
}
