/*
 * Runs one scene-wide ad manager that puts AdMob banners and interstitials and Chartboost
 * interstitials and rewarded videos behind ShowInterstitial, ShowVideoReward and ShowBanner, with
 * Unity Ads as the last option in the dispatchers. Awake keeps the first instance in the static
 * field, and initialization subscribes to each enabled network and starts loading ads. The private
 * cache properties ask each network whether an ad is loaded, and the dispatchers pick the first
 * network that has one. A single visible flag shared by all networks blocks a second full-screen
 * ad; a network's close or click handler clears it, reports true to the caller's callback and
 * requests the next ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using ChartboostSDK;
using System;

public sealed class Adds : MonoBehaviour
{
   
    /// <summary>
    /// Set by the first Awake; later copies of the component destroy themselves, so callers reach
    /// the manager through this field.
    /// </summary>
    public static Adds instance;

    public bool lockScreen = false;

    [Header("Chartboost")]
    [SerializeField]
    private bool isUseChartboost = true;
    [SerializeField]
    private bool isChartboostAutoCache = false;
    [SerializeField]
    private bool isChartboostUseInterstitial = true;
    [SerializeField]
    private bool isChartboostUseVideoReward = true;

    [Header("UnityAds")]
    [SerializeField]
    private bool isUseUnityAds = true;
    [SerializeField]
    private string keyUnityAdsAndroid = string.Empty;
    [SerializeField]
    private string keyUnityAdsIOS = string.Empty;
    [SerializeField]
    private string keyUnityAdsInterstitial = string.Empty;
    [SerializeField]
    private string keyUnityAdsVideoReward = string.Empty;
    [SerializeField]
    private bool isUnityAdsUseInterstitial = true;
    [SerializeField]
    private bool isUnityAdsUseVideoReward = true;

    [Header("Admob")]
    [SerializeField]
    private bool isUseAdmob = true;
    [SerializeField]
    private string AdmobBannerUnitID_Android = string.Empty;
    [SerializeField]
    private string AdmobInterstitialUnitID_Android = string.Empty;
    [SerializeField]
    private string AdmobBannerUnitID_IOS = string.Empty;
    [SerializeField]
    private string AdmobInterstitialUnitID_IOS = string.Empty;
    [SerializeField]
    private bool isAdmobUseBanner = true;
    [SerializeField]
    private AdPosition admobBannerPosition = AdPosition.Bottom;
    [SerializeField]
    private bool admobBannerRandomType = false;
    [SerializeField]
    private bool isAdmobUseInterstitial = true;

    /// <summary>
    /// Size used when the next BannerView is built; RandomAdmobBanner may change it before
    /// SetupNewAdmobBanner creates the banner.
    /// </summary>
    private AdSize admobAdsSize = AdSize.SmartBanner;

    /// <summary>
    /// The init flags make each Init method run once and tell OnDestroy which networks need
    /// teardown.
    /// </summary>
    private bool initAdmob = false;
    private bool initChartboost = false;
    private bool initUnityAds = false;

    /// <summary>
    /// Each callback field holds the caller's callback during a showing, so the close or click
    /// handler can report the result after the ad finishes.
    /// </summary>
    private System.Action<bool> chartboostInterstitialCallback;
    private System.Action<bool> chartboostVideoRewardCallback;
   
    private System.Action<bool> unityAdsInterstitialCallback;
    private System.Action<bool> unityAdsVideoRewardCallback;

    private System.Action<bool> admobInterstitialCallback;
    private BannerView admobBanner;
    private InterstitialAd admobInterstitial;
    /// <summary>
    /// Set only by the banner's loaded event and cleared when the banner is destroyed; the property
    /// below also requires banners to be enabled.
    /// </summary>
    private bool _isAdmobBannerCache = false;
    /// <summary>
    /// Tracks whether Show has been called on the current banner, so repeated Show or Hide calls do
    /// nothing.
    /// </summary>
    private bool isAdmobBannerShowing = false;
    private bool isAdmobBannerCache
    {
        get
        {
            return _isAdmobBannerCache && isAdmobUseBanner;
        }
    }
    private bool isAdmobInterstitialCache
    {
        get
        {
            return (admobInterstitial != null && admobInterstitial.IsLoaded() && isAdmobUseInterstitial);
        }
    }
    /// <summary>
    /// Retry counters for load requests; a successful load resets them to zero, and
    /// CacheAdmobBanner and CacheAdmobInterstitial use them to end a chain of failed retries.
    /// </summary>
    private byte admobCacheBannerCount = 0;
    private byte admobCacheInterstitialCount = 0;

    private bool isChartboostInterstitialCache
    {
        get
        {
            return (Chartboost.hasInterstitial(CBLocation.Default) && isChartboostUseInterstitial);
        }
    }
    private bool isChartboostVideoRewardCache
    {
        get
        {
            return (Chartboost.hasRewardedVideo(CBLocation.Default) && isChartboostUseVideoReward);
        }
    }

    private bool isUnityAdsInterstitialCache
    {
        get
        {
            return false;
        }
    }
    private bool isUnityAdsVideoRewardCache
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Shared by all networks: set when any full-screen ad starts and cleared by the close or click
    /// handlers, so only one full-screen ad runs at a time.
    /// </summary>
    private bool _isAdsVisible = false;
    public bool isAdsVisible
    {
        get
        {
            return _isAdsVisible;
        }
    }

    public bool isInterstitialCached
    {
        get
        {
            return (isAdmobInterstitialCache || isChartboostInterstitialCache || isUnityAdsInterstitialCache);
        }
    }
    public bool isVideoRewardCached
    {
        get
        {
            return (isChartboostVideoRewardCache || isUnityAdsVideoRewardCache);
        }
    }
    public bool isBannerCached
    {
        get
        {
            return isAdmobBannerCache;
        }
    }

    /// <summary>
    /// Hooks for the game: OnBeforeAdsShow and OnAfterAdsShow bracket full-screen ads,
    /// OnVideoRewardSuccess receives Chartboost's reward amount, and OnBannerOpenned fires when the
    /// banner is opened.
    /// </summary>
    public System.Action OnBeforeAdsShow;
    public System.Action OnAfterAdsShow;
    public System.Action<int> OnVideoRewardSuccess;
    public System.Action OnBannerOpenned;

    private void Awake()
    {
        // Keeps the first instance; a duplicate destroys only this component, not its GameObject.
        if (instance == null)
        {
            instance = this;
            Initialize();
        }
        else
            DestroyObject(this);

    }

    /// <summary>
    /// Clears the init and visible flags, initializes each network, and then requests the ads that
    /// are not yet loaded.
    /// </summary>
    void Initialize()
    {
        initAdmob = initChartboost = initUnityAds = false;
        _isAdsVisible = false;

        InitAdmob();
        InitChartboost();
        InitUnityAds();


        FetchAds();
    }

    #region ADMOB

    public void InitAdmob()
    {
        if (!isUseAdmob)
            return;

        // Sets the flag before building any ads, so a second call cannot create and load duplicate
        // banners or interstitials.
        if (initAdmob)
            return;
        else
            initAdmob = true;

        if (isAdmobUseBanner)
        {
			SetupNewAdmobBanner();
			CacheAdmobBanner();
        }

        if (isAdmobUseInterstitial)
        {
            SetupNewAdmobInterstitial();
            CacheAdmobInterstitial();
        }
    }

    public void SetupNewAdmobBanner()
    {
        if (!isUseAdmob)
            return;

        if (!isAdmobUseBanner)
            return;

        // Destroying the old banner unsubscribes its handlers and clears the cached flag, so a
        // stale banner cannot report a load for the new one.
        if (admobBanner != null)
            DestroyAdmobBanner();

        // With random type on, picks either SmartBanner or MediumRectangle, each with equal odds,
        // for this banner.
        if (admobBannerRandomType) RandomAdmobBanner(AdSize.SmartBanner, AdSize.MediumRectangle);

        // The banner is built with the unit ID of the platform it runs on.
        admobBanner = new BannerView(Application.platform == RuntimePlatform.IPhonePlayer ? AdmobBannerUnitID_IOS : AdmobBannerUnitID_Android, admobAdsSize, admobBannerPosition);
        admobBanner.AdLoaded += AdmobBannerCached;
        admobBanner.AdFailedToLoad += AdmobBannerCacheFailed;
        admobBanner.AdOpened += AdmobBannerOpenned;
        admobBanner.AdClosed += AdmobBannerClosed;
    }
    public void SetupNewAdmobInterstitial()
    {
        if (!isUseAdmob)
            return;

        if (!isAdmobUseInterstitial)
            return;

        if (admobInterstitial != null)
            DestroyAdmobInterstitial();

        admobInterstitial = new InterstitialAd(Application.platform == RuntimePlatform.IPhonePlayer ? AdmobInterstitialUnitID_IOS : AdmobInterstitialUnitID_Android);
        admobInterstitial.AdLoaded += AdmobInterstitialCached;
        admobInterstitial.AdFailedToLoad += AdmobInterstitialCacheFailed;
        admobInterstitial.AdOpened += AdmobInterstitialOpenned;
        admobInterstitial.AdClosed += AdmobInterstitialClosed;

    }

    /// <summary>
    /// Builds a fresh banner and requests a load; the banner only counts as cached once its loaded
    /// event fires.
    /// </summary>
    public void FetchAdmobBanner()
    {
        if (!isUseAdmob) return;
        if (!isAdmobUseBanner) return;
        SetupNewAdmobBanner();
        CacheAdmobBanner();
    }
    /// <summary>
    /// Replaces the current interstitial with a new one and starts loading it;
    /// AdmobInterstitialClosed uses this after each showing.
    /// </summary>
    public void FetchAdmobInterstitial()
    {
        if (!isUseAdmob) return;
        if (!isAdmobUseInterstitial) return;
        SetupNewAdmobInterstitial();
        CacheAdmobInterstitial();
    }

    public void DestroyAdmobBanner()
    {
        if (!isUseAdmob) return;
        if (!isAdmobUseBanner) return;
        admobBanner.AdLoaded -= AdmobBannerCached;
        admobBanner.AdFailedToLoad -= AdmobBannerCacheFailed;
        admobBanner.AdOpened -= AdmobBannerOpenned;
        admobBanner.AdClosed -= AdmobBannerClosed;
        admobBanner.Destroy();
        admobBanner = null;
        _isAdmobBannerCache = false;
    }
    public void DestroyAdmobInterstitial()
    {
        if (!isUseAdmob) return;
        if (!isAdmobUseInterstitial) return;
        admobInterstitial.AdLoaded -= AdmobInterstitialCached;
        admobInterstitial.AdFailedToLoad -= AdmobInterstitialCacheFailed;
        admobInterstitial.AdOpened -= AdmobInterstitialOpenned;
        admobInterstitial.AdClosed -= AdmobInterstitialClosed;
        admobInterstitial.Destroy();
        admobInterstitial = null;
    }
    public void RandomAdmobBanner()
    {
        // The integer overload of Random.Range excludes its upper bound, so this yields 0 to 4,
        // and each value maps to one of the five sizes.
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                admobAdsSize = AdSize.Banner;
                break;
            case 1:
                admobAdsSize = AdSize.LargeBanner;
                break;
            case 2:
                admobAdsSize = AdSize.MediumRectangle;
                break;
            case 3:
                admobAdsSize = AdSize.IABBanner;
                break;
            case 4:
                admobAdsSize = AdSize.Leaderboard;
                break;
            default:
                admobAdsSize = AdSize.SmartBanner;
                break;
        }
    }
    public void RandomAdmobBanner(params AdSize[] adsize)
    {
        // Picks an index from 0 to Length - 1 with equal odds; for example, two sizes give index 0
        // or 1.
        admobAdsSize = adsize[UnityEngine.Random.Range(0, adsize.Length)];
    }

    /// <summary>
    /// Call this function to cache admob banner
    /// </summary>
    void CacheAdmobBanner()
    {
        if (!isAdmobUseBanner)
            return;

        if (isAdmobBannerCache)
            return;

        // Allows four load requests in a row. Tracing a run of failures: the count goes 0→1, 1→2,
        // 2→3 and 3→4 with a request each time, then the next failure sees 4, resets it to 0 and
        // stops the retry chain.
        if (admobCacheBannerCount > 3)
        {
            admobCacheBannerCount = 0;
            return;
        }
        else
        {
            admobCacheBannerCount++;
        }


        AdRequest request = new AdRequest.Builder().Build();
        admobBanner.LoadAd(request);
    }

    /// <summary>
    /// Call this function to cache admob interstitial
    /// </summary>
    void CacheAdmobInterstitial()
    {
        if (!isAdmobUseInterstitial)
            return;

        if (isAdmobInterstitialCache)
            return;

        // Same limit as the banner: at most four requests in a row before the count resets and
        // retrying stops until another caller asks again.
        if (admobCacheInterstitialCount > 3)
        {
            admobCacheInterstitialCount = 0;
            return;
        }
        else
        {
            admobCacheInterstitialCount++;
        }


        AdRequest request = new AdRequest.Builder().Build();
        admobInterstitial.LoadAd(request);
    }

    /// <summary>
    /// Call this function to show admob banner
    /// </summary>
    public void ShowAdmobBanner()
    {
        // Does not check isUseAdmob; ShowBanner checks it before calling this.
        if (!isAdmobUseBanner)
            return;
        if (isAdmobBannerShowing) return;

        if (isAdmobBannerCache)
        {
            admobBanner.Show();
            isAdmobBannerShowing = true;
        }
        else
        {
            // With no banner loaded, this call starts a load and shows nothing; a later call shows
            // the banner once it is cached.
            CacheAdmobBanner();
        }
    }

    /// <summary>
    /// Call this function to hide admob banner
    /// </summary>
    public void HideAdmobBanner(bool fetchAfterHide)
    {
        if (!isAdmobUseBanner)
            return;

        if (!isAdmobBannerShowing)
            return;

        // With fetchAfterHide, the hidden banner is destroyed and a new one starts loading, so
        // isBannerCached stays false until that load finishes.
        if (isAdmobBannerCache)
        {
            admobBanner.Hide();
            isAdmobBannerShowing = false;
            if (fetchAfterHide) FetchAdmobBanner();
        }
    }

    /// <summary>
    /// Call this function to show admob interstitial
    /// </summary>
    public void ShowAdmobInterstitial(System.Action<bool> callback)
    {
        if (!isAdmobUseInterstitial)
        {
            callback(false);
            return;
        }

        // Another network's full-screen ad is up, so the caller gets false at once.
        if (isAdsVisible)
        {
            callback(false);
            return;
        }

        if (isAdmobInterstitialCache)
        {
            // Stored before Show so AdmobInterstitialClosed can report true after the user closes
            // the ad.
            admobInterstitialCallback = callback;
            admobInterstitial.Show();

            if (OnBeforeAdsShow != null)
                OnBeforeAdsShow.Invoke();

            _isAdsVisible = true;
        }
        else
        {
            // Reports failure right away and starts a load for a later request.
            callback(false);
            CacheAdmobInterstitial();
        }
    }

    /// <summary>
    /// A successful load resets the retry count and hides the banner, so it stays hidden until
    /// ShowAdmobBanner calls Show.
    /// </summary>
    void AdmobBannerCached(object obj, System.EventArgs arg)
    {
        admobCacheBannerCount = 0;
        _isAdmobBannerCache = true;
        admobBanner.Hide();
    }
    /// <summary>
    /// Each failure retries through CacheAdmobBanner, which ends the chain after four requests in a
    /// row.
    /// </summary>
    void AdmobBannerCacheFailed(object obj, System.EventArgs arg)
    {
        CacheAdmobBanner();
    }
    void AdmobBannerOpenned(object obj, System.EventArgs arg)
    {
        if (OnBannerOpenned != null) OnBannerOpenned();
    }
    void AdmobBannerClosed(object obj, System.EventArgs arg)
    {
    }

    void AdmobInterstitialCached(object obj, System.EventArgs arg)
    {
        admobCacheInterstitialCount = 0;
    }
    void AdmobInterstitialCacheFailed(object obj, System.EventArgs arg)
    {
        CacheAdmobInterstitial();
    }
    void AdmobInterstitialOpenned(object obj, System.EventArgs arg)
    {
    }
    /// <summary>
    /// Starts loading the next interstitial, clears the visible flag so other ads can run, and then
    /// tells the game and the caller that the showing ended.
    /// </summary>
    void AdmobInterstitialClosed(object obj, System.EventArgs arg)
    {
        FetchAdmobInterstitial();
        _isAdsVisible = false;

        if (OnAfterAdsShow != null)
            OnAfterAdsShow.Invoke();

        if (admobInterstitialCallback != null)
            admobInterstitialCallback.Invoke(true);
    }
    #endregion

    #region Chartboost

    void InitChartboost()
    {
 
        // Does nothing if Chartboost is off or already initialized; the flag also tells OnDestroy
        // to unsubscribe these static events.
        if (!isUseChartboost)
            return;
        if (initChartboost)
            return;

        initChartboost = true;
        //subscribe to cache ads

        #region Unity
        Chartboost.didCloseInterstitial += OnChartboostInterstitialClose;
		Chartboost.didClickInterstitial += OnChartboostInterstitialClick;
		Chartboost.didCloseRewardedVideo += OnChartboostVideoRewardClose;
		Chartboost.didClickRewardedVideo += OnChartboostVideoRewardClick;
        Chartboost.didCompleteRewardedVideo += OnChartboostVideoRewardComplete;
        // When auto cache is off, this class requests each ad itself through the cache methods.
        Chartboost.setAutoCacheAds(isChartboostAutoCache);
        #endregion

    }

    public void CacheChartboostInterstitial()
    {
        if (!isChartboostUseInterstitial)
            return;

        // Skips the request if an interstitial is already loaded for the default location.
        if (isChartboostInterstitialCache)
            return;

        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    public void CacheChartboostVideoReward()
    {
		Debug.Log("Caching Chartboost Video Reward");

        if (!isChartboostUseVideoReward)
            return;

        if (isChartboostVideoRewardCache)
            return;

        Chartboost.cacheRewardedVideo(CBLocation.Default);

    }

    public void ShowChartboostInterstitial(System.Action<bool> callback)
    {
        if (!isChartboostUseInterstitial)
        {
            callback(false);
            return;
        }

        if (isAdsVisible)
        {
            callback(false);
            return;
        }

        // Sets the visible flag and fires OnBeforeAdsShow before asking Chartboost to show, so the
        // game is prepared before the ad appears.
        if (isChartboostInterstitialCache)
        {
            chartboostInterstitialCallback = callback;
            _isAdsVisible = true;

            if (OnBeforeAdsShow != null)
                OnBeforeAdsShow.Invoke();

            Chartboost.showInterstitial(CBLocation.Default);

        }
        else
        {
            callback(false);
            CacheChartboostInterstitial();
        }
    }
    public void ShowChartboostVideoReward(System.Action<bool> callback)
    {
        if (!isChartboostUseVideoReward)
        {
            callback(false);
            return;
        }

        if (isAdsVisible)
        {
            callback(false);
            return;
        }

        if (isChartboostVideoRewardCache)
        {
            // Kept until the close or click handler reports true and requests the next video.
            chartboostVideoRewardCallback = callback;

            _isAdsVisible = true;
            
            if (OnBeforeAdsShow != null)
                OnBeforeAdsShow.Invoke();

            Chartboost.showRewardedVideo(CBLocation.Default);

        }
        else
        {
            callback(false);
            CacheChartboostVideoReward();
        }
    }

	/// <summary>
	/// Always clears the visible flag; the result is reported only if a click has not already
	/// reported it and nulled the callback.
	/// </summary>
	void OnChartboostInterstitialClose(CBLocation location)
	{
        //set flag
        _isAdsVisible = false;

        // A click before the close has already reported this showing.
        if (chartboostInterstitialCallback == null)
            return;
        
        if (OnAfterAdsShow != null)
            OnAfterAdsShow.Invoke();

		chartboostInterstitialCallback.Invoke(true);

        // Requests the next interstitial after the caller has been told.
        CacheChartboostInterstitial();
    }

    /// <summary>
    /// Clears the lock screen flag and the visible flag before reporting, so the game is usable
    /// again when the callback runs.
    /// </summary>
    void OnChartboostVideoRewardClose(CBLocation location)
    {
        lockScreen = false;

        //set flag
        _isAdsVisible = false;

        // A click before the close has already reported this showing.
        if (chartboostVideoRewardCallback == null)
            return;
        
        if (OnAfterAdsShow != null)
            OnAfterAdsShow.Invoke();

        chartboostVideoRewardCallback.Invoke(true);

        CacheChartboostVideoReward();
    }

    /// <summary>
    /// A click is treated as a finished showing and reports true once; a later close event only
    /// clears the visible flag.
    /// </summary>
    void OnChartboostInterstitialClick(CBLocation location)
	{
        //set flag
        _isAdsVisible = false;
        
        if (OnAfterAdsShow != null)
            OnAfterAdsShow.Invoke();

		//assume showed callback if click on ads
		if(chartboostInterstitialCallback != null)
			chartboostInterstitialCallback.Invoke(true);
		// Nulling the callback makes the following close handler return after clearing the visible
		// flag, so the caller hears true once.
		chartboostInterstitialCallback = null;

        CacheChartboostInterstitial();
    }

    /// <summary>
    /// Unlike the interstitial click, this leaves the visible flag set; the close handler clears it
    /// when the video closes.
    /// </summary>
    void OnChartboostVideoRewardClick(CBLocation location)
    {
        if (OnAfterAdsShow != null)
            OnAfterAdsShow.Invoke();

        //assume showed callback if click on ads
        if (chartboostVideoRewardCallback != null)
            chartboostVideoRewardCallback.Invoke(true);
        chartboostVideoRewardCallback = null;

        CacheChartboostVideoReward();
    }

    /// <summary>
    /// Chartboost reports a finished video with an amount, which goes to the game separately from
    /// the show callback.
    /// </summary>
    void OnChartboostVideoRewardComplete(CBLocation location, int reward)
    {
        if (OnVideoRewardSuccess != null)
            OnVideoRewardSuccess.Invoke(reward);
    }

    #endregion

    #region UnityAds
    
    public void InitUnityAds()
    {
        
    }
 
    public void ShowUnityAdsInterstitial(System.Action<bool> callback)
    {
    }
    public void ShowUnityAdsVideoReward(System.Action<bool> callback)
    {
    }
    void UnityAdsInterstitialCallback()
    {
    }

    void UnityAdsVideoRewardCallback()
    {
    }

    #endregion

    /// <summary>
    /// Tries AdMob first, then Chartboost, then Unity Ads, using the first one with a loaded
    /// interstitial. If an ad is already visible, it returns without invoking the callback.
    /// </summary>
    public void ShowInterstitial(System.Action<bool> callback)
    {
        if (isAdsVisible)
            return;

        if (isUseAdmob && isAdmobInterstitialCache)
        {
            ShowAdmobInterstitial(callback);
        }
        else if (isUseChartboost && isChartboostInterstitialCache)
        {
            ShowChartboostInterstitial(callback);
        }
        else if (isUseUnityAds && isUnityAdsInterstitialCache)
        {
            ShowUnityAdsInterstitial(callback);
        }
        else
        {
            callback(false);
        }
    }
    /// <summary>
    /// Tries Chartboost, then Unity Ads; AdMob is not used for rewarded video here. If an ad is
    /// already visible, it returns without invoking the callback.
    /// </summary>
    public void ShowVideoReward(System.Action<bool> callback)
    {

        if (isAdsVisible)
        {
            return;
        }

        // check chartboost first
        if (isUseChartboost && isChartboostVideoRewardCache)
        {
            ShowChartboostVideoReward(callback);
        }
        else if (isUseUnityAds && isUnityAdsVideoRewardCache)
        {
            ShowUnityAdsVideoReward(callback);
        }
        else
        {
            callback(false);
        }
    }

    public void ShowBanner()
    {
        if (isUseAdmob && isAdmobUseBanner)
        {
            ShowAdmobBanner();
        }
    }
    /// <summary>
    /// Passing true hides the banner and then replaces it with a newly loading one.
    /// </summary>
    public void HideBanner(bool fetchNewBannerAfterHide = false){
        if (isUseAdmob && isAdmobUseBanner)
        {
            HideAdmobBanner(fetchNewBannerAfterHide);
        }
    }

    //Auto cache ads at scene start
    public void FetchAds()
    {
        // Requests only the ads that are enabled and not already loaded, so calling this again
        // does not repeat loads that have finished.
        if (isUseChartboost)
        {
            if (isChartboostUseInterstitial && !isChartboostInterstitialCache)
            {
                CacheChartboostInterstitial();
            }

            if (isChartboostUseVideoReward && !isChartboostVideoRewardCache)
            {
                CacheChartboostVideoReward();
            }
        }

        if (isUseAdmob && isAdmobUseInterstitial && !isAdmobInterstitialCache)
        {
            FetchAdmobInterstitial();
        }
    }

    /// <summary>
    /// The Chartboost events are static and hold references to this instance; removing the handlers
    /// keeps them from running on a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        //Auto unsubscribe chartboost cache instance callback
        if (initChartboost)
        {
            Chartboost.didCloseInterstitial -= OnChartboostInterstitialClose;
            Chartboost.didClickInterstitial -= OnChartboostInterstitialClick;
            Chartboost.didCloseRewardedVideo -= OnChartboostVideoRewardClose;
            Chartboost.didClickRewardedVideo -= OnChartboostVideoRewardClick;
            Chartboost.didCompleteRewardedVideo -= OnChartboostVideoRewardComplete;
            initChartboost = false;
        }

        if (initUnityAds)
        {
            initUnityAds = false;

           
        }

        //Auto destroy admob instance
        if (initAdmob)
        {
            // AdMob ads are destroyed only if InitAdmob ran, since before that no banner or
            // interstitial objects exist.
            if (isAdmobUseBanner)
                DestroyAdmobBanner();
            if (isAdmobUseInterstitial)
                DestroyAdmobInterstitial();
        }
    }
}
