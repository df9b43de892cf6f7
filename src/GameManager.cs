/*
 * Runs the game's menu state machine and HUD as a scene singleton. `currentMenu` names the active
 * screen, and `UpdateGamePhase` shows or hides that screen's NGUI groups, sets `Time.timeScale`
 * and starts its side effects; callers always assign `currentMenu` first and then call it.
 * Gameplay events come in through public methods (kills, zombie limit, boss killed or escaped,
 * forced defeat). These update the per-map `BossManager` data, `Data.action` and mission progress,
 * then move the state toward `continuePlay`, `results` or `intro`. Scene loads go through the
 * `load` coroutine, whose bar is eased in `LateUpdate`. `RestartLevel` resets the loaded scene in
 * place and falls back to a full load when its final checks fail. `Update` maps the Escape key to
 * a fixed priority chain of popups and screens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Flurry;
using ZombieRush.Event;
using ZombieRush.Mission.UI;
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Small constant with three uses: near-instant tween duration in `ShowPopUp(Transform)`,
	/// per-step delay of the static `CountDownItems`, and the distance at which `LateUpdate` treats
	/// the eased loading bar as arrived.
	/// </summary>
	private const float LOWEST_ADJUSTOR = 0.01f;
    /// <summary>
    /// Singleton set in `Awake`. `Start` reads `action.isInitialDownload`, which works because
    /// Unity runs `Awake` before `Start` on the same object; other scripts must not read it before
    /// this object's `Awake`.
    /// </summary>
    public static GameManager action;

	public bool skipFBLogin;
	public Transform preload;
	public Transform highScore;
	/// <summary>
	/// Filled with the stage mission in `OnTapToPlay`, switched to boss text in
	/// `OnReachedZombieLimit`, and hidden in `DelayOnEndMission`.
	/// </summary>
	public MissionProgressBarContent missionProgressBar;
	
	/// <summary>
	/// Each root menu below is paired with a show flag; `InitMenus` sets every root's active state
	/// from its flag.
	/// </summary>
	public Transform introGui;
	public bool showIntroGui;	
	
	public Transform inGameGui;
	public bool showInGameGui;	

	public Transform pauseGui;
	public bool showPauseGui;
	
	public Transform missionGui;
	public bool showMissionGui;

	public Transform exitMenu;
	public bool showExitMenu;
	
	public Transform settingsMenu;
	public bool showSettingsMenu;
	
	public Transform ShopMenu;
	public bool showShopMenu;	

	public Transform resultsGUi;
	public bool showResultsGui;	

	public Transform RankingGUI;	
	public bool showRankingGui;
	/// <summary>
	/// Scene references follow. Most are only toggled or written to by the phase and result methods
	/// further down.
	/// </summary>
	public Animator[] SmokeanimForTutorial;
	public UILabel coinLabel;
	public UILabel coinLabelResults;
	public UILabel coinLabeltotal;
	public UILabel tokenLabelResults;
	public UILabel tokenLabelTotal;
	public UILabel scoreLabel;
	public UILabel scoreLabelFinal;
	public UILabel zombieCounterFinal;
	public UILabel startBoostCounter;
	public UILabel finalPhotoScore;
	public UILabel finalPhotoZombie;
	public Transform finalPhotoFrame;
	public UITexture tempPhotoFrame;
	public UITexture resultsCompletePhotoFrame;
	public UITexture sharePhotoFrame;
	public Transform finalPhotoCam;
	public Camera finalScreenShotCam;
	public UILabel multiplier;
	public Transform multiplierTranform;
	public Transform levelSelectorUI;
	public UILabel ammoLabel;
	public UILabel ammoLabelMenus;
	public UITexture friendPhoto;
	public UILabel friendDifference;
	public GameObject preloadRetryPopup;
	/// <summary>
	/// Each ON/OFF pair here is driven by `UpdateButtons`, which activates exactly one sprite of
	/// every pair from the sound, music and vibration flags in `Data`.
	/// </summary>
	public GameObject spriteSFXIntroON;
	public GameObject spriteSFXIntroOFF;	
	public GameObject spriteSFXpauseOn;
	public GameObject spriteSFXpauseOff;	
	public GameObject spriteBGMIntroON;
	public GameObject spriteBGMIntroOFF;	
	public GameObject spriteBGMpauseOn;
	public GameObject spriteBGMpauseOff;	
	public GameObject spriteVIBRATEIntroOn;
	public GameObject spriteVIBRATEIntroOff;
	public GameObject spriteSFXIntro2ON;
	public GameObject spriteSFXIntro2OFF;	
	public GameObject spriteBGMIntro2ON;
	public GameObject spriteBGMIntro2OFF;	
	public GameObject spriteVIBRATEIntro2On;
	public GameObject spriteVIBRATEIntro2Off;
	public Transform facebookShareButton;
	public Transform rankingLoadingIcon;
	public UILabel eyeCounterLabelIntro;
	public UILabel eyecounterLabelResults;
	[Space (20)]
	public UILabel totalTokenLabelPlayMore;
	public UILabel continueCostLabel;
	public UISprite progressBar;
	/// <summary>
	/// Token cost of each successive revive in one run, indexed by `continueNo`. The `continuePlay`
	/// phase only reads it while `continueNo` &lt; 3, so three entries cover every read made from
	/// that phase.
	/// </summary>
	public int[] continuePrice;
	/// <summary>
	/// Revives bought in the current run. It is reset to 0 on intro and when the revive bar runs
	/// out. `ForceDefeated` and `FinishLvlDelay` set it to 3 so the next `continuePlay` phase skips
	/// the offer and goes straight to results.
	/// </summary>
	public int continueNo;
	public Transform fadeScreen;
	public Transform flashScreen;
	public Transform flashScreenNuke;
	public Transform tapToPlay;
	public UILabel tapToPlayLevelText;
	public Transform itemsMenu;
	public Transform pauseResumeText;
	/// <summary>
	/// The settings phase hides entries 0 and 1 by index, so at least two are needed.
	/// </summary>
	public Transform[] restoreButton;
	public UILabel[] restoreButtonText;
	public Transform savingScreen;
	public GameObject processingUI;
	public Transform topBarTotals;
	public Transform friendPhotoTransform;
	public GameObject UIRoot3D;

	[Header ("List of menu components")]

	[Space (30)]
	public Transform[] shopGUIs;
	/// <summary>
	/// Groups of transforms opened with `ShowPopUpGroup` and closed with `ClosePopUpGroup`. Each
	/// element gets the same tween treatment as a single popup.
	/// </summary>
	public Transform[] resultsGUis;
	public Transform[] rankingsGuis;
	public Transform[] buttonsIntro;
	public Transform[] settingsGUi;
	public Transform[] settingsLangGUi;
	public Transform[] pausedGUI;
	/// <summary>
	/// Indexes 0, 1 and 2 are addressed directly by `UpdateESCButton` and the play phase, so this
	/// array needs at least three entries.
	/// </summary>
	public Transform[] inGameGuis;
	public Transform[] exitMenuGuis;
	public Transform[] shopPopupGuis;
	public Transform[] IAPmenuGuis;
	public Transform[] missionsGUis;
	public Transform[] credistGUIS; 
	public Transform[] continuePlayGuis;
	public Transform[] locationGuis;
	public Transform[] shopInsideGuis;
	public Transform[] bigPopUpGuis;
	public Transform startBoostGui;
	public Transform startBoostTutorialGui;
	public TweenPosition ammoCounterTweener;
	
	//special fb gui objects
	/* 
	 * 
	 *  Facebook
	 *  
	*/
	
	
	
	[Space (30)]
	[Header ("FACEBOOK GUIS")]

	public Transform shareTextWindow;
	public UIInput inputTextShare;
	public bool isOnline;
	public Transform FBofflineGUI;
	public Transform FBOnlineGUI;
	public Transform FBLoggedGui;
	public UITexture FBPhoto;
	public UILabel FBLabel;
	
	public Transform FBbuttonResult;
	public Transform sharedconfirmationLabel;
	public UITexture screenShotResults;
	public Transform resultNormalSprite;
	public Transform LoginText;

	public Transform doubleCoinButton;
	public UILabel doubleCoinCaption;
	
	public UISprite thaiLangButton;
	public UISprite englishLangButton;
	
	public UILabel sharePictureLabel;

	public Transform gameLockedPopUp;
	public UILabel gameLockedLabel;

	[Space (30)]
	[Header ("PRELOADING")]
	public PreloadingTextController preloadingController;

	/*
	 * 
	 * MINIGAMES
	 * 
	*/
	[Space (30)]
	[Header("MINIGAMES")]
	/* Slot Machine */
	public int currentSlotTokenCollected;
	/// <summary>
	/// Shows the slot token stock through `UpdateGameGui_SlotToken`. That method is separate from
	/// `UpdateGameGui` and is called when the slot machine opens.
	/// </summary>
	public UILabel slotmachineTokenCount;
	public GameObject slotmachine2DUI;
	public GameObject slotmachine3DUI;
	public GameObject slotmachineBackButton;
	
	public GameObject slotmachinePopupUI;
	public GameObject slotmachinePopupVideoButton;
	public GameObject slotmachinePopupClosePopup;
	public GameObject slotmachinePopupNumber;
	public GameObject slotmachinePopupContainer;
	public UI2DSprite slotmachinePopupIcon;
	public UILabel slotmachinePopupValue;
	public UISprite slotmachinePopupIconValue;
	public UILabel slotmachinePopupHeader;
	public GameObject slotmachineHintText;
	public SlotMachineManager slotmachine;

    public GameObject startBoostButtonGO;
    public GameObject startBoostButtonGOTutorial;
    public Transform eyeBallUI;
	/*
	 * 
	 * SUPERWEAPON
	 * 
	*/
	[Space (30)]
	[Header("Superweapon")]
	public int nukeusecount;
	/// <summary>
	/// While true, the `NukeTimer` coroutine keeps yielding without advancing.
	/// `OnReachedZombieLimit` sets it during boss rounds; `EnableNukeTimer` and `OnBossEscaped`
	/// clear it.
	/// </summary>
	public bool nukePauseTimer;
	public GameObject nukeButton;
	public UILabel nukeLabel;
	public UISprite nukeTimer;
	public UITweener nukeIconTween;
	public GameObject nukeIcon;

	[Space (30)]
	[Header("OtherStuff")]
	public bool isBuyingTokensToContinue;
	/// <summary>
	/// When set, Escape from the shop clears it and returns home through `OnHomeFromResultScreen`
	/// instead of to intro.
	/// </summary>
	public bool isFromResultsScreen;
	/// <summary>
	/// Set by `OnPlayAgainFromResultScreen` and consumed in `OnGameLevelLoaded`, which then starts
	/// a run immediately after reaching intro.
	/// </summary>
	public bool isPlayAgain;
	/// <summary>
	/// While true, kills still add to `totalZombiesKilled` but not to `zombiesKilled`. It is set
	/// when the zombie limit is reached and cleared on boss kill, boss escape, reset and
	/// pause-to-home.
	/// </summary>
	public bool isBossStage;

	/// <summary>
	/// `InitMenus` activates every entry here at once; `closeMenus` deactivates them all 0.2 s
	/// later.
	/// </summary>
	public Transform[] allGuis;
	public Transform lowAmmoUI;
	public UILabel lowAmmoLabel;
	public Transform notEnoughMoney;
	public Transform notEnoughEnergy;
	public Transform noAmmoPopUp;
	/// <summary>
	/// When set as intro is entered, the intro phase hides tap-to-play, shows the no-ammo popup
	/// instead and clears the flag. Escape on that popup also clears it.
	/// </summary>
	public bool buyingAmmo;
	public Mesh[] zombieMeshes;
	public Transform nextLevelUnlockUI;
	/// <summary>
	/// Blocks Escape on the results screen until the chained count-up animations in
	/// `ShowResultScreen` finish. The preLogin and intro phases also set it.
	/// </summary>
	public bool isUIAnimating;
    /// <summary>
    /// `OnTapToPlay` starts a run only when ammo is at least this value and at least the map's
    /// `zombiesToKillInit`, unless forced. Example: with this at 25, ammo 20 always shows the
    /// no-ammo popup.
    /// </summary>
    public int defaultAmmunitionToShowNoAmmoPopUp = 25;
    /// <summary>
    /// `Start` clears this when a bundle version is stored in `PlayerPrefs`. `load` uses it to
    /// choose between the download-time and loading-time analytics events.
    /// </summary>
    public bool isInitialDownload = true;

	/// <summary>
	/// `DataReset` sets the field below back to -1 before each run.
	/// </summary>
	[HideInInspector]
	public int currentPicPrior = -1;

	/// <summary>
	/// Screen states for `UpdateGamePhase`. `upgradeShop`, `IAPshop`, `resumeGame`, `none` and
	/// `reward` have no branch there, so switching to them changes no GUI. `none` is read by
	/// `SlotLateInvokeFinish`.
	/// </summary>
	public enum CurrentMenu
	{
		intro,
		pause,
		play,
		results,
		shop,
		upgradeShop,
		ranking,
		settings,
		missions,
		credits,
		continuePlay,
		IAPshop,
		locations,
		preLogin,
		resumeGame,
		miniGame,
		slotmachine,
		levelSelector,
		none,
		reward
	}
	
	/// <summary>
	/// Use this property rather than the backing field: its setter also sets
	/// `GuiButton.isClickable` to the opposite value, so buttons stay disabled for as long as
	/// loading is flagged. Escape is ignored while it is true.
	/// </summary>
	private bool isGameLoading {
		get
		{
			return _isGameLoading;	
		}
		set
		{
			GuiButton.isClickable = !value;
			_isGameLoading = value;
		}
	}
	
    /// <summary>
    /// Source image for the share frame, placed into `tempPhotoFrame` before the framed capture is
    /// rendered.
    /// </summary>
    [SerializeField]
    public Texture2D screenshot;
    /// <summary>
    /// The composed 512x512 share image. It is created on first use in `RenderImageToShare` and
    /// reused on later calls.
    /// </summary>
    [SerializeField]
    public Texture2D framedScreenshot;
    /// <summary>
    /// Set by `ComposeScreenshotDelayed` and cleared by `RenderImageToShare`. `LateUpdate` renders
    /// while it is set, but only once the asset bundle loader reports no world loading and the
    /// default bundle loaded.
    /// </summary>
    private bool takeScreenshot;
    private bool _isGameLoading = false;
    /// <summary>
    /// Set while the share text window is open; Escape closes that window before anything else in
    /// the menu chain.
    /// </summary>
    [HideInInspector]
	public bool isFBSharing = false;

	/// <summary>
	/// `Awake` and `Start` both set this to `preLogin` again, so the first `UpdateGamePhase` in
	/// `Start` always takes the preLogin branch that starts `load`.
	/// </summary>
	public CurrentMenu currentMenu = CurrentMenu.preLogin;
	/// <summary>
	/// The first Escape on intro shows the exit menu and sets the field below; the next Escape on
	/// intro saves and quits.
	/// </summary>
	[HideInInspector]
	public bool exitingGame;
	public int randomCatID;
	
	/// <summary>
	/// While the field below is true, Escape on the pause screen does nothing, so the resume
	/// countdown cannot be interrupted by going home.
	/// </summary>
	[HideInInspector]
	public bool  isResumeAfterPauseCoroutineRunning;
	/// <summary>
	/// Cleared when the revive bar runs out.
	/// </summary>
	[HideInInspector]
	public bool  tappedDieFaster;
	
	/// <summary>
	/// `startLoadingTime` is stamped by `StartLoadingLevel`. `load` reports elapsed time since then
	/// minus `DownloadTime`, after zeroing `DownloadTime` when this is not the first download.
	/// </summary>
	public System.DateTime startDownloadTime;
	public double DownloadTime;
	private System.DateTime startLoadingTime;
	
	public Transform cameraParent;

	public Transform comboCircle;
	public UILabel scoreMultiplierLabel;
	public TweenScale scoreMultiplierTweenScale;
	
	public Transform comboMultiplierGroup;
	public UILabel comboMultiplierLabel;
	public Transform rewardPopup;
	
	/// <summary>
	/// Local copy of the run's coins. `UpdateGameGui_Coins` refreshes it and `OnTapToPlay` zeroes
	/// it.
	/// </summary>
	private int currentCoins;
	
	/// <summary>
	/// Set when results are shown without a backend id, so the score can be posted later.
	/// </summary>
	public bool needToPostScore;
	
	/// <summary>
	/// Tells `ResumeAfterPause` to call `OnReviveContinue` rather than `OnGameResume`.
	/// `RequestedContinue` sets it and `ResumeAfterPause` clears it.
	/// </summary>
	public bool isAfterRevive = false;
	
	/// <summary>
	/// Checked before each countdown number and after the last one. When found set, it aborts
	/// `ResumeAfterPause` and resets itself.
	/// </summary>
	public bool isCancelCountdown = false;
	
	/// <summary>
	/// Scratch values for `CalculateZombieKilled`: kills so far and the run's kill target, kept as
	/// floats so their ratio is fractional.
	/// </summary>
	private float zomkilled;
	private float zommaxkill;

	/// <summary>
	/// Initialises missions, level selection and rewards before the first phase update. The
	/// preLogin branch of `UpdateGamePhase` then starts the menu scene load. The IAP list is
	/// requested only when online.
	/// </summary>
	private void Start()
    {
        // A stored bundle version means bundles came down in an earlier session, so this launch is
        // not the initial download.
        if (PlayerPrefs.HasKey("PREF_BUNDLE_VERSION"))
        {
            action.isInitialDownload = false;
        }

        ZombieRush.Mission.MissionManager.instance.Init();

        levelSelectorUI.GetComponent<LevelSelection.LevelSelectionManager>().PreInitialization();
        Singleton<ZombieRush.Player.RewardManager>.Instance.Init();
        currentMenu = CurrentMenu.preLogin;
        UpdateGameGui();
        UpdateGamePhase();
        UpdateButtons();
        if (!Data.action.isOfflineMode)
        {
            IAP_Manager.action.GetListofIAP();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Registers analytics and the singleton first, since `Start` and other objects read `action`.
    /// Turning off `runInBackground` stops updates while the app is not focused.
    /// </summary>
    private void Awake()
    {
        FlurryInit();	//Flurry Logs Session Start

        action = this;
        UpdatePictureText();
        currentMenu = CurrentMenu.preLogin;

        Application.runInBackground = false;
    }

    private bool isDoneLoadingProgress = true;
    /// <summary>
    /// For gameplay scenes it marks the current map's boss as alive at full HP. `bossData` is
    /// indexed by `currentMap - 1`, so `currentMap` counts from 1. The `Random.Range` int overload
    /// excludes its maximum, so `randomCatID` is a valid index into `cats`.
    /// </summary>
    void OnLevelWasLoaded(int lvl) {

        if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX) {
            System.GC.Collect();
            BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled = false;
            BossManager.action.bossData[Data.action.currentMap - 1].bossCurrentHp = BossManager.action.bossData[Data.action.currentMap - 1].bossHp;
            finalPhotoFrame.gameObject.SetActive(false);
            randomCatID = Random.Range(0, InitPlugins.action.cats.Length);

        }
    }

    /// <summary>
    /// `StartCountingDownBar` adds `timerSpeedMultiplier` to `timerSpeedCounter` every 16 ms until
    /// 120. Escape in `continuePlay` raises the multiplier. Example: at 1 the bar takes about 119
    /// ticks, roughly 1.9 s; at 2 the remaining ticks halve.
    /// </summary>
    public int timerSpeedCounter = 1;
    public int timerSpeedMultiplier = 1;

    /// <summary>
    /// Zeroes the run's multiplier, score, coins and slot tokens, then redraws the HUD.
    /// `OnTapToPlay` calls it after switching to play.
    /// </summary>
    public void InitData()
    {
        Data.action.multiplier = 0;
        Data.action.currentScore = 0;
        Data.action.currentCoins = 0;
        currentSlotTokenCollected = 0;
        UpdateGameGui();
    }
	
	/// <summary>
	/// Mirrors the sound, music and vibration flags onto every toggle sprite pair. For English or
	/// Thai it also marks the active language button and saves that language to `PlayerPrefs` on
	/// every call. Any other language leaves both buttons unchanged.
	/// </summary>
	public void UpdateButtons()
	{
		if(Data.action.isSound){
			spriteSFXIntroON.SetActive(true);
			spriteSFXIntroOFF.SetActive(false);
			spriteSFXIntro2ON.SetActive(true);
			spriteSFXIntro2OFF.SetActive(false);
			spriteSFXpauseOn.SetActive(true);
			spriteSFXpauseOff.SetActive(false);
		}else{
			spriteSFXIntroON.SetActive(false);
			spriteSFXIntroOFF.SetActive(true);
			spriteSFXIntro2ON.SetActive(false);
			spriteSFXIntro2OFF.SetActive(true);
			spriteSFXpauseOn.SetActive(false);
			spriteSFXpauseOff.SetActive(true);
		}
		if(Data.action.isMusic){
			spriteBGMIntroON.SetActive(true);
			spriteBGMIntroOFF.SetActive(false);
			spriteBGMIntro2ON.SetActive(true);
			spriteBGMIntro2OFF.SetActive(false);
			spriteBGMpauseOn.SetActive(true);
			spriteBGMpauseOff.SetActive(false);
		}else{
			spriteBGMIntroON.SetActive(false);
			spriteBGMIntroOFF.SetActive(true);
			spriteBGMIntro2ON.SetActive(false);
			spriteBGMIntro2OFF.SetActive(true);
			spriteBGMpauseOn.SetActive(false);
			spriteBGMpauseOff.SetActive(true);
		}
		
		if(Language.CurrentLanguage() == LanguageCode.EN){
			thaiLangButton.spriteName = "Unlocked";
			englishLangButton.spriteName = "Selected";
			Data.action.currentLanguage = LanguageCode.EN;
			Data.action.SaveDataToPlayerPrefs();
		}else if(Language.CurrentLanguage() == LanguageCode.TH){
			thaiLangButton.spriteName = "Selected";
			englishLangButton.spriteName = "Unlocked";
			Data.action.currentLanguage = LanguageCode.TH;
			Data.action.SaveDataToPlayerPrefs();
		}
		
		
		
		if(Data.action.isVibrating){
			spriteVIBRATEIntroOn.SetActive(true);
			spriteVIBRATEIntroOff.SetActive(false);
			spriteVIBRATEIntro2On.SetActive(true);
			spriteVIBRATEIntro2Off.SetActive(false);
		}else{
			spriteVIBRATEIntroOn.SetActive(false);
			spriteVIBRATEIntroOff.SetActive(true);
			spriteVIBRATEIntro2On.SetActive(false);
			spriteVIBRATEIntro2Off.SetActive(true);
		}
	}
	
	/// <summary>
	/// Stamps the start time that `load` later subtracts to report loading duration.
	/// </summary>
	public void StartLoadingLevel()
	{
		startLoadingTime = System.DateTime.Now;
	}
	
	/// <summary>
	/// Shows or hides the retry popup used when no connection was found.
	/// </summary>
	public void ToggleNoInternetStreamline(bool isShow) {
        preloadRetryPopup.SetActive(isShow);
	}
	/// <summary>
	/// Stops any running `Recheck` before starting a new one, so repeated taps never overlap
	/// checks. Stopping by name works because the coroutine is started by name.
	/// </summary>
	public void RecheckingInternet()
	{
		StopCoroutine("Recheck");
		StartCoroutine("Recheck");
	}
	/// <summary>
	/// Marks the connection as being checked and hides the retry popup. After half a second it asks
	/// `ParseBackend` to fetch a URL from the `MAINTENANCE_URL` environment variable, or a fixed
	/// fallback when that variable is unset.
	/// </summary>
	private IEnumerator Recheck()
	{
		ParseBackend.instance.hasInternet = InternetStatus.Checking;
		
		ToggleNoInternetStreamline(false);
		
		yield return new WaitForSeconds(.5f);
		
		ParseBackend.instance.CheckURL(System.Environment.GetEnvironmentVariable("MAINTENANCE_URL") ?? "https://maintenance.example/maintenance.txt");
	}
    /// <summary>
    /// Writes ammo as "current/cap", for example "8/150". At 10 or less both labels turn red and
    /// the low-ammo banner shows only during play; at 0 or less its text switches to the no-ammo
    /// key. Above 10 the banner hides and both labels turn white.
    /// </summary>
    public void UpdateGameGui_AmmoLabel() {
        ammoLabel.text = Data.action.ammo.ToString() + "/" + Data.action.ammoCap;
        if (Data.action.ammo <= 10) {
            if (currentMenu == CurrentMenu.play) {
                lowAmmoUI.gameObject.SetActive(true);
            }
            else {
                lowAmmoUI.gameObject.SetActive(false);
            }
            ammoLabelMenus.gameObject.GetComponent<UIWidget>().color = Color.red;
            ammoLabel.gameObject.GetComponent<UIWidget>().color = Color.red;
            if (Data.action.ammo <= 0) {
                lowAmmoLabel.text = Language.Get("gameplay_no_ammo", "static_Guis");
            }
            else {
                lowAmmoLabel.text = Language.Get("gameplay_low_ammo", "static_Guis");
            }
        }
        else {
            lowAmmoUI.gameObject.SetActive(false);
            ammoLabel.gameObject.GetComponent<UIWidget>().color = Color.white;
            ammoLabelMenus.gameObject.GetComponent<UIWidget>().color = Color.white;
        }

        ammoLabelMenus.text = Data.action.ammo.ToString() + "/" + Data.action.ammoCap;
    }

    /// <summary>
    /// Format "#,##0" uses the current culture. `CountDownItems` later parses these labels back
    /// with invariant culture and thousands separators allowed.
    /// </summary>
    public void UpdateGameGui_Coins() {
        coinLabel.text = Data.action.currentCoins.ToString("#,##0"); // #,## provides coma
        coinLabeltotal.text = Data.action.totalCoins.ToString("#,##0");
        // Keeps the local coin copy in step with what the label shows.
        currentCoins = Data.action.currentCoins;
    }

    /// <summary>
    /// The play-more label gets the raw number without separators, while the total label is
    /// grouped.
    /// </summary>
    public void UpdateGameGui_Tokens() {
        tokenLabelTotal.text = Data.action.totalTokens.ToString("#,##0"); // #,## provides coma
        totalTokenLabelPlayMore.text = Data.action.totalTokens.ToString();
    }

    public void UpdateGameGui_Score() {
        scoreLabel.text = Data.action.currentScore.ToString("#,##0");
    }

    /// <summary>
    /// Counts above 99 read "99+". The clamp also turns a negative count into "0". Example: 150
    /// shows "99+", -2 shows "0".
    /// </summary>
    public void UpdateGameGui_Nuke() {
        if (Data.action.superWeaponAmount > 99) {
            nukeLabel.text = "99+";
        }
        else {
            nukeLabel.text = Mathf.Clamp(Data.action.superWeaponAmount, 0, 99).ToString();
        }
    }

    /// <summary>
    /// Same display rule as the nuke counter, applied to start boosts.
    /// </summary>
    public void UpdateGameGui_Boost() {
        if (Data.action.startBoostAmount > 99) {
            startBoostCounter.text = "99+";
        }
        else {
            startBoostCounter.text = Mathf.Clamp(Data.action.startBoostAmount, 0, 99).ToString();
        }
    }

    public void UpdateGameGui_Zombie() {
    }

    /// <summary>
    /// Above 99 this label shows "+99"; otherwise the count clamped to 0..99.
    /// </summary>
    public void UpdateGameGui_SlotToken() {
        if (Data.action.slotTokenAmout > 99)
            slotmachineTokenCount.text = "+99";
        else {
            slotmachineTokenCount.text = Mathf.Clamp(Data.action.slotTokenAmout, 0, 99).ToString();
        }
    }

    /// <summary>
    /// Restarting by name keeps a single countdown per nuke. The player is flagged as nuking and
    /// the ready icon stays hidden until the timer ends or is disabled.
    /// </summary>
    public void EnableNukeTimer(float sec) {
        this.StopCoroutine("NukeTimer");
        this.StartCoroutine("NukeTimer", sec);
        PlayerController.instance.isNuke = true;
        nukePauseTimer = false;
        nukeIcon.SetActive(false);
    }

    /// <summary>
    /// Cancels the countdown early, with no end sound: the bar is shown full, the nuke flag cleared
    /// and the icon tween replayed from its start.
    /// </summary>
    public void DisableNukeTimer() {
        this.StopCoroutine("NukeTimer");
        nukeTimer.fillAmount = 1;
        PlayerController.instance.isNuke = false;
        nukeIcon.SetActive(true);
        nukeIconTween.ResetToBeginning();
        nukeIconTween.PlayForward();
    }

    /// <summary>
    /// Called when `NukeTimer` runs out; same icon reset as `DisableNukeTimer` plus sound 25.
    /// </summary>
    public void NukeTimerFinish() {
        PlayerController.instance.isNuke = false;
        nukeIcon.SetActive(true);
        nukeIconTween.ResetToBeginning();
        nukeIconTween.PlayForward();
        SfxManager.action.PlaySound(25);
    }

    /// <summary>
    /// Accumulates scaled `deltaTime`, so a `timeScale` of 0 freezes it too, and frames with
    /// `nukePauseTimer` set are skipped entirely. Fill rises from 0 to 1 as elapsed/sec. Example:
    /// `sec` = 10 after 2.5 s unpaused gives fill 0.25.
    /// </summary>
    private IEnumerator NukeTimer(float sec) {
        float current = 0;
        while (current < sec) {
            yield return null;
            if (nukePauseTimer)
                continue;
            current += Time.deltaTime;
            nukeTimer.fillAmount = current / sec;
        }
        nukeTimer.fillAmount = 1;
        NukeTimerFinish();
        yield break;
    }

    /// <summary>
    /// Forwards to the combo controller singleton; `RestartLevel` uses the disable counterpart
    /// during reset.
    /// </summary>
    public void EnableComboMultiplier() {
        Singleton<ComboMultiplierController>.Instance.EnableComboMultiplier();
    }

    public void DisableComboMultiplier() {
        Singleton<ComboMultiplierController>.Instance.DisableComboMultiplier();
    }

    /// <summary>
    /// Refreshes nuke, boost, coins, tokens, score and ammo in one pass, with the same ammo colour
    /// and banner rules as `UpdateGameGui_AmmoLabel`. The slot token label is not refreshed here.
    /// </summary>
    public void UpdateGameGui() {
        UpdateGameGui_Nuke();
        UpdateGameGui_Boost();
        coinLabel.text = Data.action.currentCoins.ToString("#,##0"); // #,## provides coma
        coinLabeltotal.text = Data.action.totalCoins.ToString("#,##0");
        tokenLabelTotal.text = Data.action.totalTokens.ToString("#,##0"); // #,## provides coma
        totalTokenLabelPlayMore.text = Data.action.totalTokens.ToString();
        scoreLabel.text = Data.action.currentScore.ToString("#,##0");
        ammoLabel.text = Data.action.ammo.ToString() + "/" + Data.action.ammoCap;
        if (Data.action.ammo <= 10) {
            if (currentMenu == CurrentMenu.play) {
                lowAmmoUI.gameObject.SetActive(true);
            }
            else {
                lowAmmoUI.gameObject.SetActive(false);
            }
            ammoLabelMenus.gameObject.GetComponent<UIWidget>().color = Color.red;
            ammoLabel.gameObject.GetComponent<UIWidget>().color = Color.red;
            if (Data.action.ammo <= 0) {
                lowAmmoLabel.text = Language.Get("gameplay_no_ammo", "static_Guis");
            }
            else {
                lowAmmoLabel.text = Language.Get("gameplay_low_ammo", "static_Guis");
            }
        }
        else {
            lowAmmoUI.gameObject.SetActive(false);
            ammoLabel.gameObject.GetComponent<UIWidget>().color = Color.white;
            ammoLabelMenus.gameObject.GetComponent<UIWidget>().color = Color.white;
        }

        ammoLabelMenus.text = Data.action.ammo.ToString() + "/" + Data.action.ammoCap;
	}
	
	/// <summary>
	/// Entry point for a finished scene load; `ShowMainMenu` currently has an empty body.
	/// </summary>
	public void OnLoadSceneComplete()
	{
        ShowMainMenu();
	}
	public void OnGameCanceled()
	{
	}
	private void ShowMainMenu()
	{
	}

    /// <summary>
    /// The nuke button shows only while at least one superweapon is owned; the counter label is
    /// refreshed either way.
    /// </summary>
    public void ShowNukeButton() {
        if (Data.action.superWeaponAmount > 0) {
            nukeButton.SetActive(true);
        }
        else {
            nukeButton.SetActive(false);
        }
        UpdateGameGui_Nuke();
    }

    public void HideNukeButton() {
        nukeButton.SetActive(false);
    }

    /// <summary>
    /// Toggles the overlay that `SaveDataDelayed` shows during its 2-second wait.
    /// </summary>
    public void SavingUI(bool show) {
        savingScreen.gameObject.SetActive(show);
    }
    public void Processing(bool show) {
        processingUI.SetActive(show);
    }

    /// <summary>
    /// Unity passes true when the app goes to the background: the analytics session ends then and
    /// starts again on return, along with `RefreshRenderCamera`.
    /// </summary>
    public void OnApplicationPause(bool paused) {
        if (paused) {
            FlurryClose();  //Pause Flurry
        }
        else {
            FlurryInit(); //Start Flurry
            StartCoroutine("RefreshRenderCamera");
        }
    }

    /// <summary>
    /// Guards `FlurryClose` so a session is ended at most once; it is cleared after ending.
    /// </summary>
    public bool _flurrySessionFlag;

    public void OnApplicationQuit() {
        FlurryClose();  //Pause Flurry
    }

    /// <summary>
    /// Only waits half a second after resuming; its body does nothing else.
    /// </summary>
    private IEnumerator RefreshRenderCamera()
    {
        yield return new WaitForSeconds(.5f);
    }

    /// <summary>
    /// Hides in-game GUIs 0 and 2 when `lvlToLoad` is 0 with `isTutorialLevel_1` set, or 2 with
    /// `isTutorialLevel_3` set. Otherwise both are shown.
    /// </summary>
    public void UpdateESCButton() {
        if (ProceruralTown.instance.lvlToLoad == 0 && MainGameManager.instance.isTutorialLevel_1) {
            action.inGameGuis[0].gameObject.SetActive(false);
            action.inGameGuis[2].gameObject.SetActive(false);
        }
        else if (ProceruralTown.instance.lvlToLoad == 2 && MainGameManager.instance.isTutorialLevel_3) {
            action.inGameGuis[0].gameObject.SetActive(false);
            action.inGameGuis[2].gameObject.SetActive(false);
        }
        else {
            action.inGameGuis[0].gameObject.SetActive(true);
            action.inGameGuis[2].gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Applies the state already stored in `currentMenu`. Branches do not close the previous screen
	/// generically: each closes the groups it expects may be open, and several callers close their
	/// own group before switching. Example: Escape from ranking closes `rankingsGuis`, sets intro,
	/// then calls this.
	/// </summary>
	public void UpdateGamePhase()
	{
		if(this.currentMenu == CurrentMenu.preLogin)
		{
			
			// The preLogin state starts the menu scene load at once and marks the UI as animating.
			this.isUIAnimating = true;
			this.OnMenuLevelLoaded();
			
		}	
		else if(this.currentMenu == CurrentMenu.intro)
		{	
			// While the loading overlay is still up, this retries every 0.25 s until `load` hides
			// it, so intro setup never runs underneath the loading screen.
			if(this.preload.gameObject.activeSelf)
			{
				Invoke("UpdateGamePhase", 0.25f);
				return;
			}

            // The eye counter hides at zero and reads "99+" from 100 upward. Example: 99 shows
            // "99", 100 shows "99+".
            if (Data.action.slotTokenAmout == 0) {
                action.eyeCounterLabelIntro.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else {
                action.eyeCounterLabelIntro.gameObject.transform.parent.gameObject.SetActive(true);
            }
            action.eyeCounterLabelIntro.text = Data.action.slotTokenAmout < 100 ? Data.action.slotTokenAmout.ToString() : "99+";
            isUIAnimating = false;
            nukeusecount = 0;
            SfxManager.action.musicAudioSrc.volume = 100;

			// The combo controller's modified time scale is used rather than 1, so its slow-motion
			// setting survives returning from pause.
			Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;
			ShowPopUp(this.topBarTotals);
			Data.action.rank.GetCurrentRank();
            ClosePopUpGroup(this.inGameGuis, 0.3f);
            ClosePopUp(this.friendPhotoTransform, 0.3f);
            ClosePopUp(this.noAmmoPopUp, 0.3f);
            ClosePopUp(this.fadeScreen, 0.3f);
            this.tapToPlay.gameObject.SetActive(true);
            this.continueNo = 0;
            // Below the total level count, the tap-to-play caption shows the stage mission
            // objective. At or above it, the caption shows the endless label. The four environment
            // cases write identical text, and any other environment leaves the caption unchanged.
            if (Data.action.currentMap < Data.action.GetTotalAmountOfLevels())
            {
                int col = Data.action.GetEnviromentLevelNumber(ProceruralTown.instance.sceneEnviroment, Data.action.currentMap);
                var missionManager = ZombieRush.Mission.MissionManager.instance;
                var mission = missionManager.RetrieveStageMission();
                switch (ProceruralTown.instance.sceneEnviroment)
                {
                    case Enviroment.day:
                        this.tapToPlayLevelText.text = "- " + LevelSelection.LevelSelectionManager.Instance.GetMissionObjective(mission) + " -";
                        break;
                    case Enviroment.night:
                        this.tapToPlayLevelText.text = "- " + LevelSelection.LevelSelectionManager.Instance.GetMissionObjective(mission) + " -";
                        break;
                    case Enviroment.beach:
                        this.tapToPlayLevelText.text = "- " + LevelSelection.LevelSelectionManager.Instance.GetMissionObjective(mission) + " -";
                        break;
                    case Enviroment.forest:
                        this.tapToPlayLevelText.text = "- " + LevelSelection.LevelSelectionManager.Instance.GetMissionObjective(mission) + " -";
                        break;
                }
            }
            else {
                 this.tapToPlayLevelText.text = "- " + Language.Get("_endless", "static_Guis") + " -";
            }
			
			this.ShowPopUpGroup(this.buttonsIntro);
            this.lowAmmoUI.gameObject.SetActive(false);
			this.slotmachine2DUI.SetActive(false);
			this.UIRoot3D.SetActive(false);
			this.slotmachine3DUI.SetActive(false);
            this.slotmachine.slotAnimation.Stop();
            CameraShake.action.gameObject.SetActive(true);
			Adds.instance.FetchAds();
            // Because `&&` binds tighter than `||`, offline mode alone is enough to show the event
            // tutorial. Online, it shows only when no reward popup is open and the event tutorial
            // is unfinished.
            if (!RewardPopUp.isRewardPopUpOpen && Data.action.finishedEventTutorial == 0 || Data.action.isOfflineMode)
            {
            	ZombieRush.UI.EventTutorialContent.Show();
            }

            // Replaces tap-to-play with the no-ammo popup when intro is entered with ammo purchase
            // pending, then clears the flag.
            if (buyingAmmo == true)
            {
                tapToPlay.gameObject.SetActive(false);
                ClosePopUpGroup(buttonsIntro, 0.3f);
                ShowPopUp(noAmmoPopUp);
                action.buyingAmmo = false;
            }

		}	

		else if(this.currentMenu == CurrentMenu.play)
		{
			// Entering play hides the intro buttons and top bar, applies the ESC-button tutorial
			// rule and shows in-game GUI 1 before redrawing the HUD.
			Singleton<ComboMultiplierController>.Instance.ShowComboBG();
            SfxManager.action.musicAudioSrc.volume = 100;
            lowAmmoUI.gameObject.SetActive(false);
			ClosePopUp(this.fadeScreen, 0.3f);
			
			Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;

			ClosePopUp(this.topBarTotals, 0.3f);
			this.tapToPlay.gameObject.SetActive(false);

			this.ClosePopUpGroup(this.buttonsIntro,0.3f);
			
			ZombieRush.UI.PlayerRankContent.instance.HidePopup();
			
			this.UpdateESCButton();

			action.inGameGuis[1].gameObject.SetActive(true);
			this.UpdateGameGui();

		}
		
		else if(this.currentMenu == CurrentMenu.pause)
		{
            // Pausing stops scaled time and silences music. Scaled `WaitForSeconds` then stalls,
            // so the resume countdown waits through `IgnoreTimeScale` instead. The ad banner
            // appears only if ads were not removed.
            lowAmmoUI.gameObject.SetActive(false);
			ShowPopUpGroup(this.pausedGUI);
			pauseGui.gameObject.SetActive(true);
			if (!Data.action.isRemoveAdds) {
				Adds.instance.ShowBanner();
			}

            Time.timeScale = 0f;
            SfxManager.action.musicAudioSrc.volume = 0f;
		}
		else if(this.currentMenu == CurrentMenu.miniGame)
		{
		}
		else if(this.currentMenu == CurrentMenu.shop)
		{
			// Entering the shop stops sound 76 and saves to the backend. It also closes the slot
			// machine views and resets its play count, then recalculates the affordable-item
			// badges before the shop groups open.
			SfxManager.action.StopSound(76);
			ParseBackend.instance.SaveData();

		    action.slotmachine.ResetPlayCount();
            action.slotmachineHintText.SetActive(true);
            this.slotmachine2DUI.SetActive(false);
			this.UIRoot3D.SetActive(false);
			this.slotmachine3DUI.SetActive(false);
            this.slotmachine.slotAnimation.Stop();
            CameraShake.action.gameObject.SetActive(true);
            Data.action.CheckWeaponUnlocked();
            UpdateNumberOfItemsUserCanBuy();
            this.lowAmmoUI.gameObject.SetActive(false);
			this.ClosePopUpGroup(buttonsIntro,0.3f);
			this.ShowPopUpGroup(this.shopGUIs);
			this.tapToPlay.gameObject.SetActive(false);
		}
		
		
		else if(this.currentMenu == CurrentMenu.results)
		{
			// Starts the share-image composition and shows the reward popup. `isUIAnimating` stays
			// true here, so Escape goes to the reward screen handling first.
			StartCoroutine(ComposeScreenshotDelayed());
            if (Data.action.slotTokenAmout == 0) {
                action.eyecounterLabelResults.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else {
                action.eyecounterLabelResults.gameObject.transform.parent.gameObject.SetActive(true);
            }
			action.eyecounterLabelResults.text = Data.action.slotTokenAmout < 100 ? Data.action.slotTokenAmout.ToString() : "99+";
			isUIAnimating = true;
			this.rewardPopup.gameObject.SetActive(true);
			

		}
		
		else if(currentMenu == CurrentMenu.ranking)
		{
			this.tapToPlay.gameObject.SetActive(false);
			this.ShowPopUpGroup(this.rankingsGuis);

			
			this.ClosePopUpGroup(buttonsIntro, 0.3f);
			this.ClosePopUp(topBarTotals, 0.3f);

		}
		else if(currentMenu == CurrentMenu.settings)
		{
			// Players with Thai available get the settings variant that has language buttons;
			// credits and Escape close the same variant.
			if(Data.action.hasThai){
				this.ShowPopUpGroup(this.settingsLangGUi);
			}else{
				this.ShowPopUpGroup(this.settingsGUi);
			}
			this.tapToPlay.gameObject.SetActive(false);
			ClosePopUp(this.topBarTotals, 0.3f);
			this.ClosePopUpGroup (buttonsIntro,0.3f);
			this.restoreButton[0].gameObject.SetActive(false);
			this.restoreButton[1].gameObject.SetActive(false);
		}
		else if(currentMenu == CurrentMenu.missions)
		{
			this.ShowPopUpGroup(this.missionsGUis);
			this.tapToPlay.gameObject.SetActive(false);
			this.ClosePopUp(topBarTotals, 0.3f);
			this.ClosePopUpGroup (buttonsIntro,0.3f);
		}
		else if(currentMenu == CurrentMenu.credits)
		{
			this.ShowPopUpGroup(this.credistGUIS);
			this.tapToPlay.gameObject.SetActive(false);
			if(Data.action.hasThai){
				this.ClosePopUpGroup(this.settingsLangGUi, 0.3f);
			}else{
				this.ClosePopUpGroup(this.settingsGUi, 0.3f);
			}
			
			
		}
		else if(currentMenu == CurrentMenu.continuePlay)
		{
            lowAmmoUI.gameObject.SetActive(false);
            notEnoughEnergy.gameObject.SetActive(false);
            this.ClosePopUpGroup(this.inGameGuis, 0.3f);

            // While `continueNo` is below 3, the paid revive prompt appears after one unscaled
            // second with the price for this attempt, and the countdown bar starts. Example: after
            // two revives `continueNo` is 2 and the prompt still appears; after the third it is 3,
            // so results follow after one second.
            if (continueNo < 3)
            {

                IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() =>
                {
                    this.ShowPopUpGroup(this.continuePlayGuis);
                    continueCostLabel.text = continuePrice[continueNo].ToString();
                    StartCoroutine("StartCountingDownBar");
                    UpdateGameGui();
                }, 1f));
            }
            else {
                continueNo = 0;
                StartCoroutine("LateGameplayContinue");
            }
		}
		else if(currentMenu == CurrentMenu.locations)
		{
			this.ClosePopUpGroup(buttonsIntro, 0.3f);
			this.tapToPlay.gameObject.SetActive(false);
			this.ShowPopUpGroup (locationGuis);
			this.ShowPopUp(topBarTotals);
			LocationManager.action.UpdateLocations();
		}
		else if(currentMenu == CurrentMenu.slotmachine)
		{
			this.tapToPlay.gameObject.SetActive(false);
			this.ClosePopUpGroup (buttonsIntro,0f);
			this.slotmachineHintText.SetActive(false);
			this.slotmachine.slotAnimation.Play("Ready");
			this.slotmachine2DUI.SetActive(true); 
			this.UIRoot3D.SetActive(true);
			this.slotmachine3DUI.SetActive(true);
			this.slotmachineBackButton.SetActive(true);
			this.UpdateGameGui_SlotToken();
            this.slotmachine.isPlaying = false;
            CameraShake.action.gameObject.SetActive(false);
		}
		else if(this.currentMenu == CurrentMenu.levelSelector)
		{
            ClosePopUp(topBarTotals, 0.3f);
			ClosePopUpGroup(buttonsIntro,0.3f);
			this.tapToPlay.gameObject.SetActive(false);
			this.ShowPopUp(this.levelSelectorUI);
		}
	}
	
	public void UpdateResultScreenShareTexture(Texture2D tex)
	{
	}

	/// <summary>
	/// Runs once per finished run. It counts interstitial eligibility, collects the run's kills and
	/// fills the photo frame. It posts or defers the score, adds the run's coins and tokens to the
	/// totals and saves. Then it schedules the animated reveal on unscaled delays and logs
	/// analytics.
	/// </summary>
	public void ShowResultScreen()
	{
		this.comboMultiplierGroup.gameObject.SetActive(false);
		
		// The counter read here is the value before this increment. An interstitial shows when
		// that value is at least 10 and even, and ads are not removed. Example: stored values 10,
		// 12 and 14 show one; 11 and every value below 10 do not.
		int lvlCounter = PlayerPrefs.GetInt("AdsDisplayCounter", 0);
		PlayerPrefs.SetInt("AdsDisplayCounter", lvlCounter + 1);
		if(lvlCounter >= 10 && (lvlCounter % 2) == 0 && !Data.action.isRemoveAdds) {
			// Old ad callbacks are cleared before showing, and the close handler prefetches the
			// next ad.
			Adds.instance.OnBeforeAdsShow = null;
			Adds.instance.OnAfterAdsShow = null;
			Adds.instance.ShowInterstitial((obj) => Adds.instance.FetchAds());
		}

     	// The run's kills: only the map played has any (DataReset clears them each run); after a win
     	// currentMap already names the next map.
     	int zombiesKilled = 0;
     	foreach(BossPaternData map in BossManager.action.bossData)
     	{
     		zombiesKilled += map.totalZombiesKilled;
     	}
		
    	lowAmmoUI.gameObject.SetActive(false);
		
		this.UpdateGameGui();
		
		ClosePopUp(friendPhotoTransform, 0.3f);
		this.ClosePopUpGroup(this.inGameGuis, 0.3f);
		this.finalPhotoScore.text = Data.action.currentScore.ToString("#,##0");
		this.finalPhotoZombie.text = zombiesKilled.ToString("#,##0");
		this.finalPhotoCam.gameObject.SetActive(true);
		// Result labels start at "0" because the instance `CountDownItems` counts upward from
		// whatever number the label holds.
		this.scoreLabelFinal.text = 0.ToString();
		this.coinLabelResults.text = 0.ToString();
		this.zombieCounterFinal.text = 0.ToString();
		//if logged in send score to server and get ranking!
		if(LeaderBoard.action.hasParseId)
		{
			LeaderBoard.action.leaderBoardGO.gameObject.SetActive(true);
			this.FBbuttonResult.gameObject.SetActive(false);
			LeaderBoard.action.PostScoreParse(Data.action.currentScore);
			
			this.ShowPopUp(LeaderBoard.action.leaderBoardGO, 0.2f);
			LeaderBoard.action.LoadFriendRanking();
			LeaderBoard.action.ShowRanking(LeaderBoard.action.resultListFriends, true, true);
			LeaderBoard.action.isLocal = true;
		}
		else//setup for later send
		{
			
			needToPostScore = true;
			if(FB.IsLoggedIn)
			{
				LeaderBoard.action.leaderBoardGO.gameObject.SetActive(true);
				this.FBbuttonResult.gameObject.SetActive(false);
				LeaderBoard.action.RequestUpdateLeaderBoard();
			}
			else
			{
				LeaderBoard.action.leaderBoardGO.gameObject.SetActive(false);
				this.FBbuttonResult.gameObject.SetActive(true);
			}		
		}
		
		
		//save coins and upgrades here
		Data.action.totalCoins += Data.action.currentCoins;
		Data.action.totalTokens += Data.action.currentTokens;
		ParseBackend.instance.SaveData();

		facebookShareButton.gameObject.SetActive(true);
		this.sharedconfirmationLabel.gameObject.SetActive(false);
		
		
		
        // Nested unscaled delays build the reveal timeline: results GUIs at 1.0 s, the photo frame
        // animation at 1.2 s, then sound 29 and the count-ups together at 1.4 s. Unscaled waits
        // keep this running even if `timeScale` is 0.
        IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() =>
        {
            this.highScore.gameObject.SetActive(false);
            this.ShowPopUp(this.topBarTotals, 0.2f);
            this.ShowPopUpGroup(this.resultsGUis, 0.2f);



            IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() =>
            {
                StartCoroutine("FinalPhotoFrameAnimate");

                IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() =>
                {
                    SfxManager.action.PlaySound(29);
                }, .2f));

                IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() =>
                {
                    // Sound 41 plays only for multiplied scores above 30.
                    if (Data.action.GetMultipliedScore() > 30)
                    {
                        SfxManager.action.PlaySound(41);
                    }

                    action.StartCoroutine(action.CountDownItems(action.scoreLabelFinal, Data.action.GetMultipliedScore(), () =>
                    {
                        action.scoreLabelFinal.text = Data.action.GetMultipliedScore().ToString("#,##0");
                        // A multiplied score above the stored best becomes the new best: it is
                        // saved locally and the high-score badge shown with sound 55.
                        if (Data.action.GetMultipliedScore() > Data.action.maxScore)
                        {
                            Data.action.maxScore = Data.action.GetMultipliedScore();
                            Data.action.SaveDataToPlayerPrefs();
                            action.highScore.gameObject.SetActive(true);
                            SfxManager.action.PlaySound(55);

                        }

                    }));
                    action.StartCoroutine(action.CountDownItems(action.coinLabelResults, Data.action.currentCoins, () =>
                    {
                        action.coinLabelResults.text = Data.action.currentCoins.ToString("#,##0");
                        Data.action.SaveDataToPlayerPrefs();
                    }));

                    // The rank multiplier badge appears after one second when the score is
                    // positive, otherwise immediately.
                    Invoke("ShowComboMultipiler", Data.action.GetMultipliedScore() > 0 ? 1 : 0);

                    action.StartCoroutine(action.CountDownItems(action.coinLabeltotal, Data.action.currentCoins, () =>
                    {
                        action.coinLabeltotal.text = Data.action.totalCoins.ToString("#,##0");

                        // The zombie count-up starts only after the total coin count-up finishes.
                        // Its callback clears `isUIAnimating`, which is what lets Escape leave the
                        // results screen.
                        action.StartCoroutine(action.CountDownItems(action.zombieCounterFinal, zombiesKilled, () =>
                        {
                            action.zombieCounterFinal.text = zombiesKilled.ToString("#,##0");
                            this.isUIAnimating = false;
                        }));

                    }));
                }, .2f));
            }, .2f));
        }, 1f));

        Data.action.SaveDataToPlayerPrefs();
        FlurryController.instance.LogEvent(FlurryEventType._RESULT_DISPLAY_PARAMETER_.ToString(), new Dictionary<string, string> {
            {"score", Data.action.currentScore.ToString("#,##0")}, {"coin", Data.action.currentCoins.ToString("#,##0")}, {"zombies_kill", zombiesKilled.ToString("#,##0")}
        });

        // At most one of the three runs events is logged per result: the first of DISPLAY1,
        // DISPLAY2 or DISPLAY3 not yet set.
        FlurryController.instance.SetupRunsTriggerEvents();
        if (FlurryController.instance.isFireRunsEvent) {
            if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY1.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY1.ToString(), new Dictionary<string, string>() {
                    {"success", MainGameManager.IS_PLAYER_KILLED ? "false" : "true"}
                });
            } 
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY2.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY2.ToString(), new Dictionary<string, string>() {
                    {"success", MainGameManager.IS_PLAYER_KILLED ? "false" : "true"}
                });
            }
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY3.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_RESULT_EVENT_DISPLAY3.ToString(), new Dictionary<string, string>() {
                    {"success", MainGameManager.IS_PLAYER_KILLED ? "false" : "true"}
                });
            }
        }

        FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TRIGGER_RESULTSCREEN.ToString());
        action.UpdateGameGui();
	}

	/// <summary>
	/// Activates the frame and waits one frame before scaling it from 8 down to 1.27 over 0.2
	/// unscaled seconds. Example: at 0.1 s the scale is 8 + (1.27 - 8) * 0.5 = 4.635 on each axis.
	/// It then snaps to the end scale exactly.
	/// </summary>
	private IEnumerator FinalPhotoFrameAnimate()
	{
		float time = 0;

        this.finalPhotoFrame.gameObject.SetActive(true);

	    yield return null;
        this.finalPhotoFrame.localScale = this.finalPhotoFrameBegin;

        while (time / finalPhotoFrameTime < 1) {
		    this.finalPhotoFrame.localScale = Vector3.Lerp(this.finalPhotoFrameBegin, this.finalPhotoFrameEnd, time / finalPhotoFrameTime);

            time += Time.unscaledDeltaTime;

            yield return null;
        }
        
        this.finalPhotoFrame.localScale = this.finalPhotoFrameEnd;
	}
	
	/// <summary>
	/// Shows the current rank's multiplier in the combo badge; `ShowResultScreen` invokes it by
	/// name.
	/// </summary>
	public void ShowComboMultipiler() {
	    this.comboMultiplierGroup.gameObject.SetActive(true);
        var rank = Data.action.rank.GetCurrentRank();
        this.comboMultiplierLabel.text = rank.multiplier.ToString();
    }

    private float finalPhotoFrameTime = .2f;
    private Vector3 finalPhotoFrameBegin = new Vector3(8, 8, 8);
	private Vector3 finalPhotoFrameEnd = new Vector3(1.27f, 1.27f, 1.27f);
	
	/// <summary>
	/// Shows the saving overlay, waits two seconds of scaled time, saves to the backend and hides
	/// the overlay.
	/// </summary>
	IEnumerator SaveDataDelayed() {
		
		action.SavingUI(true);
        yield return new WaitForSeconds(2f);
		ParseBackend.instance.SaveData();
		action.SavingUI(false);

	}
	/// <summary>
	/// Escape is handled only offline or when the last internet check was positive. Guards for
	/// loading, saving and boss cutscenes come first. Overlays come next, topmost first, and each
	/// consumes the key. Only then does the current screen decide where to go.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))		
		{
			if ( (Data.action.isOfflineMode || InitPlugins.action.internetResponse == InitPlugins.InternetResponse.positive) )
			{
				// Going back while a scene loads or the preload overlay is up could trigger a
				// second load, so the key is ignored then.
				if(this.isGameLoading || this.preload.gameObject.activeSelf) {
					return;
				}
				
				if(this.savingScreen.gameObject.activeSelf)
				{
					
					
					return;
				}

				if (BossIntroduction.instance != null && BossIntroduction.instance.isPlayingCutScene) {
					return;
				}
				
				
				if(ZombieRush.UI.EventRewardPopup.isShown)
				{
				    Singleton<ZombieRush.UI.EventRewardPopup>.Instance.Hide();
				    return;
				}

                if (ZombieRush.Event.EventContent.isShown)
				{
				    Singleton<ZombieRush.Event.EventContent>.Instance.Hide();
				    return;
				}

                if (RewardPopUp.instance && RewardPopUp.isRewardPopUpOpen) {
                    RewardPopUp.instance.ClosePopUp();
                    return;
                }

				if(slotmachinePopupUI.gameObject.activeSelf)
				{
					this.SlotMachineClosePrizePopup ();
					return;
				}

				// Escape on the no-ammo popup starts the run anyway with `forcePlay`, skipping the
				// ammo requirement.
				if(noAmmoPopUp.gameObject.activeSelf)
				{
                    OnTapToPlay(true);
                    ClosePopUp(noAmmoPopUp, 0.3f);
			        buyingAmmo = false;
					return;
				}
				
				if(isFBSharing)
				{
					isFBSharing = false;
                    shareTextWindow.gameObject.SetActive(false);
					facebookShareButton.gameObject.SetActive(true);
					return;
				}

				// In play, Escape pauses unless a tutorial level is running or a photo jump is in
				// progress.
				if(this.currentMenu == CurrentMenu.play && !PlayerController.instance.isLevelTutorial)
				{
                    if (!PlayerController.instance.isPhotoJumping) {
						this.OnGamePause();
						this.currentMenu = CurrentMenu.pause;
						this.UpdateGamePhase();
					}
				}
				else if(this.currentMenu == CurrentMenu.pause)
				{
					if(action.isResumeAfterPauseCoroutineRunning)
					{}
					else
					{	
						// Escape from pause abandons the run. It resets any active minigame and
						// the map's kill counter, closes the pause GUIs and banner, then returns
						// home through `OnHomeFromGamePlay` and ends the combo as a death.
						if(GameControlerMG1.action.isInMiniGame)
						{
							GameControlerMG1.action.Reset();	
						}
						
						
                        if (BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled)
                        {
                            BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
                            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill;
                            UpdateGameGui();
                        }
                        else
                        {
                            BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
                            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill;
                            UpdateGameGui();
                        }
                        this.isBossStage = false;
                        
						ClosePopUpGroup(this.pausedGUI, 0.3f);

                        if (!Data.action.isRemoveAdds) {
							Adds.instance.HideBanner(true);
                        }

						MainGameManager.instance.OnGamePaused();
						this.OnHomeFromGamePlay();
						
                        Singleton<ComboMultiplierController>.Instance.OnPlayerDied();

                        Data.action.SaveDataToPlayerPrefs();
					}
				}	
					
					
				
				else if(this.currentMenu == CurrentMenu.intro)
				{
					// The first Escape on intro opens the exit menu; the second saves locally and
					// to the backend before quitting.
					if(this.exitingGame == false)
					{
						//back to exit menus
						this.ShowPopUpGroup(this.exitMenuGuis);
						this.exitingGame = true;
					}
					else
					{
						//exit game, absolute quit the game
						Data.action.SaveDataToPlayerPrefs();
						ParseBackend.instance.SaveData();
						Application.Quit();
					}
				}
				else if(this.currentMenu == CurrentMenu.settings)
				{
					//back to main menu
					if(Data.action.hasThai){
						this.ClosePopUpGroup(this.settingsLangGUi, 0.3f);
					}else{
						this.ClosePopUpGroup(this.settingsGUi, 0.3f);
					}
					
					action.currentMenu = CurrentMenu.intro;
					action.UpdateGamePhase();
				}
				else if(this.currentMenu == CurrentMenu.credits)
				{
					//back to main menu
					action.ClosePopUpGroup(action.credistGUIS, 0.3f);
					
					action.currentMenu = CurrentMenu.settings;
					action.UpdateGamePhase();
				}
				else if(this.currentMenu == CurrentMenu.slotmachine)
				{
					// Leaving the slot machine is allowed only while no spin is running. After a
					// death the player returns home via `OnHomeFromResultScreen`; otherwise to
					// intro with the world music restarted.
					if(!this.slotmachine.isPlaying)
					{
						ParseBackend.instance.SaveData();
						if(MainGameManager.IS_PLAYER_KILLED)
						{
							SfxManager.action.StopSound(76);
							action.OnHomeFromResultScreen();
						}
						else
						{
							action.currentMenu = CurrentMenu.intro;
							action.UpdateGamePhase();
							SfxManager.action.StopSound(76);
							SfxManager.action.PlayBGMByWorld();
						}
					}
				}
				else if(currentMenu == CurrentMenu.continuePlay)
				{
					// In the revive prompt, each Escape raises the countdown step, making the bar
					// empty faster.
					this.timerSpeedMultiplier++;
				}
				else if(currentMenu == CurrentMenu.results)
				{
					// While the reward screen's tap collider is enabled, Escape advances it.
					// Otherwise it returns home only after the result animations have finished.
					if(RewardContent.Instance.tapToContinueCollider != null && RewardContent.Instance.tapToContinueCollider.collider.enabled)
					{
						RewardContent.Instance.ShowResultScreen();
					}
					else if(isUIAnimating == false)
					{
						this.OnHomeFromResultScreen();
						this.ClosePopUpGroup(action.resultsGUis, 0.3f);
						this.ClosePopUp(LeaderBoard.action.leaderBoardGO);
						this.finalPhotoFrame.gameObject.SetActive(false);
					}
				}
				else if(currentMenu == CurrentMenu.ranking)
				{
					action.currentMenu = CurrentMenu.intro;
					action.ClosePopUpGroup(action.rankingsGuis, 0.3f);
					action.UpdateGamePhase();
				}
				else if(currentMenu == CurrentMenu.shop && ShopManager.action.isPopUpOn == false)
				{
					// Leaving the shop depends on how it was entered. From an unaffordable revive
					// it returns to the revive prompt. From results it goes home. Otherwise it
					// returns to intro. Every path resets the shop's own menu index to -1.
					ShopCharacter.action.HideCharacter();
					action.notEnoughMoney.gameObject.SetActive(false);
					if(action.isBuyingTokensToContinue)
					{
						action.isBuyingTokensToContinue = false;
						action.ClosePopUpGroup(action.shopInsideGuis, 0.3f);
						action.ClosePopUpGroup(action.shopGUIs, 0.3f);
						action.ClosePopUp(action.topBarTotals, 0.3f);
						
						ShopManager.action.currentMenu = -1;
						action.currentMenu = CurrentMenu.continuePlay;
						action.UpdateGamePhase();
					}
					else if(action.isFromResultsScreen)
					{
						action.isFromResultsScreen = false;
						action.ClosePopUpGroup(action.shopInsideGuis, 0.3f);
						action.ClosePopUpGroup(action.shopGUIs, 0.3f);
						ShopManager.action.currentMenu = -1;
						action.OnHomeFromResultScreen();
					}else{
						action.ClosePopUpGroup(action.shopInsideGuis, 0.3f);
						action.ClosePopUpGroup(action.shopGUIs, 0.3f);

						ShopManager.action.currentMenu = -1;
						action.currentMenu = CurrentMenu.intro;
						action.UpdateGamePhase();
					}
				}
				else if(ShopManager.action.isPopUpOn)
				{
					ShopManager.action.isPopUpOn= false;
					action.ClosePopUpGroup(action.shopPopupGuis, 0.3f);
				}
				else if(currentMenu == CurrentMenu.levelSelector)
				{
					// The level selector handles its own exit.
					LevelSelection.LevelSelectionManager.Instance.ExitButtonClick();
				}
			}
		}
	}
	
	public void SubmitScore()
	{
	}
	
    /// <summary>
    /// Grants the reward for a slot result and opens the matching popup index. Ammo prizes add 25
    /// or 55 but stop at the cap. Example: ammo 140 with cap 150 and "AmmoClip" gives 150, because
    /// 165 is not below 150.
    /// </summary>
    public void SlotMachineGivePrize(string prizeID) {
        if (prizeID == "AmmoClip") {
            if (Data.action.ammo + 25 < Data.action.ammoCap) {
                Data.action.ammo += 25;
                
            }
            else {

                Data.action.ammo = Data.action.ammoCap;

            }
            this.UpdateGameGui_AmmoLabel();
            SlotMachineShowPrizePopup(0);
        }
        else if (prizeID == "AmmoClips") {
            if (Data.action.ammo + 55 < Data.action.ammoCap) {
                Data.action.ammo += 55;

            }
            else {

                Data.action.ammo = Data.action.ammoCap;

            }
            this.UpdateGameGui_AmmoLabel();
            SlotMachineShowPrizePopup(1);
        }
        else if (prizeID == "5Energy") {
            Data.action.AddSaveDataEnergy(5);
            SlotMachineShowPrizePopup(2);
        }
        else if (prizeID == "Boost") {
            Data.action.AddBoost(1);
            this.UpdateGameGui_Boost();
            SlotMachineShowPrizePopup(3);
        }
        else if (prizeID == "1000Coins") {
            SfxManager.action.PlaySound(70);
            Data.action.AddSaveDataCoin(1000);
            SlotMachineShowPrizePopup(4);
        }
        else if (prizeID == "3000Coins") {
            SfxManager.action.PlaySound(70);
            Data.action.AddSaveDataCoin(3000);
            SlotMachineShowPrizePopup(5);
        }
        else if (prizeID == "Nuke") {
            Data.action.AddNuke(1);
            this.UpdateGameGui_Nuke();
            SlotMachineShowPrizePopup(6);
        }
        else if (prizeID == "VideoAds") {
            // The video-ad result grants nothing here; popup -1 offers the video button and a
            // close button.
            SlotMachineShowPrizePopup(-1);
        }
        else if (prizeID == "Nope") {
            SlotMachineClosePrizePopup();
        }
        else {
            SlotMachineClosePrizePopup();
        }

        // Every result except "Nope" is logged as a successful reward.
        if (prizeID != "Nope")
        {
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.SLOTMACHINE_TRIGGER_RESULT.ToString(), new Dictionary<string, string>() {
                {"reward", prizeID}, {"success", "True"}
            });
        }

    }
	
	/// <summary>
	/// All optional popup parts are hidden first, so each branch enables only what it needs.
	/// Indexes 0 to 6 use the slot picture with the same index. -1 uses picture 7 with video and
	/// close buttons, -3 uses picture 4 with 300 coins, and anything else uses picture 8 without a
	/// number. `slotPicture` therefore needs at least nine entries.
	/// </summary>
	public void SlotMachineShowPrizePopup(int prizeID)
	{
		slotmachinePopupVideoButton.SetActive(false);
		slotmachinePopupNumber.SetActive(false);
		slotmachinePopupClosePopup.SetActive(false);
		slotmachinePopupContainer.SetActive(false);
		
		if(prizeID == 0)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[0];
			this.slotmachinePopupValue.text = "25";
			this.slotmachinePopupIconValue.spriteName = "BulletIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
		else if(prizeID == 1)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[1];
			this.slotmachinePopupValue.text = "55";
			this.slotmachinePopupIconValue.spriteName = "BulletIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
				else if(prizeID == 2)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[2];
			this.slotmachinePopupValue.text = "5";
			this.slotmachinePopupIconValue.spriteName = "a190Icon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
		else if(prizeID == 3)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[3];
			this.slotmachinePopupValue.text = "1";
			this.slotmachinePopupIconValue.spriteName = "truckGirl";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
		else if(prizeID == 4)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[4];
			this.slotmachinePopupValue.text = "1000";
			this.slotmachinePopupIconValue.spriteName = "ACoinIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
		else if(prizeID == 5)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[5];
			this.slotmachinePopupValue.text = "3000";
			this.slotmachinePopupIconValue.spriteName = "ACoinIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
        else if (prizeID == 6) {
            this.slotmachinePopupUI.gameObject.SetActive(true);
            this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[6];
            this.slotmachinePopupValue.text = "1";
            this.slotmachinePopupIconValue.spriteName = "Bomb";
            this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
            this.slotmachinePopupContainer.SetActive(true);
            this.slotmachinePopupNumber.SetActive(true);
            SfxManager.action.PlaySound(75);
        }
		else if(prizeID == -1)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[7];
			this.slotmachinePopupValue.text = "300";
			this.slotmachinePopupIconValue.spriteName = "ACoinIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_aww", "static_Guis");
			this.slotmachinePopupVideoButton.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			this.slotmachinePopupClosePopup.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
				else if(prizeID == -3)
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[4];
			this.slotmachinePopupValue.text = "300";
			this.slotmachinePopupIconValue.spriteName = "ACoinIcon";
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_you_win", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			this.slotmachinePopupNumber.SetActive(true);
			SfxManager.action.PlaySound(75);
		}
		else // NopePrize
		{
			this.slotmachinePopupUI.gameObject.SetActive(true);
			this.slotmachinePopupIcon.sprite2D = this.slotmachine.slotPicture[8];
			this.slotmachinePopupHeader.text = Language.Get("slot_machine_aww", "static_Guis");
			this.slotmachinePopupContainer.SetActive(true);
			SfxManager.action.PlaySound(71);
		}
	}
	
	/// <summary>
	/// Closes the prize popup and replays the reel reset followed by "Ready". The back button
	/// returns 1.5 s later through `SlotLateInvokeFinish`. With no tokens left and a run not ended
	/// by death, it saves and returns to intro at once.
	/// </summary>
	public void SlotMachineClosePrizePopup()
	{
		this.slotmachinePopupUI.gameObject.SetActive(false);
		SfxManager.action.PlaySound(74);
		this.slotmachine.slotAnimation.Play("Reset");
		this.slotmachine.slotAnimation.PlayQueued("Ready");
	    Invoke("SlotLateInvokeFinish", 1.5f);

	    if (!MainGameManager.IS_PLAYER_KILLED && Data.action.slotTokenAmout <= 0)
	    {
	        ParseBackend.instance.SaveData();
	        this.currentMenu = CurrentMenu.intro;
	        this.UpdateGamePhase();
	    }
    }
	
	public void SlotLateInvokeFinish()
	{
		// Only a `none` state is put back to slotmachine, so an intro switch made meanwhile by
		// `SlotMachineClosePrizePopup` is kept.
		if (this.currentMenu == CurrentMenu.none) this.currentMenu = CurrentMenu.slotmachine;
		this.slotmachine.isPlaying = false;
		this.slotmachineBackButton.SetActive(true);
	}
	
	/// <summary>
	/// Target of the delayed hide scheduled by every `ClosePopUp` overload.
	/// </summary>
	public void HidePopUpRef(Transform popUp)
	{
		popUp.gameObject.SetActive(false);
	}
	/// <summary>
	/// Only the first `UITweener` is used. It is forced to a near-instant duration unless the
	/// object is named "FADEoUT", and played forward from its current position without a reset.
	/// </summary>
	public void ShowPopUp(Transform popUp)
	{
		popUp.gameObject.SetActive(true);
		
		
		if(popUp.GetComponent<UITweener>() != null) 
		{
			if(popUp.gameObject.name != "FADEoUT")
			{
				popUp.GetComponent<UITweener>().duration = LOWEST_ADJUSTOR;
			}
			popUp.GetComponent<UITweener>().PlayForward();
		}
	}
	
	/// <summary>
	/// Every tween on the object is reset and replayed with the given duration, so the opening
	/// always starts from the tween's first frame.
	/// </summary>
	public void ShowPopUp(Transform popUp, float tweenTime)
	{
		popUp.gameObject.SetActive(true);
		UITweener[] tweens = popUp.GetComponents<UITweener>();
		if(tweens.Length > 0)
		{
			for(int i = 0; i < tweens.Length; i++)
			{
				tweens[i].duration = tweenTime;
				tweens[i].ResetToBeginning();
				tweens[i].PlayForward();
			}
				
		}
	}
	
	/// <summary>
	/// Like the timed overload but with each tween's own duration, and the active state set from
	/// `active` before the tweens play.
	/// </summary>
	public void ShowPopUp(Transform popUp, bool active)
	{
		popUp.gameObject.SetActive(active);
		
		UITweener[] tweens = popUp.GetComponents<UITweener>();
		if(tweens.Length > 0)
		{
			for(int i = 0; i < tweens.Length; i++)
			{
				tweens[i].ResetToBeginning();
				tweens[i].PlayForward();
			}
				
		}
	}


	/// <summary>
	/// Restarts the white flash tween from its beginning each call, with sound 53.
	/// </summary>
	public void Flash()
	{
		SfxManager.action.PlaySound(53);
		this.flashScreen.gameObject.SetActive(true);
		this.flashScreen.gameObject.GetComponent<UITweener>().ResetToBeginning();
		this.flashScreen.gameObject.GetComponent<UITweener>().PlayForward();
	}

	public void FlashNuke()
	{
		this.flashScreenNuke.gameObject.SetActive(true);
		this.flashScreenNuke.gameObject.GetComponent<UITweener>().ResetToBeginning();
		this.flashScreenNuke.gameObject.GetComponent<UITweener>().PlayForward();
	}

	/// <summary>
	/// Reverses the tween when there is one, then hides the object through `IgnoreTimeScale` with
	/// zero delay. The unscaled wait lets closing work while `timeScale` is 0.
	/// </summary>
	public void ClosePopUp(Transform popUp, float time)
	{	
			if(popUp.GetComponent<UITweener>() != null)
			{
				popUp.GetComponent<UITweener>().PlayReverse();
			}
			StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(HidePopUpRef, 0, popUp));
	}
	/// <summary>
	/// The popup must carry a `UITweener`; the reverse is played without a null check.
	/// </summary>
	public void ClosePopUp(Transform popUp)
	{	
		popUp.GetComponent<UITweener>().PlayReverse();
		StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(HidePopUpRef, 0, popUp));
	}
	
	    /// <summary>
	    /// With `dontDisable` the object stays active after its reverse tween; otherwise it is
	    /// hidden 0.3 unscaled seconds later.
	    /// </summary>
	    public void ClosePopUp(Transform popUp, bool dontDisable)
    {	
        popUp.GetComponent<UITweener>().PlayReverse();
        if (!dontDisable)
        {
            StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(HidePopUpRef, 0.3f, popUp));
        }
    }
    /// <summary>
    /// With `justHide` the reverse tween is skipped and the object is only hidden after `time`
    /// unscaled seconds.
    /// </summary>
    public void ClosePopUp(Transform popUp, float time, bool justHide)
    {
        if (!justHide)
        {
            popUp.GetComponent<UITweener>().PlayReverse();
        }
        StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(HidePopUpRef, time, popUp));
    }
	
	/// <summary>
	/// When |value| is at least 30, the label is raised in 30 steps of value/30 (integer division),
	/// 32 ms apart, starting from its parsed text. Below 30 there is no animation. The callback
	/// then writes the exact final text, covering the truncated remainder. Example: 1,000 from "0"
	/// steps by 33 to 990, then the callback shows "1,000".
	/// </summary>
	public IEnumerator CountDownItems(UILabel gui, int value, System.Action method)
	{
		if(Mathf.Abs(value) >= 30)
		{
			for(int i = 0; i < 30; i++)
			{
				int currentValue = 0;
				// Steps whose label text does not parse are skipped rather than restarting from
				// zero.
				if(int.TryParse(gui.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out currentValue))
				{
					gui.text = (currentValue + (value/30)).ToString("#,##0");
				}
				
				yield return new WaitForSeconds(0.032f);
			}
		}
		
		if(method != null)
		{
			method();	
		}
			
	}
	
	/// <summary>
	/// Below 10 the value is written at once. From 10 to 50 the label counts up by one per 0.01 s.
	/// Above 50 it counts from 0 in 30 steps of |label - value|/30, then snaps to the value.
	/// Example: label "0" and value 300 steps by 10 up to 300. The label must hold plain digits
	/// here, since `int.Parse` without styles rejects separators.
	/// </summary>
	public static IEnumerator CountDownItems(UILabel gui, int value)
	{
		int currentValue = 0;
		if(value < 10)
		{
			gui.text = value.ToString();
			yield break;
		}
		else if(value <= 50)
		{
			for(int i = 1; i <= value; i++)
			{
				gui.text = (currentValue + 1).ToString();
				currentValue += 1;
				yield return new WaitForSeconds(LOWEST_ADJUSTOR);
			}
			gui.text = value.ToString();
		}
		else
		{
			int step = Mathf.Abs(int.Parse(gui.text) - value)/30;
			for(int i = 0; i < 30; i++)
			{
				gui.text = (currentValue + step).ToString();
				currentValue += step;
				yield return new WaitForSeconds(LOWEST_ADJUSTOR);
			}
			gui.text = value.ToString();
		}
	}
	
	/// <summary>
	/// Applies the single-popup open to each element in array order.
	/// </summary>
	public void ShowPopUpGroup(Transform[] objects)
	{
		foreach(Transform t in objects){
			ShowPopUp(t);
		}
	}
	
	public void ShowPopUpGroup(Transform[] objects, float openTime)
	{
		foreach(Transform t in objects){
			ShowPopUp(t, openTime);
		}
	}
	
	/// <summary>
	/// Closes each element; the time argument is passed through to the single-popup close.
	/// </summary>
	public void ClosePopUpGroup(Transform[] objects, float time)
	{
		foreach(Transform t in objects){
			ClosePopUp(t, time);
		}
	}

    /// <summary>
    /// Fill is 1 - counter/120. Example: counter 60 gives a half-full bar. When the counter reaches
    /// 120, the prompt closes, counters and `continueNo` reset, a skipped resurrection is logged
    /// and results follow. `RequestedContinue` stops this coroutine by name before it ends.
    /// </summary>
    public IEnumerator StartCountingDownBar()
    {
		this.timerSpeedCounter = 1;
		this.timerSpeedMultiplier = 1;
        while (timerSpeedCounter < 120)
        {
            timerSpeedCounter+=timerSpeedMultiplier;
            progressBar.fillAmount = 1.0f - ((1.0f / 120.0f) * timerSpeedCounter);
            
			yield return StartCoroutine(IgnoreTimeScale.WaitForSeconds(0.016f));
        }
		
		this.ClosePopUpGroup (continuePlayGuis, 0.3f);
		continueNo = 0;
		timerSpeedMultiplier = 1;
        timerSpeedCounter = 1;
        
        if (tappedDieFaster)
        {
            tappedDieFaster = false;
            
            
        }

        FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SKIPRESURRECT.ToString());
        currentMenu = CurrentMenu.results;
		UpdateGamePhase();
    }
	
	/// <summary>
	/// Moves to results after one scaled second, used when no further revive may be offered.
	/// </summary>
	public IEnumerator LateGameplayContinue()
	{
		yield return new WaitForSeconds(1f);
		currentMenu = CurrentMenu.results;
		UpdateGamePhase();
	}
	
	/// <summary>
	/// When affordable, the price is taken from tokens and `continueNo` advances, so the next death
	/// costs the next price. The bar stops and the resume countdown starts with `isAfterRevive`
	/// set. Example: 5 tokens against a price of 10 instead opens the IAP shop tab. A second
	/// unaffordable request, arriving with the flag still set, goes to results.
	/// </summary>
	public void RequestedContinue()
	{
		if(Data.action.totalTokens >= continuePrice[continueNo])
		{
			FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TAP_RESURRECT.ToString(), new Dictionary<string, string>{
				{"price", continuePrice[continueNo].ToString()}
			});
			Data.action.totalTokens -= continuePrice[continueNo];
			Data.action.SaveDataToPlayerPrefs();
			this.UpdateGameGui();
			continueNo++;
			 timerSpeedCounter = 1;
			this.StopCoroutine ("StartCountingDownBar");
			this.ClosePopUpGroup (this.continuePlayGuis, 0.3f);
			isAfterRevive = true;
			action.StartCoroutine(action.ResumeAfterPause());
            timerSpeedCounter = 1;
		}
		else
		{
			if(!isBuyingTokensToContinue)
			{
				this.StopCoroutine ("StartCountingDownBar");
				this.ClosePopUpGroup (continuePlayGuis, 0.3f);
				this.isBuyingTokensToContinue = true;
				ShopManager.action.MenuSelect(3);
				action.ShowPopUp(action.notEnoughEnergy, 3f);
				action.currentMenu = CurrentMenu.shop;
                ShowPopUp(this.topBarTotals);
				action.UpdateGamePhase();
				ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0,1,false);
			}
			else
			{
				this.ClosePopUpGroup (continuePlayGuis, 0.3f);
				this.isBuyingTokensToContinue = false;
				this.StopCoroutine ("StartCountingDownBar");
				this.currentMenu = CurrentMenu.results;
				this.UpdateGamePhase();
				OnReviveTimeEnded();
			}
		}
	}
	
	/// <summary>
	/// Counts 3, 2, 1 with 0.66 unscaled seconds each, about 2 s in all. Sound 34 plays for the
	/// first two and 35 for the last. The cancel flag is checked before each number and after the
	/// last. It then revives or resumes, shows a pending tip, returns to play, which restores time
	/// scale, and re-enables input.
	/// </summary>
	public IEnumerator ResumeAfterPause()
	{
		isResumeAfterPauseCoroutineRunning = true;
		
		this.pauseResumeText.gameObject.SetActive(true);

		for(int i = 0; i < 3; i++)
		{
			if(this.isCancelCountdown)
			{
				this.isCancelCountdown = false;
				this.pauseResumeText.gameObject.SetActive(false);
				isResumeAfterPauseCoroutineRunning = false;
				yield break;
			}
			if(i < 2)
			{
				SfxManager.action.PlaySound(34);
			}
			else
			{
				SfxManager.action.PlaySound(35);
			}
			this.pauseResumeText.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			this.pauseResumeText.gameObject.GetComponent<TweenScale>().ResetToBeginning();
			this.pauseResumeText.gameObject.GetComponent<UILabel>().text = (3 - i).ToString();
			this.pauseResumeText.gameObject.GetComponent<TweenAlpha>().PlayForward();
			this.pauseResumeText.gameObject.GetComponent<TweenScale>().PlayForward();
			yield return StartCoroutine(IgnoreTimeScale.WaitForSeconds(0.66f));
			
		}
		
		if(this.isCancelCountdown)
		{
			this.isCancelCountdown = false;
			this.pauseResumeText.gameObject.SetActive(false);
			isResumeAfterPauseCoroutineRunning = false;
			yield break;
		}
		
		this.pauseResumeText.gameObject.SetActive(false);
		

		if(this.isAfterRevive)
		{
			OnReviveContinue();
		}
		else
		{
			this.OnGameResume();
		}
		this.isAfterRevive = false;
		if(TutorialTips.action.needToShow)
		{
			TutorialTips.action.ShowTip(TutorialTips.action.currentTip);
		}
		action.currentMenu = CurrentMenu.play;
		action.UpdateGamePhase();
		PlayerController.instance.activeInput = true;	
		isResumeAfterPauseCoroutineRunning = false;
	}
	
	
	/// <summary>
	/// Activates every entry in `allGuis` now and schedules `closeMenus` to deactivate them 0.2 s
	/// later. Root menus get their show flags immediately, so a root that is also in `allGuis` ends
	/// up inactive anyway.
	/// </summary>
	private void InitMenus()
	{
		foreach(Transform t in this.allGuis)
		{
			t.gameObject.SetActive(true);
		}
		
		Invoke("closeMenus", 0.2f);
		
		this.introGui.gameObject.SetActive(this.showIntroGui);
		this.inGameGui.gameObject.SetActive(this.showInGameGui);
		this.pauseGui.gameObject.SetActive(this.showPauseGui);
		this.missionGui.gameObject.SetActive(this.showMissionGui);
		this.exitMenu.gameObject.SetActive(this.showExitMenu);
		this.settingsMenu.gameObject.SetActive(this.showSettingsMenu);
		this.resultsGUi.gameObject.SetActive(this.showResultsGui);
		this.RankingGUI.gameObject.SetActive(this.showRankingGui);
		this.ShopMenu.gameObject.SetActive(this.showShopMenu);

	}
	
	private void closeMenus()
	{
		foreach(Transform t in this.allGuis)
		{
			t.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Every kill adds to the map's `totalZombiesKilled`, but `zombiesKilled` only grows outside
	/// boss stages. Events and missions are skipped during minigames, and the mission receives the
	/// map's `zombiesKilled` as its progress value.
	/// </summary>
	public void AddZombieCounter()
	{

        BossManager.action.bossData[Data.action.currentMap-1].totalZombiesKilled += 1;
        if (!this.isBossStage) {
            BossManager.action.bossData[Data.action.currentMap-1].zombiesKilled += 1;
        }

        if (!PlayerController.IS_IN_MINIGAME)
        {
            ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Kill, ZombieRush.Entity.Zombie, 1);
            ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Kill, ZombieRush.Entity.Zombie, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled));
        }
		this.UpdateGameGui_Zombie();
	}
	
	//returns true if you win slottoken
	public bool CalculateZombieKilled()
	{
		
		// The kill target is `currentMap` * 3 + 30, and tokens unlock at 25%, 50% and 75% of it,
		// at most one per call. Example: map 5 has target 45, so tokens come at 12, 23 and 34
		// kills. A jump past two thresholds awards the second on a later call. Once three are
		// collected it returns false.
		zomkilled = System.Convert.ToSingle(BossManager.action.bossData[Data.action.currentMap-1].totalZombiesKilled);
		zommaxkill = ((Data.action.currentMap)*3)+30;

		if(currentSlotTokenCollected == 0)
		{
			
			if(zomkilled/zommaxkill >= 0.25f)
			{
				
				currentSlotTokenCollected = 1;
				FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_EYE.ToString(), new Dictionary<string, string> {
					{"number", currentSlotTokenCollected.ToString()}
				});
				return true;
			}
			return false;
		}
		
		if(currentSlotTokenCollected == 1)
		{
			if(zomkilled/zommaxkill >= 0.5f)
			{
				currentSlotTokenCollected = 2;
				FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_EYE.ToString(), new Dictionary<string, string> {
					{"number", currentSlotTokenCollected.ToString()}
				});
				return true;
			}
			return false;
		}
		
		if(currentSlotTokenCollected == 2)
		{
			if(zomkilled/zommaxkill >= 0.75f)
			{
				currentSlotTokenCollected = 3;
				FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_EYE.ToString(), new Dictionary<string, string> {
					{"number", currentSlotTokenCollected.ToString()}
				});
				return true;
			}
			return false;
		}
		return false;

	}

	/// <summary>
	/// Replays the eye-ball popup tweens from their start.
	/// </summary>
	public void PlayCacheEyeBallPopup()
	{
		action.ShowPopUp(this.eyeBallUI, true);
	}

	/// <summary>
	/// Redraws the HUD, then starts `load` by name.
	/// </summary>
	public void OnMenuLevelLoaded()
	{
		action.UpdateGameGui();
		StartCoroutine("load");
	}

   	private float pr = 0f;
	public UISlider progress;
   	
	/// <summary>
	/// The target only rises: a lower value is ignored, so the bar never moves backward. A new
	/// target re-enables easing in `LateUpdate`.
	/// </summary>
	public void SetProgresBarValue( float procentage )
	{
	    if (pr > procentage) return;
		pr = procentage;
        isDoneLoadingProgress = false;
	}
	
    public int InitEyes;

    /// <summary>
    /// Each frame the bar closes a 10 * `deltaTime` fraction of its gap to `pr`, stopping once
    /// within 0.01. Example: at 60 fps about a sixth of the gap closes per frame. During
    /// `RestartLevel` the bar eases toward `pr2` at three times that rate.
    /// </summary>
    void LateUpdate()
    {
        if (progress && !isDoneLoadingProgress)
        {
			progress.value = Mathf.Lerp(progress.value, pr, 10f*Time.deltaTime);
			if (Mathf.Abs(progress.value - pr) <= LOWEST_ADJUSTOR) {
                isDoneLoadingProgress = true;
            }
        }
        
        if (takeScreenshot){
			if(!Singleton<AssetBundlesLoader>.Instance.isLoadingWorld && Singleton<AssetBundlesLoader>.Instance.isDefaultAssetBundleLoaded){
				RenderImageToShare();
			}
            
        }
        
        if (isRestartingScene){
			progress.value = Mathf.Lerp(progress.value, pr2, 30f*Time.deltaTime);	
		}
	}


	private IEnumerator ResetLevel()
	{
		// Resets the player, then waits for the end of the frame.
		PlayerController.instance.Reset();
		yield return new WaitForEndOfFrame();
	}

    private AsyncOperation async;
    private float pr2 = 0f;

    public bool isRestartingScene = false;
	public UILabel counterPowerUps;
	public UILabel counterWeapons;
	public UILabel counterCaracters;
	public UILabel counterIIAP;

    /// <summary>
    /// Declared for a static callback; nothing shown here assigns it.
    /// </summary>
    private static System.Action<bool> ns;



    private IEnumerator load() {
        // Shows the loading overlay with a tip and releases town material references. It then
        // loads scene 2 asynchronously and waits until the scene is done and the backend reports
        // asset bundles finished.
        preload.gameObject.SetActive(true);
        progress.value = 0f;
        pr = 0f;
        isDoneLoadingProgress = true;
        HintsManager.instance.ShowRandomTip();

        preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_warmingup, 0);

		if(ProceruralTown.instance != null){
			ProceruralTown.instance.ReleasesAllMaterialReferences();
		}

        async = Application.LoadLevelAsync(2);
        while (!async.isDone || !ParseBackend.instance.assetBundleFinishedLoading) {

            // For the first half of the scene load the bar targets `async.progress` * 0.5, so it
            // stays at or below 0.25, and the caption follows `pr`.
            if (!async.isDone && async.progress <= .5f) {
                if (pr < .25f) {
                    preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_loadingammo, 0);
                }
                else if (pr < .5f) {
                    preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_warmingup, 0);
                }
                SetProgresBarValue(async.progress * .5f);
            }

            yield return 0;
        }

        // Within this method `pr` stays at or below 0.25. This wait therefore ends only once `pr`
        // is raised above 0.95 through `SetProgresBarValue` and the bar eases past 0.95.
        while (progress.value < .95f) {
            yield return 0;
        }


        // The asset bundle flag is consumed so the next load waits for a fresh completion.
        ParseBackend.instance.assetBundleFinishedLoading = false;

        HintsManager.instance.HideTip();
        preload.gameObject.SetActive(false);
        // Clearing through the property re-enables button clicks along with hiding the overlay.
        isGameLoading = false;


        //Flurry log
        if (!isInitialDownload) {
            DownloadTime = 0d;
            FlurryController.instance.LogEvent(FlurryEventType.HOME_LOADING_STAGE.ToString(), new Dictionary<string, string> {
                {"world_name", Data.action.GetCurrentEnvironment().ToString()},
                {"level", Data.action.highestLevel.ToString()},
                {"loading_time", FlurryController.GetLoadingTimeRange((System.DateTime.Now - startLoadingTime).TotalSeconds - DownloadTime)}
            });

        }
        else {
            FlurryController.instance.LogEvent(FlurryEventType.TITLE_EVENT_DOWNLOADING.ToString(), new Dictionary<string, string> {
                {"world_name", Data.action.GetCurrentEnvironment().ToString()},
                {"level", Data.action.highestLevel.ToString()},
                {"loading_time", FlurryController.GetLoadingTimeRange(DownloadTime)}
            });
        }

        FlurryController.instance.SetupRunsTriggerEvents();
        if (FlurryController.instance.isFireRunsEvent) {
            if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY1.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY1.ToString());
            }
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY2.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY2.ToString());
            }
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY3.ToString())) {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY3.ToString());
            }
        }
       
        FlurryController.instance.LogEvent(FlurryEventType.CONVERSION_HOME_TRIGGER_FIRSTDISPLAY.ToString());
       
        // The tutorial first-display event fires only while the first tutorial level is
        // unfinished.
        if (Data.action.finishedTutorialLevel_1 == 0) {
            FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_HOME_TRIGGER_FIRSTDISPLAY.ToString());
        }

        // Schedules the home screenshot 0.8 s later. The notification reward is checked once per
        // session, and clicks are blocked for half a second when one exists.
        TakeInitScreen();
        //Check Notif Reward
        if (!Data.action.didCheckNotificationRewardForThisSession)
        {
            Data.action.didCheckNotificationRewardForThisSession = true;
            
            if (NotificationManager.instance.CheckNotificationReward())
            {
                StartCoroutine(DelayActivateButton());
            }
        }
    }
    
	/// <summary>
	/// Zeroes the kill counters of every map, not only the current one, together with the run's
	/// score and coins. `ShowResultScreen` relies on this when summing kills over all maps.
	/// </summary>
	public void DataReset()
	{
		foreach(BossPaternData bpd in BossManager.action.bossData)
		{
			bpd.totalZombiesKilled = 0;
			bpd.zombiesKilled = 0;
			this.isBossStage = false;

		}

		Data.action.currentScore = 0;
		Data.action.currentCoins = 0;
		currentPicPrior = -1;
	}

	/// <summary>
	/// `Invoke` uses scaled time, so the screenshot waits longer if `timeScale` is reduced.
	/// </summary>
	public void TakeInitScreen()
    {
        Invoke("TakeScreenShot",0.8f);
    }
    //Use TakeScreenshot class plugin.
    public void TakeScreenShot()
    {
		TakeScreenshot.action.MakeScreenShot(1);
    }

	/// <summary>
	/// Closes the fade overlay after one scaled second.
	/// </summary>
	private IEnumerator FadeDelayed()
	{
		yield return new WaitForSeconds(1f);
		action.ClosePopUp(action.fadeScreen);
	}
	
	/// <summary>
	/// The camera's parent is cached so `RestartLevel` can reattach the camera after
	/// `FinishLvlDelay` detaches it. Play-again enters intro first, then starts without forcing the
	/// ammo check.
	/// </summary>
	public void OnGameLevelLoaded()
	{
			this.cameraParent = UnityEngine.Camera.main.transform.parent;
			this.DataReset();
			SfxManager.action.PlayBGMByWorld();
			SfxManager.action.StopSound(46);
			SfxManager.action.StopSound(56);
			if(isPlayAgain)
			{
				action.currentMenu = CurrentMenu.intro;
				action.UpdateGamePhase();
				isPlayAgain = false;
				this.OnTapToPlay(false);
				
			}
			else
			{
				action.currentMenu = CurrentMenu.intro;
				action.UpdateGamePhase();
			}
		
	
	}
	
	public void OnTapToPlay(bool forcePlay)
	{
		// The eye count at the start of this run is kept in `InitEyes`.
		InitEyes = Data.action.slotTokenAmout;

		PlayerController.instance.ignoreFirstTurnEffect = false;
        Data.action.CheckWeaponUnlocked();
        // Ignored during loading, but weapon unlocks are still checked first.
        if (isGameLoading)
        {
            return;
        }
        StartCoroutine(DelayActivateButton());
		// Both ammo limits must hold unless forced. Example: with `zombiesToKillInit` 30 and ammo
		// 28, the no-ammo popup shows and the run does not start.
		if((Data.action.ammo >= BossManager.action.bossData[Data.action.currentMap-1].zombiesToKillInit && (Data.action.ammo >= this.defaultAmmunitionToShowNoAmmoPopUp)) || forcePlay ) 
		{
				// The phase switch comes before `InitData`, so the play HUD is redrawn again after
				// the counters are zeroed.
				action.currentMenu = CurrentMenu.play;
				action.UpdateGamePhase();
				this.InitData();
			    missionProgressBar.Show(ZombieRush.Mission.MissionManager.instance.RetrieveStageMission());

			    currentCoins = 0;
			
			// Restarting by name keeps one playtime counter per run.
			StopCoroutine("StartCountPlaytime");
			StartCoroutine("StartCountPlaytime");

			PlayerController.CONTROL = false;
			MainGameManager.instance.StartGame();
			SfxManager.action.PlayBGMByWorld(true);

            ZombieRush.Event.EventManager.CacheEventProgress();
		}
		else
		{
            this.tapToPlay.gameObject.SetActive(false);
            ClosePopUpGroup(buttonsIntro, 0.3f);
		    ShowPopUp(noAmmoPopUp);
			FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_DISPLAY_POPUPLOWAMMO.ToString());
		}
	}

	
	/// <summary>
	/// Waits on real time so the half-second click block also ends while `timeScale` is 0.
	/// </summary>
	private IEnumerator DelayActivateButton()
	{
		GuiButton.isClickable = false;
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < startTime + 0.5f)
		{
			yield return false;	
		}
		GuiButton.isClickable = true;
	}
	
	/// <summary>
	/// Counts one scaled second per tick, so pauses with `timeScale` 0 add nothing, and skips ticks
	/// while the path is paused or a minigame runs. The same value object is reused, so the mission
	/// receives cumulative seconds.
	/// </summary>
	private IEnumerator StartCountPlaytime()
	{
        var timeValue = new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(0);
		while(true)
		{
			yield return new WaitForSeconds(1f);
			
			if(FollowMotionPath.instance.isPaused || PlayerController.IS_IN_MINIGAME) {
				continue;
			}

			timeValue.currentValue++;
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Reach, ZombieRush.Entity.Time, timeValue);
			
		}
	}
	// this gets called when player presses pause button
	public void OnGamePause()
	{
		PlayerController.instance.activeInput = false;
		// Input is disabled before time stops.
		Time.timeScale = 0;
	}
	
	public void OnGameResume()
	{
    }

    public void OnReviveTimeEnded()
    {
    }

	/// <summary>
	/// Forwards the revive to the main game manager; `ResumeAfterPause` calls it when
	/// `isAfterRevive` is set.
	/// </summary>
	public void OnReviveContinue()
	{
		MainGameManager.instance.OnPlayerRevive();
	}

    /// <summary>
    /// Blocks input through `isGameLoading`, stops sound 72 if playing and zeroes five power-up
    /// timers. It restores time scale, which pause set to 0, then reloads the scene when the
    /// environment level number is -1 or restarts in place otherwise.
    /// </summary>
    public void OnHomeFromGamePlay() {
        isGameLoading = true;
		if(SfxManager.action.IsSoundPlaying(72))
		{
			SfxManager.action.StopSound(72);
		}

        PopUpManager.action.ShowPowerUpTimer(0, PowerUpIDs.onComboBar);
        PopUpManager.action.ShowPowerUpTimer(0, PowerUpIDs.onProgressBar);
        PopUpManager.action.ShowPowerUpTimer(0, PowerUpIDs.onSecondProgressBar);
        PopUpManager.action.ShowPowerUpTimer(0, PowerUpIDs.onTripleProgressBarOne);
        PopUpManager.action.ShowPowerUpTimer(0, PowerUpIDs.onTripleProgressBarTwo);

        Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;

        if (Data.action.GetEnviromentLevelNumber(ProceruralTown.instance.sceneEnviroment, Data.action.currentMap) == -1) {
			StartCoroutine(ReloadLevelDelayed());
			
        }
		else
		{
			StartCoroutine(RestartLevel());	
		}
	}

	/// <summary>
	/// `isPlayAgain` is left for `OnGameLevelLoaded` to consume, which starts the next run right
	/// after intro.
	/// </summary>
	public void OnPlayAgainFromResultScreen()
	{	
	    finalPhotoFrame.gameObject.SetActive(false);
		this.isPlayAgain = true;
		StartCoroutine(ReloadLevelDelayed());
	}
	/// <summary>
	/// Uses the same -1 rule as `OnHomeFromGamePlay`. The reload path also marks the UI animating
	/// and tells the main game manager the game is paused.
	/// </summary>
	public void OnHomeFromResultScreen()
	{
		if(Data.action.GetEnviromentLevelNumber(ProceruralTown.instance.sceneEnviroment, Data.action.currentMap) == -1)
		{
			this.isGameLoading = true;
            this.isUIAnimating = true;
			MainGameManager.instance.OnGamePaused();
			StartCoroutine(ReloadLevelDelayed());
		}
		else //restart level
		{
			this.isGameLoading = true;
			StartCoroutine(RestartLevel());	
		}
	}
	

	/// <summary>
	/// True for any of the three viking boss types of the current map.
	/// </summary>
	public bool IsCurrentBossViking()
	{
		if(BossManager.action.bossData[Data.action.currentMap-1].bossType == BossPaternData.BossType.viking ||
			BossManager.action.bossData[Data.action.currentMap-1].bossType == BossPaternData.BossType.viking_02 ||
			BossManager.action.bossData[Data.action.currentMap-1].bossType == BossPaternData.BossType.viking_03)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The boss-round sound depends on the boss type and plays only if no boss round is already
	/// active. The nuke is hidden and its timer paused, and `isBossStage` stops `zombiesKilled`
	/// from counting. An active start boost is ended.
	/// </summary>
	public void OnReachedZombieLimit()
	{
		if(IsCurrentBossViking())
		{
			if(!ObstacleManager.instance.isInBossRound)
			{
				SfxManager.action.PlaySound(45);	
			}
		}
		else
		{
			if(!ObstacleManager.instance.isInBossRound)
			{
				SfxManager.action.PlaySound(59);	
			}
		}
		ObstacleManager.instance.InitBossRound(30);
		action.HideNukeButton();
		action.nukePauseTimer = true;
		action.missionProgressBar.ShowBossText();
		this.isBossStage = true;

		if(StartBoost.isActivated)
		{
			StartBoost.instance.DisableStartBoostReachBoss();
		}
		
	}
	
	
	/// <summary>
	/// Fades in over 0.2 s and waits 0.4 scaled seconds before running `load` to completion.
	/// </summary>
	public IEnumerator ReloadLevelDelayed() {
		ClosePopUp(this.topBarTotals, 0.3f);
		ShowPopUp(action.fadeScreen, 0.2f);
		yield return new WaitForSeconds(0.2f);

		yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(load()); 
	}
    /// <summary>
    /// Waits two frames after the reload before tapping to play, without forcing the ammo check.
    /// </summary>
    public IEnumerator LoadLevelAndPlayCoroutine() {
        yield return StartCoroutine(ReloadLevelDelayed());
        yield return null;
        yield return null;
        OnTapToPlay(false);
    }
	/// <summary>
	/// With `onlyForSniper` set and a non-sniper weapon, nothing happens. A sniper reset uses the
	/// given delay; a full reset always uses 0.
	/// </summary>
	public void ResetCrosshair(bool onlyForSniper = false, float delay = 0) {
        if (onlyForSniper && Singleton<WeaponManager>.Instance.currentWeapon.type !=WeaponType.sniper) {
            return;
        }
        if (onlyForSniper) {
            WeaponManager.action.currentWeapon.gameObject.GetComponent<LaserCast>().LaserCastResetPool(delay);
        } else {
            WeaponManager.action.currentWeapon.gameObject.GetComponent<LaserCast>().LaserCastResetPool(0);
        }
    }

	public void OnBossKilled() {
        this.ResetCrosshair();
        // The boss bonus scales with the map number. Example: map 3 adds 6,000.
        Data.action.AddScore(2000 * Data.action.currentMap, true);
		BossManager.action.bossData[Data.action.currentMap-1].isBossKilled = true;
		this.isBossStage = false;
		PlayerController.CONTROL = false;
		StartCoroutine("FinishLvlDelay");
		if(FinalBossController.action)
		{
			FinalBossController.action.StopLoughing();
		}
		//finish mission first
		ZombieRush.Mission.MissionManager missionManager = ZombieRush.Mission.MissionManager.instance;
        var mission = missionManager.RetrieveStageMission();
		// `DelayOnEndMission` waits for any minigame to end, then restarts `FinishLvlDelay`. That
		// restart is what limits the stage to ending once.
		OnEndMission();
		ZombieRush.Mission.MissionManager.instance.ClearStageMission(mission.GetMissionID());
	}

	public void ForceDefeated() {
		// `continueNo` at 3 makes the `continuePlay` phase entered 2 s later skip the revive
		// prompt and go to results.
		continueNo = 3;
		MainGameManager.instance.OnPlayerKilledByTimeAttack();
		PlayerController.instance.EatenByBackZombie();
        StopCoroutine("DelayBeforeEndGame");
        StartCoroutine("DelayBeforeEndGame", 2f);
	}

    private IEnumerator DelayBeforeEndGame(float seconds) {
        yield return new WaitForSeconds(seconds);
        action.currentMenu = CurrentMenu.continuePlay;
        action.UpdateGamePhase();
    }

	public void OnEndMission()
	{
		StartCoroutine(DelayOnEndMission());	
	}

	/// <summary>
	/// Polls each frame until the minigame ends, then locks controls, marks the boss killed, ends
	/// any boost run and hides the mission bar.
	/// </summary>
	public IEnumerator DelayOnEndMission()
	{
		while(PlayerController.IS_IN_MINIGAME)
		{
			yield return 0;
		}

		PlayerController.CONTROL = false;
		BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled = true;
		// OnBossKilled has started it already; restarted here, it ends the stage once.
		StopCoroutine("FinishLvlDelay");
		StartCoroutine("FinishLvlDelay");
		StartBoost.instance.EndGameByBoost();
		action.missionProgressBar.Hide();
	}
		
	/// <summary>
	/// Stops the fog fade started by name and restores fog to 30 to 130.
	/// </summary>
	public void StopFadingScreen() {
		StopCoroutine("FadeScreen");
		RenderSettings.fogStartDistance = 30;
		RenderSettings.fogEndDistance = 130;
	}

	/// <summary>
	/// Over 7 s it moves fog toward 0 to 15. Each frame lerps from the current value with a growing
	/// fraction, so fog closes in faster than a straight line.
	/// </summary>
	public IEnumerator FadeScreen()
	{
		float startTime = Time.time;
		while(Time.time < startTime + 7f)
		{
			RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, 0, (Time.time - startTime)/7f);
			RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, 15, (Time.time - startTime)/7f);
			yield return null;
			
		}
	}
	
	public IEnumerator FinishLvlDelay()
	{
		// Clears objects within 70 units of the player and makes the player invincible.
		// `continueNo` is set to 3 so no revive can follow. The camera is detached from its
		// animated parent for the 4-second unlock display.
		PlayerController.instance.DestroyObjectInPlayerArea(false, 70);
		PlayerController.instance.isInvencible = true;

        Singleton<ComboMultiplierController>.Instance.OnPlayerDied();

		continueNo = 3;
		
        UnityEngine.Camera.main.animation.enabled = false;
        UnityEngine.Camera.main.transform.parent = null;
		this.nextLevelUnlockUI.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(4f);
		
        this.nextLevelUnlockUI.gameObject.SetActive(false);
		FinishLvl();
	}
	
	/// <summary>
	/// Lifts invincibility, records the player's transform as the last obstacle position and hands
	/// the stage finish to the main game manager.
	/// </summary>
	public void FinishLvl()
	{
        
		PlayerController.instance.isInvencible = false;
		PlayerController.instance.lastObstaclePosition = PlayerController.instance.transform;
        MainGameManager.instance.OnPlayerFinishStage();
	}


	
	/// <summary>
	/// Waits one end of frame after placing the screenshot in the temp frame before flagging
	/// `LateUpdate`, so the capture happens after the new texture has been drawn.
	/// </summary>
	private IEnumerator ComposeScreenshotDelayed()
	{
		tempPhotoFrame.mainTexture = this.screenshot;
		yield return new WaitForEndOfFrame();
		takeScreenshot = true;
	}

	/// <summary>
	/// Renders the capture camera into a 512x512 render texture and reads it back into
	/// `framedScreenshot` while that texture is active. It then restores the active texture and
	/// camera target. Both frames show the result, the flag is cleared so one request renders once,
	/// and validation follows.
	/// </summary>
	private void RenderImageToShare()
    {
        if (framedScreenshot == null)
        {
            framedScreenshot = new Texture2D(512, 512, TextureFormat.RGB24, false);
            framedScreenshot.name = "Final Tex";
        }

        // A new RenderTexture is created each call and is released once read.
        RenderTexture renderTexture = new RenderTexture(512, 512, 24);
        renderTexture.antiAliasing = 1;
        renderTexture.wrapMode = TextureWrapMode.Clamp;

        renderTexture.Create();


        finalScreenShotCam.camera.targetTexture = renderTexture;
        finalScreenShotCam.camera.Render();
      
        RenderTexture.active = renderTexture;
        framedScreenshot.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
        framedScreenshot.Apply();
        RenderTexture.active = null;
        finalScreenShotCam.camera.targetTexture = null;
        Destroy(renderTexture);
        
        resultsCompletePhotoFrame.mainTexture = framedScreenshot;
        sharePhotoFrame.mainTexture = framedScreenshot;


        takeScreenshot = false;

        StartCoroutine("ValidateSharePhotoDelayed");
    }
    
	/// <summary>
	/// With no texture the cat picture applies. When pixel (5,5) equals `Color(1,1,1,0)`, it waits
	/// another frame and keeps the image only if pixel (505,163) also equals it. In every other
	/// case the cat picture applies.
	/// </summary>
	private IEnumerator ValidateSharePhotoDelayed()
	{
		yield return new WaitForEndOfFrame();
		if(resultsCompletePhotoFrame.mainTexture == null)
		{
			ApplyRandomCatPicture();
			yield break;
		}
		if(((Texture2D)resultsCompletePhotoFrame.mainTexture).GetPixel(5,5) == new Color(1,1,1,0))
		{
			yield return new WaitForEndOfFrame();
			if(((Texture2D)resultsCompletePhotoFrame.mainTexture).GetPixel(505, 163) == new Color(1,1,1,0))
			{
				yield break;
			}
			else
			{
				ApplyRandomCatPicture();	
			}
		}
		else
		{
			ApplyRandomCatPicture();
		}
	}
	
	private void ApplyRandomCatPicture()
	{
	}


	
	/// <summary>
	/// `zombiesKilled` restarts at 0 and the kill target switches to `zombiesToKill2` for the next
	/// approach. The nuke returns and its timer resumes, and the mission records the boss running
	/// away.
	/// </summary>
	public void OnBossEscaped()
	{
		this.isBossStage = false;
		action.ShowNukeButton();
		action.nukePauseTimer = false;
		BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
		BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill2;
		UpdateGameGui();
		ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Boss, ZombieRush.Action.RunAway, ZombieRush.Entity.Player, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(0));
	}
	
	public void UpdatePictureText()
	{
		// Fills the share caption from text held by `InitPlugins`.
		this.sharePictureLabel.text = InitPlugins.action.shareText_adress_from_web;
	}

	private void FlurryInit()
	{
        FlurryController.instance.Init();
	}
	
	private void FlurryClose()
	{
		// Ends the analytics session only when one is flagged, then clears the flag.
		if(!this._flurrySessionFlag)
			return;
		
		Prime31.FlurryAnalytics.onEndSession();
		this._flurrySessionFlag = false;

	}

	public void SendFlurryEvent(FlurryEventType eventType, string[] eventParams = null)
	{

	}
	
	/// <summary>
	/// Joins pairs as "key -&gt; value | ". Example: {score: 10} gives "score -&gt; 10 | "; an
	/// empty dictionary gives an empty string.
	/// </summary>
	private string FlurryParamsToString(Dictionary<string, string> flurryParameters){
		string result = string.Empty;
		foreach(KeyValuePair<string,string> kvp in flurryParameters)
		{
			result += kvp.Key + " -> " + kvp.Value + " | ";
		}
		return result;
	}

    #region Restart Level Methods

    /*
     *   RESTART LEVEL
     */

    public IEnumerator RestartLevel()
    {
        // Resets the loaded scene in place instead of reloading. It saves, clears boss and
        // obstacle state, resets the player, camera, boosts and combo, and steps `pr2` from 0.2 to
        // 1 while `LateUpdate` eases the bar. The intro phase is entered partway through. Two
        // final checks fall back to a full `load` when the reset looks incomplete.
        ParseBackend.instance.SaveData();
        ObstacleManager.instance.time = 0;
        StartBoost.instance.isEndGameByBoots = false;
        ObstacleManager.instance.CancelBossRound();

        //Destroy any boss animations and the final boss parent as well
        if (FinalBossController.action)
        {
            FinalBossController.action.StopLoughing();
            // The final boss's parent object is destroyed along with its animations.
            Destroy(FinalBossController.action.transform.parent.gameObject);
        }

        BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
        // The kill target returns to the map's initial value, undoing any `zombiesToKill2` set by
        // a boss escape.
        BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKillInit;
        ObstacleManager.instance.currentBossRound = 0;
        StartBoost.instance.ResetStartBosstRemote();
        CameraShake.action.gameObject.SetActive(true);
        UIRoot3D.SetActive(false);
        // Marks the restart so `LateUpdate` eases the bar toward `pr2`; it is cleared once the bar
        // is set to 1.
        isRestartingScene = true;
        preload.gameObject.SetActive(true);
        progress.value = 0f;
        preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_loadingammo, 0);
        MainGameManager.instance._gameWasStarted = false;
        ParseBackend.instance.SaveData();
        yield return new WaitForSeconds(.1f);

        yield return new WaitForSeconds(.1f);
        pr2 = .2f;

        finalPhotoFrame.gameObject.SetActive(false);
        StopCoroutine("FinalPhotoFrameAnimate");

        ObstacleManager.instance._ignoreFirstcoinPattern = true;

        ObstacleManager.instance.ResetPatterns();
        ObstacleManager.instance.gameObject.transform.position = Vector3.zero;
        ObstacleManager.instance.gameObject.transform.localEulerAngles = new Vector3(0, 90, 0);
        ObstacleManager.instance.RemoveCoinPatterns();
        ObstacleManager.instance.dt = 0;

        ObstacleManager.instance.Init(false);

        // Intro is entered before the nuke and combo are torn down, so the phase's HUD work
        // happens first.
        currentMenu = CurrentMenu.intro;
        UpdateGamePhase();
        DisableNukeTimer();
        HideNukeButton();
        StopCoroutine("NukeTimer");
        nukeTimer.fillAmount = 0;
        DisableComboMultiplier();
        yield return new WaitForSeconds(.1f);
        pr2 = .4f;

        //PlayerController Restart

        PlayerController.CONTROL = false;
        PlayerController.instance.transform.localPosition = Vector3.zero;
        PlayerController.instance.Start();
        PlayerController.instance.isInvencible = false;
        PlayerController.instance.activeInput = true;
        FollowMotionPath.instance.ResetTravelDistance();
        FollowMotionPath.instance.motionPath = null;
        FollowMotionPath.instance.uv = FollowMotionPath.instance.startPosition;
        PlayerController.instance.canJump = true;

        // Only the current character's scale is reset, since `players` is indexed by
        // `currentChar`.
        PlayerController.instance.players[Data.action.currentChar].transform.localScale = Vector3.one;


        yield return new WaitForSeconds(.1f);
        pr2 = .6f;
        DataReset();
        StopFadingScreen();
        yield return new WaitForSeconds(.1f);
        pr2 = .8f;
        ProceruralTown.instance.ReloadCityElements();
        yield return new WaitForSeconds(.1f);
        pr2 = .9f;

        startBoostTutorialGui.gameObject.SetActive(false);
        startBoostGui.gameObject.SetActive(false);
        StartBoost.isActivated = false;
        StartBoost.instance.ResetGUI();
        for (int i = 0; i < StartBoost.instance.boostVehicles.Length; i++)
        {
            StartBoost.instance.boostVehicles[i].SetActive(false);
        }
        Singleton<ComboMultiplierController>.Instance.isShieldEnabled = false;
        PlayerController.instance.speedFXComboGO.SetActive(false);
        PlayerController.instance.DropArmor();

        Singleton<ComboMultiplierController>.Instance.CancelComboPowerUp();
        Singleton<ComboMultiplierController>.Instance.UpdateComboEffects(false);
        Singleton<ComboMultiplierController>.Instance.UpdateScoreMultiplierUI();

        yield return new WaitForSeconds(.1f);
        pr2 = 1f;

        PlayerController.instance.CancelMagnet();
        PlayerController.instance.CancelRocketMode();
        PlayerController.instance.CancelSniperMode();
        PlayerController.instance.Cancel4BShotgunMode();
        PlayerController.instance.currentSide = 0;
        PlayerController.instance.shadow.Stop();
        PlayerController.instance.bloopShadow.localPosition = new Vector3(0, 0, 0);
        PlayerController.instance.isJumping = false;
        PlayerController.instance.isDoubleJumping = false;
        PlayerController.instance.isPhotoJumping = false;
        PlayerController.instance.isSliding = false;

        isGameLoading = false;

        SfxManager.action.PlayBGMByWorld();

        // Reattaches the camera to the parent cached in `OnGameLevelLoaded`, undoing the detach in
        // `FinishLvlDelay`, and restores its angle, field of view and idle animation.
        Camera.main.transform.parent = cameraParent;
        Camera.main.transform.localEulerAngles = new Vector3(10, 180, 180);
        Camera.main.fieldOfView = 100;
        Camera.main.animation.enabled = true;
        Camera.main.animation.Play("CameraIdle");

        PlayerController.instance.ForceStopSlide();

        progress.value = 1f;
        isRestartingScene = false;
        pr2 = 0f;
        PlayerController.instance.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(.1f);
        // Looks within 70 units of the obstacle manager for any collider other than the player
        // parts, collectors, ground or layer 31. Finding none means the restart left no obstacles,
        // so a full load runs instead.
        Collider[] hitColliders = Physics.OverlapSphere(ObstacleManager.instance.transform.position, 70);
        var i2 = 0;
        var needToRestart = true;
        while (i2 < hitColliders.Length)
        {
            if (hitColliders[i2].name != "Player" && hitColliders[i2].name != "PlayerController" && hitColliders[i2].name != "EyeBallCollector" && hitColliders[i2].name != "CoinCollector" && hitColliders[i2].name != "groundCollider" && (hitColliders[i2].gameObject.layer != 31))
            {
                needToRestart = false;
                Debug.Log((hitColliders[i2].name));
                break;
            }
            i2++;
        }
        if (needToRestart)
        {
            Debug.LogError("Emergency level restart");
            StartCoroutine(this.load());

            yield break;
        }

        // A position above 10 on any axis after the reset to zero also triggers a full load.
        if (ObstacleManager.instance.transform.position.x > 10 || ObstacleManager.instance.transform.position.y > 10 || ObstacleManager.instance.transform.position.z > 10)
        {
            StartCoroutine(this.load());
            Debug.LogError("Emergency level restart2");
            yield break;
        }
        preload.gameObject.SetActive(false);
        FlurryController.instance.SetupRunsTriggerEvents();
        if (FlurryController.instance.isFireRunsEvent)
        {
            if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY1.ToString()))
            {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY1.ToString());
            }
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY2.ToString()))
            {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY2.ToString());
            }
            else if (!FlurryController.instance.IsSetEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY3.ToString()))
            {
                FlurryController.instance.LogEvent(FlurryEventType.RUNS_HOME_EVENT_DISPLAY3.ToString());
            }
        }
    }
	
	// Counts the shop items the player can currently afford and updates the badge counters.
	public void UpdateNumberOfItemsUserCanBuy() {
		int totalCoins = Data.action.totalCoins;
		PowerUpIDs currentId;
		int counter = 0;
		ShopManager shopManager = ShopManager.action;
		Data data = Data.action;
		
		// Counting PowerUps
		for (int i = 0; i < shopManager.PUpsCards.Length; i++) {
            // Cards whose object is inactive are not counted.
            if (!shopManager.PUpsCards[i].gameObject.activeSelf)
                continue; 
			currentId = shopManager.PUpsCards[i].Id;
			// A locked power-up counts when its purchase price is affordable. An unlocked
			// upgradeable one counts by its next upgrade price, and a fully upgraded one is
			// skipped. A consumable counts by price, and ammo only if the pack fits under the cap.
			// Example: ammo 140 with a 20-round pack and cap 150 does not count.
			if (data.powerUps[currentId].isLocked) 
			{
				if (totalCoins >= data.powerUps[currentId].price)
				{
					counter++;
				}
			}
			else if (!data.powerUps[currentId].isPurchase) 
			{
				if (data.powerUps[currentId].level >= data.powerUps[currentId].upgradePrice.Length)
				{
					continue;
				}
				
				if (totalCoins >= data.powerUps[currentId].upgradePrice[data.powerUps[currentId].level])
				{
					counter++;
				}
			}
			else if (data.powerUps[currentId].isPurchase) 
			{
				if (totalCoins >= data.powerUps[currentId].price) {
					if (currentId == PowerUpIDs.ammo) 
					{
						if ((Data.action.ammo + Data.action.powerUps[currentId].amount <= Data.action.ammoCap))
						{
							counter++;
						}
					}
					else 
					{
                        counter++;
					}
				}
			}
		}
		
		// Each badge's parent hides when its count is zero.
		if (counter > 0)
		{
			this.counterPowerUps.transform.parent.gameObject.SetActive(true);
			this.counterPowerUps.text = counter.ToString();
		}
		else 
		{
			this.counterPowerUps.transform.parent.gameObject.SetActive(false);
		}
		
		counter = 0;
		// Counting Weapons
		for (int i = 0; i < shopManager.weaponsCards.Length; i++) 
		{
			// Weapons are read from `data.weapons` by card index, so both arrays are assumed to
			// line up. Only unlocked weapons below level 6 are counted by their next upgrade
			// price.
			if (data.weapons[i].isUnlocked && data.weapons[i].level < 6) 
			{
				if (totalCoins >= data.weapons[i].upgradePrice[data.weapons[i].level])
				{
					counter++;
				}
			}
		}
		
		if (counter > 0)
		{
			this.counterWeapons.transform.parent.gameObject.SetActive(true);
			this.counterWeapons.text = counter.ToString();
		}
		else 
		{
			this.counterWeapons.transform.parent.gameObject.SetActive(false);
		}
		
		counter = 0;
		// Counting Caracters
		for (int i = 0; i < data.chars.Length; i++) 
		{
			// Only the first two characters can add to the badge, and only while locked and
			// affordable.
			if ((!data.chars[i].isUnlocked && totalCoins >= data.chars[i].price) && i < 2)
			{
				counter++;
			}
		}
		
		if (counter > 0)
		{
			this.counterCaracters.transform.parent.gameObject.SetActive(true);
			this.counterCaracters.text = counter.ToString();
		}
		else 
		{
			this.counterCaracters.transform.parent.gameObject.SetActive(false);
		}
		
		counter = 0;
		// Counting IAP shop items
		for (int i = 0; i < IAP_Manager.action.buyableItems.Length; i++) 
		{
			// Real-money items are excluded; only items priced in coins are compared with the coin
			// total.
			if (!IAP_Manager.action.buyableItems[i].isIAP && totalCoins >= IAP_Manager.action.buyableItems[i].price)
			{
				counter++;
			}
		}
		
		if (counter > 0)
		{
			this.counterIIAP.transform.parent.gameObject.SetActive(true);
			this.counterIIAP.text = counter.ToString();
		}
		else 
		{
			this.counterIIAP.transform.parent.gameObject.SetActive(false);
		}
	}
    #endregion
}
