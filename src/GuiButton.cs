/*
 * Dispatches clicks for the game's menus, shop, pause screen, slot machine, rewarded video ads and
 * social sharing. Each GuiButton carries a ButtonType set per instance, and OnClick runs the block
 * for that type, mostly by calling shared singletons such as GameManager.action,
 * ShopManager.action, Data.action and Adds.instance. Screen changes usually set
 * GameManager.action.currentMenu and then call UpdateGamePhase so the visible screen follows the
 * new value; screens are closed through ClosePopUpGroup with a 0.3f duration. The static
 * isClickable flag and an ad-visibility check gate every click, and many blocks also log an
 * analytics event named by FlurryEventType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZombieRush;
using ZombieRush.UI;

/// <summary>
/// One component per clickable widget; it holds no per-instance state besides buttonType, so what a
/// click does depends only on that value and on the shared singletons it reads.
/// </summary>
public class GuiButton : MonoBehaviour
{
	/// <summary>
	/// Chooses which block of OnClick runs. Being public, Unity serializes it, so each button's
	/// type is set on the object rather than in code.
	/// </summary>
	public GuiButton.ButtonType buttonType;

	/// <summary>
	/// Static, so one flag gates every GuiButton at once; while it is false, OnClick returns before
	/// the click sound or any action. As a static bool it starts false until something sets it.
	/// </summary>
	public static bool isClickable;

    public static GuiButton action = null;

	/// <summary>
	/// Unity stores enum fields as their integer value, so inserting or reordering members here
	/// shifts the type already saved on existing buttons; new members are kept stable by appending
	/// them at the end.
	/// </summary>
	public enum ButtonType
	{
		pauseButton,
		pauseExit,
		pauseResume,
		buttonBGM,
		buttonSFX,
		returnExitMenu,
		quitExitMenu,
		tapToPlay,
		closeSettings,
		openSettings,
		playOffline,
		FBlogin,
		FBchallenge,
		FBshare,
		submitScore,
		showLeaderBoard,
		openShop,
		exitShop,
		closeShopPopUp,
		buyItem,
		upgradeItem,
		closeIAPmenu,
		openMissions,
		closeMissions,
		rankingGlobal,
		rankingLocal,
		homeFromResults,
		playAgain,
		buyMore,
		rankingGlobalIntro,
		rankingLocalIntro,
		homeFromRanking,
		showLocations,
		homeFromPause,
		credits,
		languageChoice,
		claimAllRewards,
		exitCredits,
		continuePlay,
		exitLocations,
		openIAP,
		closeIAP,
		restoreIAP,
		buyChar,
		startMiniGame,
		startMainGame,
		openBigPopUp,
		closeBigPopUp,
		selectLeftChar,
		selectRightChar,
		clickOutOfContinueBox,
		buttonVibrate,
		openPowerUpsShop,
		openCharacterShop,
		buyToken,
		FBShareUpload,
		closeFBuploadScreen,
		checkInternetConnection,
		watchVDO,
		startBoost,
		ForceUpdate,
		RestorePurchase,
		SlotMachinePlayButton,
		SlotMachinePlayVideo,
		SlotMachineBackButton,
		SlotMachinePrizePopupClose,
		SlotMachineMainMenuButton,
		NukeIcon,
		SlotMachineResultScreenButton,
		localizationButtonEnglish,
		localizationButtonThai,
		openLevelSelector,
        retryStreamline,
        tapToContinue,
	}

    /// <summary>
    /// Written as a chain of separate if blocks rather than else-if, so every block whose test
    /// matches runs; each tests a different buttonType, so normally one block runs. Some blocks end
    /// the method early with return (watchVDO, tapToPlay with an open rank popup, openIAP, buyToken
    /// and openPowerUpsShop while the slot machine spins, SlotMachinePlayButton without an active
    /// 3D UI root).
    /// </summary>
    private void OnClick()
    {
        // Clicks are ignored while an ad impression is on screen or while the shared isClickable
        // flag is off; neither case plays a sound.
        if (ChartboostSDK.Chartboost.isImpressionVisible() || !GuiButton.isClickable)
        {
            return;
        }
        // The click sound plays for every accepted click, before the per-type work, including
        // clicks whose block later returns early.
        SfxManager.action.PlaySound(27);
        
        if (buttonType == ButtonType.retryStreamline)
        {
            // Re-check Internet and restart streamline
            GameManager.action.RecheckingInternet();
        }

        // Turns the start boost off and hides this button itself, so the boost cannot be tapped
        // again until something reactivates the button.
        if (buttonType == ButtonType.startBoost)
        {
            StartBoost.instance.EnableStartBoost(false);
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TAP_STARTBOOST.ToString());
            gameObject.SetActive(false);
		}

        // Sets up all three ad callbacks before ShowVideoReward is called, so they are in place
        // whenever the ad service invokes them.
        if (buttonType == ButtonType.watchVDO)
        {
            // Gameplay is frozen with timeScale 0 while the ad shows; afterwards the scale is
            // restored to the combo controller's modifiedTimeScale rather than to 1, so an active
            // combo speed change survives the ad.
            Adds.instance.OnBeforeAdsShow = () => { Time.timeScale = 0.0f; };
            Adds.instance.OnAfterAdsShow = () => { Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale; };
            // The reward amount comes from the ad service and is added straight to totalCoins,
            // then the game GUI is refreshed to show the new total.
            Adds.instance.OnVideoRewardSuccess = new System.Action<int>((reward) =>
            {
                Data.action.totalCoins += reward;
                GameManager.action.UpdateGameGui();
            });
            // Runs whether or not the video succeeded: hides this button's parent, repositions the
            // shop scroll list and prefetches the next ad.
            Adds.instance.ShowVideoReward(new System.Action<bool>((bool isSuccess) => 
            {
                this.transform.parent.gameObject.SetActive(false);
                ShopManager.action.ScrollReposition();
                Adds.instance.FetchAds();
            }));
            // Ends OnClick here, so no later block is evaluated for this click.
            return;
        }

        // Each tap outside the continue box adds 1 to the timer speed multiplier, e.g. from 1 to 2
        // after one tap and 3 after two, and marks that the player chose to die faster.
        if (buttonType == ButtonType.clickOutOfContinueBox)
		{
			GameManager.action.timerSpeedMultiplier ++;
			GameManager.action.tappedDieFaster = true;
		}

        // The argument is a direction offset for the character selection: -1 steps left, 1 steps
        // right.
        if (this.buttonType == ButtonType.selectLeftChar)
        {
            ShopManager.action.SelectCharFromButton(-1);
        }
        if (this.buttonType == ButtonType.selectRightChar)
        {
            ShopManager.action.SelectCharFromButton(1);
        }
        if (this.buttonType == ButtonType.openBigPopUp)
        {
            PopUpManager.action.ShowBigPopUp("LOREM IPSUM");
        }
        if (this.buttonType == ButtonType.closeBigPopUp)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.bigPopUpGuis, 0.3f);
        }
        // The coroutine is started on InitPlugins.action, so it is owned by that component and
        // keeps running even if this button is later deactivated.
        if (this.buttonType == ButtonType.checkInternetConnection)
        {
            InitPlugins.action.StartCoroutine(InitPlugins.action.CheckInternet());
        }
        // The play phase is set and applied before StartMiniGame is called, so the mini game
        // starts with the game already in its play state.
        if (this.buttonType == ButtonType.startMiniGame)
        {
            GameManager.action.currentMenu = GameManager.CurrentMenu.play;
            GameManager.action.UpdateGamePhase();
            GameControlerMG1.action.StartMiniGame();
        }
        // Opening a screen only needs the menu value plus UpdateGamePhase; closing one, as in
        // closeMissions below, also closes its popup group first.
        if (this.buttonType == ButtonType.openMissions)
        {
            GameManager.action.currentMenu = GameManager.CurrentMenu.missions;
            GameManager.action.UpdateGamePhase();
        }
        // Closes the missions popup group before returning to the intro menu.
        if (this.buttonType == ButtonType.closeMissions)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.missionsGUis, 0.3f);
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase();
        }
        if (this.buttonType == ButtonType.claimAllRewards)
        {
            MissionManager.action.ClaimAllRewards();
        }
        // PlayerController.CONTROL is cleared first, even if the pause screen is not shown because
        // the player is in a photo jump.
        if (this.buttonType == ButtonType.pauseButton && !GameManager.action.isResumeAfterPauseCoroutineRunning)
        {
            // If pause button is clicked while resume is still going, do nothing
            PlayerController.CONTROL = false;
            // During a photo jump, control stays off but input, the pause menu and the pause event
            // are skipped.
            if (!PlayerController.instance.isPhotoJumping)
            {
                PlayerController.instance.activeInput = false;
                GameManager.action.currentMenu = GameManager.CurrentMenu.pause;
                GameManager.action.OnGamePause();
                GameManager.action.UpdateGamePhase();
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TAP_PAUSE.ToString());
            }
        }
        // Leaves the run from the pause screen: tears down the mini game if active, stops a
        // looping sound, resets the current map's boss kill count, closes the pause UI, then hands
        // over to the home flow and saves.
        if (this.buttonType == ButtonType.homeFromPause)
        {
            if (GameControlerMG1.action.isInMiniGame)
            {
                GameControlerMG1.action.Reset();
            }
            // Stops sound 72 only when it is playing, so the stop call is not made on a silent
            // channel.
            if (SfxManager.action.IsSoundPlaying(72))
            {
                SfxManager.action.StopSound(72);
            }
            // currentMap is 1-based: map 3 reads bossData[2]. A currentMap of 0 would index -1 and
            // throw.
            if (BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled)
            {
                // zombiesKilled is set to 0 in this branch and in the else branch, and the game
                // GUI is refreshed in both.
                BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
                BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill;
                GameManager.action.UpdateGameGui();
            }
            else
            {
                BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
                BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill =  BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill;
                GameManager.action.UpdateGameGui();
            }
            // Cleared so the next run does not start in a boss stage.
            GameManager.action.isBossStage = false;
            GameManager.action.ClosePopUpGroup(GameManager.action.pausedGUI, 0.3f);
            // The banner is only touched when ads have not been removed; HideBanner(true) here and
            // HideBanner(false) on resume pair up around the pause screen.
            if (!Data.action.isRemoveAdds)
            {
                Adds.instance.HideBanner(true);
            }
            // Order: the main game is told it is paused, GameManager runs its home flow, the combo
            // controller is told the player died so its combo ends, and only then is progress
            // saved to PlayerPrefs.
            MainGameManager.instance.OnGamePaused();
            GameManager.action.OnHomeFromGamePlay();
            Singleton<ComboMultiplierController>.Instance.OnPlayerDied();
            Data.action.SaveDataToPlayerPrefs();
			
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.PAUSE_TAP_HOME.ToString());
        }
        // Control is restored at once, but the game resumes through ResumeAfterPause; while that
        // coroutine runs, the pause button above is ignored.
        if (this.buttonType == ButtonType.pauseResume)
        {
            PlayerController.CONTROL = true;
            GameManager.action.ClosePopUpGroup(GameManager.action.pausedGUI, 0.3f);
            if (!Data.action.isRemoveAdds)
            {
                Adds.instance.HideBanner(false);
            }
            // The coroutine is owned by GameManager.action, not by this button, so closing the
            // pause popup that holds this button does not stop it.
            GameManager.action.StartCoroutine(GameManager.action.ResumeAfterPause());
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.PAUSE_TAP_RESUME.ToString());
        }
        // Cancels quitting: closes the exit menu and clears exitingGame.
        if (this.buttonType == ButtonType.returnExitMenu)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.exitMenuGuis, 0.3f);
            GameManager.action.exitingGame = false;
        }
        // Both saves run before Application.Quit, since nothing after the quit call can be relied
        // on to run; Application.Quit has no effect in the Unity editor.
        if (this.buttonType == ButtonType.quitExitMenu)
        {
            GameManager.action.exitingGame = true;
            Data.action.SaveDataToPlayerPrefs();
            ParseBackend.instance.SaveData();
            Application.Quit();
        }
        if (this.buttonType == ButtonType.continuePlay)
        {
            GameManager.action.RequestedContinue();
        }
        // Toggles sound, refreshes the button states, saves to PlayerPrefs and calls
        // SaveSoundPrefab; the logged status is read after the toggle, so it reports the new
        // setting.
        if (this.buttonType == ButtonType.buttonSFX)
        {
            Data.action.isSound = !Data.action.isSound;
            GameManager.action.UpdateButtons();
            Data.action.SaveDataToPlayerPrefs();
            Data.action.SaveSoundPrefab();
            // Only the settings and pause menus log an event; a sound toggle pressed from any
            // other menu is not logged.
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.settings)
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.SETTINGS_TAP_SOUND.ToString(), new Dictionary<string, string>{
                    {"status", (Data.action.isSound) ? "on" : "off"}
                });
            }
            else if (GameManager.action.currentMenu == GameManager.CurrentMenu.pause)
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.PAUSE_TAP_SOUND.ToString(), new Dictionary<string, string>{
                    {"status", (Data.action.isSound) ? "on" : "off"}
                });
            }
        }
        // Same flow as the sound toggle, with MusicOnOff applying the new value to the music
        // player between the two saves.
        if (this.buttonType == ButtonType.buttonBGM)
        {
            Data.action.isMusic = !Data.action.isMusic;
            GameManager.action.UpdateButtons();
            Data.action.SaveDataToPlayerPrefs();
            SfxManager.action.MusicOnOff(Data.action.isMusic);
            Data.action.SaveSoundPrefab();
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.settings)
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.SETTINGS_TAP_MUSIC.ToString(), new Dictionary<string, string>{
                    {"status", (Data.action.isMusic) ? "on" : "off"}
                });
            }
            else if (GameManager.action.currentMenu == GameManager.CurrentMenu.pause)
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.PAUSE_TAP_MUSIC.ToString(), new Dictionary<string, string>{
                    {"status", (Data.action.isMusic) ? "on" : "off"}
                });
            }
        }
        // Unlike sound and music, this logs the settings event whatever the current menu is.
        if (this.buttonType == ButtonType.buttonVibrate)
        {
            Data.action.isVibrating = !Data.action.isVibrating;
            GameManager.action.UpdateButtons();
            Data.action.SaveDataToPlayerPrefs();

            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.SETTINGS_TAP_VIBRATE.ToString(), new Dictionary<string, string>{
                {"status", (Data.action.isVibrating) ? "on" : "off"}
            });
        }
        // Only acts on the intro menu, so stray taps on this button elsewhere do nothing but play
        // the click sound.
        if (this.buttonType == ButtonType.tapToPlay && GameManager.action.currentMenu == GameManager.CurrentMenu.intro)
        {
            // If the rank popup was open, this tap only closes it and the run does not start; the
            // next tap starts play.
            if (PlayerRankContent.instance.HidePopup()) return;
            GameManager.action.OnTapToPlay(false);

            // Reset kill count
            ZombieRush.Player.RankData.killCountEachRun = 0;

            // Update reward rank
            RewardContent.lastRank = Data.action.rank.GetCurrentRank().level;

            // Check and update tutorial
            MainGameManager.instance.CheckTutorial();
            GameManager.action.UpdateESCButton();

            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_PLAY.ToString(), new Dictionary<string, string>{
                {"level", Data.action.currentMap.ToString() }
            });

            // Logging Runs Event
            Flurry.FlurryController.instance.SetupRunsTriggerEvents();
            // Logs at most one of the three runs events per tap: the first whose IsSetEvent is
            // false, so successive runs fire PLAY1, then PLAY2, then PLAY3, and nothing after
            // that.
            if (Flurry.FlurryController.instance.isFireRunsEvent)
            {
                if (!(Flurry.FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_TAP_PLAY1.ToString())))
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_TAP_PLAY1.ToString());
                }
                else if (!(Flurry.FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_TAP_PLAY2.ToString())))
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_TAP_PLAY2.ToString());
                }
                else if (!(Flurry.FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_TAP_PLAY3.ToString())))
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_TAP_PLAY3.ToString());
                }
            }

            // Logging Tutorials Event
            if (Data.action.finishedTutorialLevel_1 == 0)
            {
                // Logged on every play tap while the first tutorial level is unfinished; once it
                // is finished, TUTORIAL_HOME_TAP_PLAY2 is logged only while IsSetEvent reports it
                // unset.
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_HOME_TAP_PLAY.ToString());
            }
            else if (!(Flurry.FlurryController.instance.IsSetEvent(FlurryEventType.TUTORIAL_HOME_TAP_PLAY2.ToString())))
            {
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_HOME_TAP_PLAY2.ToString());
            }
            // Checked separately from the block above, so a player with both tutorial levels
            // unfinished logs TUTORIAL_HOME_TAP_PLAY and TUTORIAL_HOME_TAP_PLAY3 on the same tap.
            if (Data.action.finishedTutorialLevel_3 == 0)
            {
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_HOME_TAP_PLAY3.ToString());
            }
        }
        // The event is logged before the menu switch, so it is recorded even though
        // UpdateGamePhase changes the screen.
        if (this.buttonType == ButtonType.openSettings)
        {
            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_SETTINGS.ToString());

            GameManager.action.currentMenu = GameManager.CurrentMenu.settings;
            GameManager.action.UpdateGamePhase();
        }
        if (this.buttonType == ButtonType.closeSettings)
        {
            // hasThai picks which settings popup group is open: the one with language choices or
            // the plain one; closing the wrong group would leave the settings screen up.
            if (Data.action.hasThai)
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.settingsLangGUi, 0.3f);
            }
            else
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.settingsGUi, 0.3f);
            }
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase();

            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.SETTINGS_TAP_CANCEL.ToString());
        }
        // Opening from the results screen and from home log different events; the check runs
        // before currentMenu is changed to shop.
        if (this.buttonType == ButtonType.openShop)
        {
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_SHOP.ToString());
            }
            else
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_SHOP.ToString());
            }

            // From results, the results UI, leaderboard and photo frame are closed and
            // isFromResultsScreen is set so exitShop later returns through OnHomeFromResultScreen.
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
                GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
                GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
                GameManager.action.isFromResultsScreen = true;
            }
            // Opens on the weapons tab; openPowerUpsShop opens the power-ups tab.
            ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.weapons);
            GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
            GameManager.action.UpdateGamePhase();
        }
        // Leaving the shop has three targets, tested in order: back to the continue prompt if
        // tokens were being bought to continue, back through the results-home flow if the shop was
        // opened from results, otherwise back to intro.
        if (this.buttonType == ButtonType.exitShop)
        {
            // The back event is chosen by the shop tab open at the moment of leaving, before
            // currentMenu is reset below.
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.shop)
            {
                // Logging Event
                if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.powerUps)
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_BACK.ToString());
                }
                else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.weapons)
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_BACK.ToString());
                }
                else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.character)
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.CHARACTER_TAP_BACK.ToString());
                }
                else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.goodies)
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_BACK.ToString());
                }
            }
            // Hidden for every exit path, along with the not-enough-money notice, before the
            // target is chosen.
            ShopCharacter.action.HideCharacter();
			GameManager.action.notEnoughMoney.gameObject.SetActive(false);
			// This path also closes the top bar totals and switches to the continuePlay menu,
			// clearing isBuyingTokensToContinue so later exits take the other paths.
			if (GameManager.action.isBuyingTokensToContinue)
			{
				GameManager.action.isBuyingTokensToContinue = false;
				GameManager.action.ClosePopUpGroup(GameManager.action.shopInsideGuis, 0.3f);
				GameManager.action.ClosePopUpGroup(GameManager.action.shopGUIs, 0.3f);
				GameManager.action.ClosePopUp(GameManager.action.topBarTotals, 0.3f);
				// -1 is stored as the shop tab here and in the intro path; the results path leaves
				// ShopManager.action.currentMenu unchanged.
				ShopManager.action.currentMenu = -1;
				GameManager.action.currentMenu = GameManager.CurrentMenu.continuePlay;
				GameManager.action.UpdateGamePhase();
			}
			else if (GameManager.action.isFromResultsScreen)
            {
                // The flag is cleared before OnHomeFromResultScreen runs, so a later shop visit
                // from home exits to intro.
                GameManager.action.isFromResultsScreen = false;
                GameManager.action.ClosePopUpGroup(GameManager.action.shopInsideGuis, 0.3f);
                GameManager.action.ClosePopUpGroup(GameManager.action.shopGUIs, 0.3f);
                GameManager.action.OnHomeFromResultScreen();
            }
            else
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.shopInsideGuis, 0.3f);
                GameManager.action.ClosePopUpGroup(GameManager.action.shopGUIs, 0.3f);
                ShopManager.action.currentMenu = -1;
                GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
                GameManager.action.UpdateGamePhase();
            }
        }
        if (this.buttonType == ButtonType.credits)
        {
            GameManager.action.currentMenu = GameManager.CurrentMenu.credits;
            GameManager.action.UpdateGamePhase();
        }
        // Credits are reached from settings, so closing them returns to the settings menu rather
        // than intro.
        if (this.buttonType == ButtonType.exitCredits)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.credistGUIS, 0.3f);
            GameManager.action.currentMenu = GameManager.CurrentMenu.settings;
            GameManager.action.UpdateGamePhase();
        }
        if (this.buttonType == ButtonType.languageChoice)
        {
        }
        // Closes the locations popup group and returns to intro, the reverse of showLocations.
        if (this.buttonType == ButtonType.exitLocations)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.locationGuis, 0.3f);
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase();
        }
        // Marks the session offline, closes the online choice popup and goes to intro.
        if (this.buttonType == ButtonType.playOffline)
        {
            GameManager.action.isOnline = false;
            GameManager.action.ClosePopUp(GameManager.action.FBOnlineGUI);
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase();
        }
        // The false argument separates this plain login from the login started by FBshare, which
        // passes true.
        if (this.buttonType == ButtonType.FBlogin)
        {
            InitPlugins.action.LoginToFB(false);
        }
        // The text typed in the share input is copied into InitPlugins.action.shareText_adress
        // before ShareFinalScreen is called, then the share window is hidden.
        if(this.buttonType == ButtonType.FBShareUpload)
        {
            GameManager.action.isFBSharing = false;
            InitPlugins.action.shareText_adress = GameManager.action.inputTextShare.value;
            InitPlugins.action.ShareFinalScreen();
            GameManager.action.shareTextWindow.gameObject.SetActive(false);
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_FACEBOOK_CONFIRM.ToString());
        }
        // Cancelling restores the share button that FBshare hid and hides the text window.
        if (this.buttonType == ButtonType.closeFBuploadScreen)
        {
            GameManager.action.isFBSharing = false;
            GameManager.action.shareTextWindow.gameObject.SetActive(false);
            GameManager.action.facebookShareButton.gameObject.SetActive(true);
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_FACEBOOK_CANCEL.ToString());
        }
        // When logged in, opens the share window with an emptied, focused input and shows the
        // can-share popup; when not, it only starts a login with the true argument.
        if (this.buttonType == ButtonType.FBshare)
        {
            if (FB.IsLoggedIn)
            {
                GameManager.action.isFBSharing = true;
                GameManager.action.inputTextShare.value = string.Empty;
                 GameManager.action.facebookShareButton.gameObject.SetActive(false);
                GameManager.action.shareTextWindow.gameObject.SetActive(true);
                GameManager.action.inputTextShare.isSelected = true;
                InitPlugins.action.canSharePopup.SetActive(true);
                InitPlugins.action.cantSharePopup.SetActive(false);

	            // Logging Event
	            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_FACEBOOK_ATTEMPT.ToString());
			}
			else
            {
                InitPlugins.action.LoginToFB(true);
            }
        }
        // Returns to intro and closes the rankings popup group before UpdateGamePhase applies the
        // change.
        if (this.buttonType == ButtonType.homeFromRanking)
        {
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.ClosePopUpGroup(GameManager.action.rankingsGuis, 0.3f);
            GameManager.action.UpdateGamePhase();
        }
        if (this.buttonType == ButtonType.showLocations)
        {
            GameManager.action.currentMenu = GameManager.CurrentMenu.locations;
            GameManager.action.UpdateGamePhase();
        }
        // Closing the shop popup without buying is logged as an upgrade attempt with success
        // "false" for power-ups and weapons, or as a buy cancel for goodies.
        if (this.buttonType == ButtonType.closeShopPopUp)
        {
            ShopManager.action.isPopUpOn = false;
            GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, 0.3f);

            // Logging Event
            if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.powerUps)
            {
                // Four power-up kinds get fixed names; any other item index falls through to
                // Data.action.powerUps, read by the same currentItem index.
                string upgradeItemName = string.Empty;
                switch (ShopManager.action.currentItem)
                {
                    case (int)ShopManager.PowerUpTypes.ammoBelt:
                        upgradeItemName = "AmmoBelt";
                        break;
                    case (int)ShopManager.PowerUpTypes.startBoost:
                        upgradeItemName = "StartBoost";
                        break;
                    case (int)ShopManager.PowerUpTypes.nukeSmall:
                        upgradeItemName = "Nuke1";
                        break;
                    case (int)ShopManager.PowerUpTypes.nukeBig:
                        upgradeItemName = "Nuke10";
                        break;
                    default:
                        upgradeItemName = Data.action.powerUps[ShopManager.action.currentItem].name;
                        break;
                }

                // Skips the event when no name was found, e.g. a power-up whose name field is null
                // or empty.
                if (!string.IsNullOrEmpty(upgradeItemName))
                {
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>{
                        {"type", upgradeItemName},
                        {"success", "false"}
                    });
                }
            }
            else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.weapons)
            {
                // Weapons have no special cases: the name is read from Data.action.weapons at
                // currentItem.
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>{
                    {"type", Data.action.weapons[ShopManager.action.currentItem].name},
                    {"success", "false"}
                });
            }
            else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.goodies)
            {
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_BUYCANCEL.ToString());
            }
        }
        // isPopUpOn is cleared before BuyItem runs, as is done for upgradeItem below.
        if (this.buttonType == ButtonType.buyItem)
        {
            ShopManager.action.isPopUpOn = false;
            ShopManager.action.BuyItem();
        }
        if (this.buttonType == ButtonType.buyChar)
        {
            ShopManager.action.UnlockChar();
        }
        if (this.buttonType == ButtonType.upgradeItem)
        {
            ShopManager.action.isPopUpOn = false;
            ShopManager.action.UpgradeItem();
        }
        if (this.buttonType == ButtonType.closeIAPmenu)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.IAPmenuGuis, 0.3f);
        }
        // isLocal is set to false before the global score coroutine starts, then the global
        // ranking view is loaded.
        if (this.buttonType == ButtonType.rankingGlobal)
        {
            LeaderBoard.action.isLocal = false;
            LeaderBoard.action.StartCoroutine(LeaderBoard.action.GetScoreGlobal());
            LeaderBoard.action.LoadGlobalRanking();

            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_GLOBAL.ToString());
        }
        // The local view is filled from resultListFriends rather than from a fresh request.
        if (this.buttonType == ButtonType.rankingLocal)
        {
            LeaderBoard.action.isLocal = true;
            LeaderBoard.action.ShowRanking(LeaderBoard.action.resultListFriends, true, true);
            LeaderBoard.action.LoadFriendRanking();

            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_FRIENDS.ToString());
        }
        // OnHomeFromResultScreen runs before the results UI, leaderboard and photo frame are
        // closed; playAgain below uses the same order with its own handler.
        if (this.buttonType == ButtonType.homeFromResults)
        {
            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_CONTINUE.ToString());

            GameManager.action.OnHomeFromResultScreen();
            GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
            GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
            GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
        }
        if (this.buttonType == ButtonType.playAgain)
        {
            GameManager.action.OnPlayAgainFromResultScreen();
            GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
            GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
            GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
        }
        // Opens the shop on the goodies tab and scrolls its list according to which purchases the
        // player already owns.
        if (this.buttonType == ButtonType.openIAP)
        {
            // Ignored while the slot machine is spinning, so the shop cannot be opened over a
            // spin.
            if (GameManager.action.slotmachine.isPlaying)
            {
                return;
            }

            // Logs by source: home, results, or, inside the shop, the tab currently open; other
            // menus log nothing.
            switch (GameManager.action.currentMenu)
            {
                case GameManager.CurrentMenu.intro:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_QUICKCOIN.ToString());
                    break;
                case GameManager.CurrentMenu.results:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_QUICKCOINS.ToString());
                    break;
                case GameManager.CurrentMenu.shop:
                    // Logging Event
                    if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.powerUps)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_QUICKCOINS.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.weapons)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_QUICKCOINS.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.character)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.CHARACTER_TAP_QUICKCOINS.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.goodies)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_QUICKCOINS.ToString());
                    }
                    break;
                default:
                    break;
            }

            // Same results cleanup as openShop, including isFromResultsScreen so that leaving the
            // shop goes back through the results-home flow.
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
                GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
                GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
                GameManager.action.isFromResultsScreen = true;
            }
            // True unless the shop is already on the goodies tab; in that case the tab is not
            // reselected and only the scroll position below is changed.
            if (!(GameManager.action.currentMenu == GameManager.CurrentMenu.shop) || (GameManager.action.currentMenu == GameManager.CurrentMenu.shop && ShopManager.action.currentMenu != (int)ShopManager.ShopMenus.goodies))
            {
                // Coming from the slot machine also sets isFromResultsScreen, so exitShop takes
                // the results-home path instead of going to intro.
                if (GameManager.action.currentMenu == GameManager.CurrentMenu.slotmachine)
                {
                    GameManager.action.isFromResultsScreen = true;
                }
                ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.goodies);
                // The list is first moved to the top (drag amount 0, 0) after the tab switch,
                // before the final position is set below.
                ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0f, 0f, false);
                GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
                GameManager.action.UpdateGamePhase();
            }
            // With both flags set the list is reset to its start; with exactly one set it scrolls
            // to vertical drag 0.17, e.g. isRemoveAdds true and isDoubleCoins false; with neither
            // it scrolls to 0.34.
            if (Data.action.isRemoveAdds && Data.action.isDoubleCoins)
            {
                ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().ResetPosition();
            }
            else if (Data.action.isRemoveAdds || Data.action.isDoubleCoins)
            {
                ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0f, 0.17f, false);
            }
            else
            {
                ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0f, 0.34f, false);
            }
        }
        // Follows openIAP step for step but logs the energy events and always scrolls the goodies
        // list fully down.
        if (this.buttonType == ButtonType.buyToken)
        {
            if (GameManager.action.slotmachine.isPlaying)
            {
                return;
            }

            switch (GameManager.action.currentMenu)
            {
                case GameManager.CurrentMenu.intro:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_QUICKENERGY.ToString());
                    break;
                case GameManager.CurrentMenu.results:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_QUICKENERGY.ToString());
                    break;
                case GameManager.CurrentMenu.shop:
                    // Logging Event
                    if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.powerUps)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_QUICKENERGY.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.weapons)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_QUICKENERGY.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.character)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.CHARACTER_TAP_QUICKENERGY.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.goodies)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_QUICKENERGY.ToString());
                    }
                    break;
                default:
                    break;
            }

            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
                GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
                GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
                GameManager.action.isFromResultsScreen = true;
            }
            if (!(GameManager.action.currentMenu == GameManager.CurrentMenu.shop) || (GameManager.action.currentMenu == GameManager.CurrentMenu.shop && ShopManager.action.currentMenu != (int)ShopManager.ShopMenus.goodies))
            {
                if (GameManager.action.currentMenu == GameManager.CurrentMenu.slotmachine)
                {
                    GameManager.action.isFromResultsScreen = true;
                }
                ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.goodies);
                GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
                GameManager.action.UpdateGamePhase();
            }
            // Runs even when the goodies tab was already open, so each tap scrolls the list to
            // vertical drag 1, the end of the range 0 to 1.
            ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 1f, false);
        }
        // Opens the shop on the power-ups tab; when that tab is already showing, it scrolls the
        // power-up list to its end instead.
        if (this.buttonType == ButtonType.openPowerUpsShop)
        {
            if (GameManager.action.slotmachine.isPlaying)
            {
                return;
            }

            switch (GameManager.action.currentMenu)
            {
                case GameManager.CurrentMenu.intro:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_QUICKAMMO.ToString());
                    break;
                case GameManager.CurrentMenu.results:
                    // Logging Event
                    Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_QUICKAMMO.ToString());
                    break;
                case GameManager.CurrentMenu.shop:
                    // Logging Event
                    if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.powerUps)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_QUICKAMMO.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.weapons)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_QUICKAMMO.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.character)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.CHARACTER_TAP_QUICKAMMO.ToString());
                    }
                    else if (ShopManager.action.currentMenu == (int)ShopManager.ShopMenus.goodies)
                    {
                        Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_QUICKAMMO.ToString());
                    }
                    break;
                default:
                    break;
            }
            
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {
                GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
                GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
                GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
                GameManager.action.isFromResultsScreen = true;
            }
            // True unless the shop is already on the power-ups tab, in which case the final else
            // below runs.
            if (!(GameManager.action.currentMenu == GameManager.CurrentMenu.shop) || (GameManager.action.currentMenu == GameManager.CurrentMenu.shop && ShopManager.action.currentMenu != (int)ShopManager.ShopMenus.powerUps))
            {
                if (GameManager.action.currentMenu == GameManager.CurrentMenu.slotmachine)
                {
                    GameManager.action.isFromResultsScreen = true;
                }
                ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.powerUps);
                GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
                GameManager.action.UpdateGamePhase();
            }
            else if (ShopManager.action.currentMenu != (int)ShopManager.ShopMenus.powerUps)
            {
                ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.powerUps);
                GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
                GameManager.action.UpdateGamePhase();
            }
            else
            {
                // Already on the power-ups tab, so only the power-up list is scrolled to its end.
                ShopManager.action.pUpMenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0f, 1f, false);
            }
        }
        // Always logs the home event, whatever screen the button sits on, then opens the shop on
        // the character tab.
        if (this.buttonType == ButtonType.openCharacterShop)
        {
            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_CHARACTER.ToString());

            ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.character);
            GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
            GameManager.action.UpdateGamePhase();
        }
        // Logs the home event, then switches to the level selector menu.
        if (this.buttonType == ButtonType.openLevelSelector)
        {
            // Logging Event
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_LEVELSELECT.ToString());

            GameManager.action.currentMenu = GameManager.CurrentMenu.levelSelector;
            GameManager.action.UpdateGamePhase();
        }
        // When tokens were being bought to continue, closing the IAP menu goes back to the
        // continue request.
        if (this.buttonType == ButtonType.closeIAP)
        {
            GameManager.action.ClosePopUpGroup(GameManager.action.IAPmenuGuis, 0.3f);
            if (GameManager.action.isBuyingTokensToContinue)
            {
                GameManager.action.RequestedContinue();
                GameManager.action.ClosePopUpGroup(GameManager.action.IAPmenuGuis, 0.3f);
            }
        }
        // QueryInventory on the IAP manager is the only work done for restoreIAP.
        if (this.buttonType == ButtonType.restoreIAP)
        {
            IAP_Manager.action.QueryInventory();
        }
        // Opens the store listing and then quits the app.
        if (this.buttonType == ButtonType.ForceUpdate)
        {
            Application.OpenURL("market://details?id=com.garnovia.zombierush");
            Application.Quit();
        }
        if (this.buttonType == ButtonType.RestorePurchase)
        {
        }
        // Taps are ignored while a spin is already running, since isPlaying is checked before
        // anything else.
        if (this.buttonType == ButtonType.SlotMachinePlayButton && !GameManager.action.slotmachine.isPlaying)
        {
            // A spin costs one slot token; with none left, the hint text is shown and a failed
            // trigger is logged instead.
            if (Data.action.slotTokenAmout > 0)
            {
                // Returns before the token is spent when the 3D UI root is not active, so a tap
                // that cannot show the spin costs nothing.
                if (!GameManager.action.UIRoot3D.activeInHierarchy)
                {
                    return;
                }
                // The token is removed before the spin starts, then isPlaying is set so further
                // taps on this button are ignored until the flag is cleared.
                Data.action.AddSlotToken(-1);
                GameManager.action.slotmachine.slotAnimation.Play("Play");
                GameManager.action.slotmachine.Spin();
                GameManager.action.slotmachine.isPlaying = true;
                GameManager.action.slotmachineBackButton.SetActive(false);
                GameManager.action.UpdateGameGui_SlotToken();
                // Setting currentMenu to none while spinning also makes openIAP, buyToken and
                // openPowerUpsShop skip their source logging, besides their early return on
                // isPlaying.
                GameManager.action.currentMenu = GameManager.CurrentMenu.none;
                GameManager.action.slotmachineHintText.SetActive(false);
            }
            else
            {
                // Logging Event
                Flurry.FlurryController.instance.LogEvent("_SLOTMACHINE_DISPLAY_WARNING_NO_EYE");
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.SLOTMACHINE_TRIGGER_RESULT.ToString(), new Dictionary<string, string>{
                    {"success", "False"},
                    {"reward", "None"}
                });
                GameManager.action.slotmachineHintText.SetActive(true);
            }
        }
        // Hides the slot machine popup, then plays a rewarded video with gameplay frozen and music
        // off for its duration.
        if (this.buttonType == ButtonType.SlotMachinePlayVideo)
        {
            GameManager.action.slotmachinePopupUI.gameObject.SetActive(false);
            // Unlike watchVDO, these callbacks also switch music off before the ad and back on
            // after it.
            Adds.instance.OnBeforeAdsShow = () => { Time.timeScale = 0.0f; SfxManager.action.MusicOnOff(false); };
            Adds.instance.OnAfterAdsShow = () => { Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale; SfxManager.action.MusicOnOff(true); };
            // Coins go through AddSaveDataCoin here instead of being added to totalCoins directly
            // as in watchVDO.
            Adds.instance.OnVideoRewardSuccess = new System.Action<int>((reward) =>
            {
                Data.action.AddSaveDataCoin(reward);
            });
            // On success the coin GUI is refreshed and the prize popup is shown; on failure the
            // prize popup is closed. The next ad is prefetched either way.
            Adds.instance.ShowVideoReward(new System.Action<bool>((bool isSuccess) => 
            {
                if (isSuccess)
                {
                    SfxManager.action.PlaySound(70);
                    GameManager.action.UpdateGameGui_Coins();
                    GameManager.action.SlotMachineShowPrizePopup(-3);
                }
                else
                {
                    GameManager.action.SlotMachineClosePrizePopup();
                }

                Adds.instance.FetchAds();
            }));
        }
        if (this.buttonType == ButtonType.SlotMachinePrizePopupClose)
        {
            GameManager.action.SlotMachineClosePrizePopup();
        }
        // Stops sound 76, saves to the backend, resets the play count and shows the hint text
        // again for the next visit.
        if (this.buttonType == ButtonType.SlotMachineBackButton)
        {
            SfxManager.action.StopSound(76);
            ParseBackend.instance.SaveData();
            GameManager.action.slotmachine.ResetPlayCount();
            GameManager.action.slotmachineHintText.SetActive(true);
            // If the player had died, leaving goes through the results-home flow; otherwise it
            // returns to intro and restarts the world music.
            if (MainGameManager.IS_PLAYER_KILLED)
            {
                GameManager.action.OnHomeFromResultScreen();
            }
            else
            {
                GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
                GameManager.action.UpdateGamePhase();

                SfxManager.action.PlayBGMByWorld(false);
            }
        }
        // Music track 3 starts before the slot machine menu is applied.
        if (this.buttonType == ButtonType.SlotMachineMainMenuButton)
        {
            SfxManager.action.PlayMusic(3);
            GameManager.action.currentMenu = GameManager.CurrentMenu.slotmachine;
            GameManager.action.UpdateGamePhase();

            Flurry.FlurryController.instance.LogEvent(FlurryEventType.HOME_TAP_SLOTMACHINE.ToString());
        }
        // UIAction is set on every nuke tap, before the checks, even when no nuke is used.
        if (this.buttonType == ButtonType.NukeIcon)
        {
            PlayerController.instance.UIAction = true;
            // A nuke is used only while the player has control and is alive; otherwise the tap is
            // logged nowhere.
            if (PlayerController.CONTROL && !MainGameManager.IS_PLAYER_KILLED)
            {
                MainGameManager.instance.OnUseNuke();
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TAP_NUKE.ToString());
            }
        }
        // Enters the slot machine from the results screen: stops the final boss laugh if a boss is
        // present, starts music track 3 and sound 76, and closes the results UI.
        if (this.buttonType == ButtonType.SlotMachineResultScreenButton)
        {   
            // The boss call is made only when FinalBossController.action is present, so this
            // button also works on maps without that boss.
            if (FinalBossController.action)
            {
                FinalBossController.action.StopLoughing();
            }
            SfxManager.action.PlayMusic(3);
            SfxManager.action.PlaySound(76);
            GameManager.action.ClosePopUpGroup(GameManager.action.resultsGUis, 0.3f);
            GameManager.action.ClosePopUp(LeaderBoard.action.leaderBoardGO);
            GameManager.action.finalPhotoFrame.gameObject.SetActive(false);
            GameManager.action.currentMenu = GameManager.CurrentMenu.slotmachine;
            GameManager.action.UpdateGamePhase();

            Flurry.FlurryController.instance.LogEvent(FlurryEventType.RESULT_TAP_SLOTMACHINE.ToString());
        }

        // The language is switched and stored in Data before saving, then buttons and translated
        // texts are refreshed so the UI shows the new language at once.
        if (buttonType == ButtonType.localizationButtonEnglish)
        {
            Language.SwitchLanguage(LanguageCode.EN);
            Data.action.currentLanguage = LanguageCode.EN;
            Data.action.SaveDataToPlayerPrefs();
            GameManager.action.UpdateButtons();
            Translator.action.UpdateLanguage();
        }
        // Same steps as the English button, with LanguageCode.TH.
        if (buttonType == ButtonType.localizationButtonThai)
        {
            Language.SwitchLanguage(LanguageCode.TH);
            Data.action.currentLanguage = LanguageCode.TH;
            Data.action.SaveDataToPlayerPrefs();
            GameManager.action.UpdateButtons();
            Translator.action.UpdateLanguage();
        }
    }
}
