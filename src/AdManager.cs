/*
 * Puts several ad networks (Unity Ads, AdColony, an AdMob interstitial and AppLovin rewarded
 * interstitials) behind one availability check and one show call. Awake sets the static Instance
 * and runs Init, which fetches a server list of network names and configures and preloads each
 * SDK. The order of that list decides which ready network ShowAd uses first. Callers choose the
 * reward before showing, either by setting a reward flag or by setting carId for the free-car
 * playlist. SDK callbacks only raise addwatched or adSkiped, and Update turns those into rewards,
 * dialogs and a reload on a later frame. Static flags decide which networks and placements are
 * active.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Of the static entry points, only isVideoAdAvailable checks it for null; the
    /// others assume Awake has already run.
    /// </summary>
    public static AdManager Instance = null;

    void Awake()
    {
        // This must come before Init, because Init subscribes Instance's handlers to the AdColony
        // events.
        Instance = this;
        Init();
    }

    /// <summary>
    /// Gates ShowPlayGameAd.
    /// </summary>
    public static bool EntryAdEnabled = false;
    /// <summary>
    /// Gates ShouldShowAds.
    /// </summary>
    public static bool BannerAdEnabled = false;
    /// <summary>
    /// Gates ShouldShowPMBannerAds.
    /// </summary>
    public static bool PMBannerAdEnabled = false;
    /// <summary>
    /// Master switch checked by ShouldShowAds, ShouldShowPMBannerAds, ShowPlayGameAd and
    /// ShowGameExitAd.
    /// </summary>
    public static bool IsAdsEnabled = false;
    /// <summary>
    /// When set, every loaded level resets VideoAdCount, which allows one more entry or exit ad.
    /// </summary>
    public static bool AdAsEntryFee = false;
    /// <summary>
    /// Gates ShowGameExitAd.
    /// </summary>
    public static bool AdsForGameExit = false;
    /// <summary>
    /// While false, isUnityAdsAvailable returns false, so "UnityAds" entries in adList are passed
    /// over.
    /// </summary>
    public static bool UnityAdsEnabled = false;
    /// <summary>
    /// Read only by OnGUI_mm, where it shows the AdColony button.
    /// </summary>
    public static bool AdColonyAds = false;
    public static bool FlurryAdsEnabled = false;
    public static bool ChartboostAds = false;
    public static bool TapjoyAds = false;
    public static bool InMobiAds = false;
    /// <summary>
    /// RefreshAds reloads the AdMob interstitial only when this is set; Init loads it once whatever
    /// its value.
    /// </summary>
    public static bool AdmobAds = false;
    public static bool SupersonicAdsEnabled = false;

    public bool showdebuggui = false;

    /// <summary>
    /// The three reward flags are set by the Show*RewardAd methods before an ad starts.
    /// onVideoAdCompleted passes them to GameData.VideoAdWatched, and Update clears them after
    /// either a completed or a skipped ad.
    /// </summary>
    private bool nosReward = false;
    private bool fuelReward = false;
    private bool coinsReward = false;
    
    /// <summary>
    /// An AdMob interstitial counts as watched only if more than this many seconds pass between
    /// open and close. For example, closing after 8 s is a skip and closing after 12 s is a view.
    /// </summary>
    public static float MinAdDuration = 10.0f;

    /// <summary>
    /// Entry and exit ads play only while this is 0, and it increases only when an ad actually
    /// starts, so one such ad plays until the next reset.
    /// </summary>
    public static int VideoAdCount = 0;
    public static int CoinsPerVideoAd = 25;
    public static int MaxCoinAdsPerDay = 5;
    /// <summary>
    /// When set, the persistent PlayerPrefs key "FirstTimeNoAd" holds back entry ads until it is
    /// nonzero and stops exit ads once it is nonzero; ShowGameExitAd sets it.
    /// </summary>
    public static bool FirstTimeNoAdEnabled = false;

    Dictionary <AdPosition, bool> isBannerAdAvailable = new Dictionary<AdPosition, bool>();

    /// <summary>
    /// These IDs are read from ConfigFile once, when the class is first used.
    /// </summary>
    private static string UnityAdsGameId = ConfigFile.UnityAdsGameId;
    private static string AdmobUnitId = ConfigFile.AdmobUnitId;
    private static string AdmobBannerId = ConfigFile.AdmobBannerId;
    /// <summary>
    /// Unity Ads placement used both for the readiness check and for Show.
    /// </summary>
    static string zoneID = ConfigFile.UnityZoneID;

    private static string AdColonyAppID = ConfigFile.AdColonyAppId;
    private static string AdColonyZoneId = ConfigFile.AdColonyZoneId;
    
    /// <summary>
    /// Created and first loaded in Init. RefreshAds reloads it and rebuilds it if it is null.
    /// </summary>
    private InterstitialAd adMobInterstitial;
    private Dictionary <AdPosition, BannerView> adMobBannerAd = new Dictionary<AdPosition, BannerView>();
    
    /// <summary>
    /// Stamped when an AdMob ad opens and compared with the time at close.
    /// </summary>
    private DateTime adStartTime;

    /// <summary>
    /// Network names in priority order, from the server. While this is null, no ad counts as
    /// available and none is shown. Only "UnityAds", "AdColony", "AdMob" and "Applovin" are
    /// recognised; other names are skipped.
    /// </summary>
    public string[] adList = null;

    /// <summary>
    /// Car whose free-car playlist is running. When empty, a completed ad pays the nose, fuel or
    /// coins reward instead.
    /// </summary>
    string carId = string.Empty;
    /// <summary>
    /// Network whose callback reported completion. It is handed to onVideoAdCompleted and then
    /// cleared in Update.
    /// </summary>
    string adNetwork = string.Empty;
    /// <summary>
    /// Both flags are written by SDK callbacks and consumed by Update.
    /// </summary>
    private bool addwatched = false;
    private bool adSkiped = false;
    private float elapsed;
    private bool hide;
    /// <summary>
    /// Latest AdColony interstitial from OnRequestInterstitial. It counts as ready when it is
    /// non-null and not expired, and OnRewardGranted clears it and requests the next one.
    /// </summary>
    private AdColony.InterstitialAd _ad;

    void OnEnable()
    {
        UnityEngine.Debug.Log("AdManager OnEnable");
        // Paired with the removal in OnDisable, so the handler does not stay on GameData.Current
        // while this component is disabled.
        GameData.Current.OnPostGameDataReturn += OnPostGameDataReturn;
    }

    void OnDisable()
    {
        UnityEngine.Debug.Log("AdManager OnDisable");
        GameData.Current.OnPostGameDataReturn -= OnPostGameDataReturn;
    }

    void OnDestroy()
    {
        // Detaches the AdColony handlers that Init attached, so the SDK stops calling into this
        // object.
        AdColony.Ads.OnOpened -= Instance.OnOpened;
        AdColony.Ads.OnClosed -= Instance.OnClosed;
        AdColony.Ads.OnRequestInterstitial -= Instance.OnRequestInterstitial;
        AdColony.Ads.OnExpiring -= Instance.OnExpiring;
        AdColony.Ads.OnRewardGranted -= Instance.OnRewardGranted;

        // Handlers come off before Destroy, so no AdMob callback reaches this object afterwards.
        if(adMobInterstitial != null)
        {   
            adMobInterstitial.OnAdOpening -= AdmobAdOpened;
            adMobInterstitial.OnAdClosed -= AdmobAdClosed;
            adMobInterstitial.OnAdFailedToLoad -= AdmobAdFailedToLoad;
            adMobInterstitial.Destroy();
            adMobInterstitial = null;
        }
    }

    void OnPostGameDataReturn(object self, object data)
    {
    }

    void OnLevelWasLoaded(int level)
    {
        if(AdAsEntryFee)
        {
            VideoAdCount = 0;
        }
    }
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            UnityEngine.Debug.Log("AdManager app pause");
        }
        else
        {
            UnityEngine.Debug.Log("AdManager app Resume");
        }
    }

    /// <summary>
    /// SDK callbacks only set addwatched or adSkiped (an AdColony ad without reward also resumes
    /// the music). Rewards and dialogs are handled here, one frame later, on the main thread.
    /// </summary>
    void Update()
    {
        if(addwatched)
        {
            UnityEngine.Debug.Log(string.Format("AdManager addwatched Update Callback: {0}",adNetwork));
            // The reward runs before the flags are cleared, because onVideoAdCompleted reads
            // nosReward, fuelReward and coinsReward.
            onVideoAdCompleted(true, adNetwork);
            addwatched = false;
            nosReward = false;  
            fuelReward = false;
            coinsReward = false;
            adNetwork = string.Empty;
            // Reloads only the AdMob interstitial. AdColony and AppLovin request their next ads
            // from their own callbacks.
            RefreshAds();
        }
        if(adSkiped)
        {
            UnityEngine.Debug.Log(string.Format("AdManager adSkiped Update Callback: {0}",adNetwork));
            adSkiped = false;
            nosReward = false;  
            fuelReward = false;
            coinsReward = false;
            // The ad paused the music, and onVideoAdCompleted, which resumes it, is not called here.
            if(SoundManager.Instance != null)
            {
                SoundManager.Instance.Resume();
            }
            // Shows the ShowDontSkipVideoAd dialog instead of granting a reward.
            GameObject dialog = GuiManager.ShowDontSkipVideoAd();
            GuiManager.SetGui(dialog, string.Empty);
            RefreshAds();
        }
    }

     /// <summary>
     /// Sends userID and bundle and expects a JSON array of strings. On an error adList keeps its
     /// previous value, which is null at start, and the error is only logged.
     /// </summary>
     IEnumerator GetServerAdConfig()
            {
                WWWForm form = new WWWForm();
                form.AddField("userID", ConfigFile.UserId);
                form.AddField("bundle",  GameConfig.bundleIdentifier);

                WWW www = 
                RequestManager.Get(ConfigFile.AD_PRIORITY_URL, form);

                yield return www;
                
                if (string.IsNullOrEmpty(www.error))
                {
                        adList = LitJson.JsonMapper.ToObject<string[]>(www.text);                          
                }
                else
                {
                        UnityEngine.Debug.LogError("GetServerAdConfig : "+www.error);
                }
            }

    /// <summary>
    /// Order of work: start the ad-list request (its answer comes later, so until then nothing is
    /// available), initialise Unity Ads, configure AdColony (its OnConfiguration callback requests
    /// the first interstitial), load AdMob, initialise AppLovin, then schedule RefreshAds.
    /// </summary>
    public void Init()
    {
        StartCoroutine(GetServerAdConfig());

        UnityEngine.Debug.Log("AdManager Init start");

        if (UnityEngine.Advertisements.Advertisement.isSupported)
        {
            UnityEngine.Advertisements.Advertisement.allowPrecache = true;
            UnityEngine.Advertisements.Advertisement.Initialize (UnityAdsGameId);
        }
        else
        {
            UnityEngine.Debug.Log ("Platform not supported");
        }

        AdColony.Ads.OnConfigurationCompleted += Instance.OnConfiguration;
        AdColony.Ads.OnOpened += Instance.OnOpened;
        AdColony.Ads.OnClosed += Instance.OnClosed;
        AdColony.Ads.OnRequestInterstitial += Instance.OnRequestInterstitial;
        AdColony.Ads.OnExpiring += Instance.OnExpiring;
        AdColony.Ads.OnRewardGranted += Instance.OnRewardGranted;

        AdColony.AppOptions options = new AdColony.AppOptions();
        // Colons are stripped from the user ID, the same as the gamerSid sent with Unity Ads.
        options.UserId = ConfigFile.UserId.Replace(":",string.Empty);
        options.AdOrientation = (AdColony.AdOrientationType.AdColonyOrientationLandscape);  
        string[] zoneIds = {AdColonyZoneId};
        AdColony.Ads.Configure (AdColonyAppID, options, zoneIds);
        UnityEngine.Debug.Log (string.Format("appoptions {0} zoneId {1} appid {2}",
                                             options.ToJsonString(), (zoneIds[0]), AdColonyAppID));

        Dictionary<string, string> customParams = new Dictionary<string, string>();

        //AdMob init           
        UnityEngine.Debug.Log("AdManager Init AdMob");
        // AdmobAdOpened and AdmobAdClosed depend on TimerUtil.RunOnGameThread, so TimerUtil is set
        // up before the interstitial exists.
        TimerUtil.Init();
        GoogleMobileAds.Api.MobileAds.Initialize(ConfigFile.AdMobAppId);

        adMobInterstitial = new InterstitialAd(AdmobUnitId);
        
        adMobInterstitial.OnAdOpening += AdmobAdOpened;
        adMobInterstitial.OnAdClosed += AdmobAdClosed;
        adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;         

        AdRequest request = new AdRequest.Builder().Build();
        adMobInterstitial.LoadAd(request);

        LoadBannerAd(AdPosition.Top);
        LoadBannerAd(AdPosition.Bottom);

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        // AppLovin events are sent to the GameObject with this name, and onAppLovinEventReceived
        // handles them.
        AppLovin.SetUnityAdListener(gameObject.name);
        AppLovin.InitializeSdk();
        // Preloads the first rewarded interstitial. Later ones are loaded after the HIDDENREWARDED
        // event.
        AppLovin.LoadRewardedInterstitial();

        UnityEngine.Debug.Log ("AdManager -> Init finished");

        // After 3 s this reloads the AdMob interstitial, but only if AdmobAds is set by then.
        Invoke("RefreshAds", 3.0f);
    }

    void RefreshAds()
    {
        
        if (AdmobAds)
        {
            if(adMobInterstitial == null)
            {
                adMobInterstitial = new InterstitialAd(AdmobUnitId);
                adMobInterstitial.OnAdOpening += AdmobAdOpened;
                adMobInterstitial.OnAdClosed += AdmobAdClosed;
                adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;  
            }               
            AdRequest request = new AdRequest.Builder().Build();
            adMobInterstitial.LoadAd(request);
        }
    }

    /// <summary>
    /// Clears carId, so the next completed ad is treated as a nose, fuel or coins reward.
    /// </summary>
    public void Reset()
    {
        carId = string.Empty;
    }

    /// <summary>
    /// Returns false when no AdManager has woken.
    /// </summary>
    public static bool isVideoAdAvailable()
    {

            if (Instance == null)
                return false;
            return Instance._IsVideoAdAvailable();
    }

    /// <summary>
    /// Walks adList in order and returns true at the first ready network, using the same readiness
    /// tests as ShowAd. For example, with adList ["AdMob","UnityAds"], AdMob not loaded and Unity
    /// ready, the result is true through UnityAds.
    /// </summary>
    bool _IsVideoAdAvailable()
    {
        if (adList == null)
            return false;

        for (int i=0; i<adList.Length; i++)
        {
            switch(adList[i])
            {

                case "UnityAds":
                if (isUnityAdsAvailable())
                {
                    return true;
                }
                break;
                
                case "AdColony":
                if (_ad != null && !_ad.Expired)
                {
                    return true;
                }
                break;

                case "AdMob":
                if (Instance != null && Instance.adMobInterstitial != null && Instance.adMobInterstitial.IsLoaded())
                {
                    return true;
                }                
                break;

                case "Applovin":
                if (AppLovin.IsIncentInterstitialReady())
                {                       
                    return true;
                }
                break;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Same walk as _IsVideoAdAvailable, but it starts the first ready network and returns true. It
    /// returns false if adList is null or nothing is ready. A repeated name in the list has no
    /// effect, because the first hit returns.
    /// </summary>
    bool ShowAd()
    {
        if (adList == null)
            return false;

        for (int i=0; i<adList.Length; i++)
        {
            switch(adList[i])
            {
                
                case "UnityAds":
                if (isUnityAdsAvailable())
                {
                    LoadUnityAd();  
                    return true;
                }
                break;

                case "AdColony":
                if (_ad != null && !_ad.Expired)
                {
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.Pause();
                    }
                    PlayAdColonyAd();
                    return true;
                }
                break;
                
                case "AdMob":
                if (Instance != null && Instance.adMobInterstitial != null && Instance.adMobInterstitial.IsLoaded())
                {
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.Pause();
                    }
                    Instance.adMobInterstitial.Show();
                    return true;
                }                
                break;
                
                case "Applovin":
                if (AppLovin.IsIncentInterstitialReady())
                {       
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.Pause();
                    }                            
                    AppLovin.ShowRewardedInterstitial();
                    return true;
                }
                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Replays using the stored carId. AdsPlaylist.FinishTimer calls this to start the next ad in a
    /// car's playlist.
    /// </summary>
    public static void ShowAdPlaylist()
    {        
        ShowAdPlaylist(Instance.carId);
    }

    public static void ShowAdPlaylist(string car_id)
    {
        // carId is stored before the show, so the completion credits this car. It stays set even
        // when no ad plays.
        Instance.carId = car_id;
        if(!Instance.ShowAd())
        {
            GameObject NoAdDialog = GuiManager.ShowNoAdAvailable();
            GuiManager.SetGui(NoAdDialog, string.Empty);
        }       
    }

    /// <summary>
    /// Update calls this with watched true. For a car, GameData.VideoAdWatched records the ad, then
    /// the stored count is compared with productConfig.maxAdCount. Below the cap, an AdsPlaylist
    /// countdown opens, and it leads back to ShowAdPlaylist.
    /// </summary>
    public void onVideoAdCompleted(bool watched, string ad_network)
    {
        UnityEngine.Debug.Log("onVideoAdCompleted : - " + watched + " - for car : " + carId + " - ad_network "+ad_network+" - nosReward : " + nosReward + " - fuelReward : " + fuelReward + " - coinsReward : " + coinsReward);
        if(SoundManager.Instance != null)
        {
            SoundManager.Instance.Resume();
        }
        if (watched)
        {
            if (!string.IsNullOrEmpty(carId))
            {
                GameData.VideoAdWatched(carId, false, ad_network, fuelReward, coinsReward);
                ProductConfiguration productConfig = NetworkChecker.Instance.GetProductConfigById(carId);

                if (productConfig != null)
                {
                    // A car missing from the dictionary counts as 0 watched.
                    int ad_video_watched = 0;
                    if (GameData.Current.ad_video_watched_cars.ContainsKey(Instance.carId))
                    {
                        ad_video_watched = GameData.Current.ad_video_watched_cars[Instance.carId];
                    }

                    // With maxAdCount 3, a stored count of 2 opens another countdown and a count
                    // of 3 ends the playlist.
                    if (ad_video_watched < productConfig.maxAdCount)
                    {
                        GameObject NewDialog = GuiManager.SetGui("AdsPlaylist (UI)", string.Empty);
                        CameraRotate.instance.DisableRotating = 1000f;
                        AdsPlaylist adpl = NewDialog.GetComponent<AdsPlaylist>();
                        if (adpl)
                        {                       
                            adpl.StartTimer(Instance.carId);
                        }                      
                    }
                    else
                    {
                        carId = string.Empty;
                        // The playlist has ended: the garage is as before the free-car list opened.
                        CameraRotate.instance.DisableRotating = 0f;
                        CameraRotate.instance.EnableGUI();
                    }
                }
            }
            else
            {
                // No car: the reward flags set by a Show*RewardAd call go to VideoAdWatched, and
                // then the nose display is refreshed and the data uploaded.
                GameData.VideoAdWatched(string.Empty, nosReward, ad_network, fuelReward, coinsReward);
                GuiManager.UpdateNose();
                GameData.Upload(null, null);
            }          
        }
        else
        {
            UnityEngine.Debug.Log("Wacthed video acknowledge : " + watched);
        }
    }

    /// <summary>
    /// Availability is checked first and the flag is set before ShowAd, so the flag is already in
    /// place when Update processes the completion.
    /// </summary>
    static public void ShowNosRewardAd()
    {
        if(!isVideoAdAvailable())
        {
            Instance.nosReward = false;
            GameObject NoAdDialog = GuiManager.ShowNoAdAvailable();
            GuiManager.SetGui(NoAdDialog, string.Empty);                      
        }
        else
        {
            Instance.nosReward = true;      
            Instance.ShowAd();
        }
    }

    static public void ShowFuelRewardAd()
    {
        if(!isVideoAdAvailable())
        {
            Instance.fuelReward = false;
            GameObject NoAdDialog = GuiManager.ShowNoAdAvailable();
            GuiManager.SetGui(NoAdDialog, string.Empty);                      
        }
        else
        {
            Instance.fuelReward = true;      
            Instance.ShowAd();
        }
    }

    /// <summary>
    /// Same flow as ShowNosRewardAd, except the daily cap is checked first, so no ad starts once
    /// the cap is reached.
    /// </summary>
    static public void ShowCoinsRewardAd()
    {
        // Coin ads stop for the day once MaxCoinAdsPerDay of them were watched.
        if(GameData.Current.CoinAdsCount >= MaxCoinAdsPerDay)
        {
            GuiManager.ShowCustomLabelMesasge("You have watched all coin videos for today.");
            return;
        }
        if(!isVideoAdAvailable())
        {
            Instance.coinsReward = false;
            GameObject NoAdDialog = GuiManager.ShowNoAdAvailable();
            GuiManager.SetGui(NoAdDialog, string.Empty);                      
        }
        else
        {
            Instance.coinsReward = true;
            Instance.ShowAd();
        }
    }

    /// <summary>
    /// True only when IsAdsEnabled and BannerAdEnabled are set and the "RemoveAds" preference
    /// (default "false") is not exactly the lowercase string "true".
    /// </summary>
    static public bool ShouldShowAds()
    {         
        string removeAdsVal = PlayerPrefsWrapper.GetString("RemoveAds","false");
        if( (!IsAdsEnabled) || removeAdsVal.Equals("true") || (!BannerAdEnabled))
        {
            return false;
        }
        return true;
    }

     /// <summary>
     /// Same test as ShouldShowAds, but with PMBannerAdEnabled in place of BannerAdEnabled.
     /// </summary>
     static public bool ShouldShowPMBannerAds()
    {         
        string removeAdsVal = PlayerPrefsWrapper.GetString("RemoveAds","false");
        if( (!IsAdsEnabled) || removeAdsVal.Equals("true") || (!PMBannerAdEnabled))
        {
            return false;
        }
        return true;
    }

    static public void ShowPlayGameAd()
    {
        string removeAdsVal = PlayerPrefsWrapper.GetString("RemoveAds","false");
        if( (!IsAdsEnabled) || removeAdsVal.Equals("true") || (!EntryAdEnabled))
        {
            return;
        }

        if(FirstTimeNoAdEnabled)
        {	
			// With FirstTimeNoAdEnabled, entry ads wait until the first exit ad has set
			// "FirstTimeNoAd".
			if(PlayerPrefs.GetInt("FirstTimeNoAd", 0) == 0)
			{
	            return;
			}
        }
        
        // The counter grows only when an ad starts, so a failed attempt leaves the next call free
        // to try again.
        if(VideoAdCount == 0)
        {
            if(Instance.ShowAd())
            {
                VideoAdCount++;
            }
            else
            {
                UnityEngine.Debug.LogError("ShowPlayGameAd : No Ad showed");                
            }
        }
    }

    static public void ShowGameExitAd()
    {
        DestroyBannerAd();
        string removeAdsVal = PlayerPrefsWrapper.GetString("RemoveAds","false");
        if( (!IsAdsEnabled) || removeAdsVal.Equals("true") || (!AdsForGameExit))
        {
            return;
        }
        
        if(FirstTimeNoAdEnabled)
        {    
            // This is the reverse of the entry-ad rule. Exit ads play only while "FirstTimeNoAd"
            // is 0, and the first one sets it, so an install sees at most one exit ad under
            // FirstTimeNoAdEnabled.
            if(PlayerPrefs.GetInt("FirstTimeNoAd", 0) != 0)
            {
                return;
            }
        }
        
        if(VideoAdCount == 0)
        {
            if(Instance.ShowAd())
            {
                VideoAdCount++;
                PlayerPrefs.SetInt("FirstTimeNoAd", 1);
            }
            else
            {
                UnityEngine.Debug.LogError("ShowGameExitAd : No Ad showed");
            }
        }
    }

    static public bool IsBannerAdAvailable(AdPosition side)
    {
        return false;
    }
     
    void LoadBannerAd(AdPosition side)
    {
    }
    
    static public void ShowBannerAd(AdPosition side)
    {
    }

    static public void ShowPMBannerAd(AdPosition side)
    {
    }

    static void BannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    static void BannerAdLoaded(object sender, EventArgs e)
    {
    }

    static public void DestroyBannerAd()
    {
    }

    void OnGUI_mm()
    {
        GUIStyle myButtonStyle = new GUIStyle();
        myButtonStyle.alignment = TextAnchor.MiddleCenter;
        myButtonStyle.normal.textColor = Color.white;
        myButtonStyle.wordWrap = true;

        int x = Screen.width / 2;
        float width = 60;
        float w = 300;
        float h = 50;
        float padding = 20;
        float y = 100;

        // Rows stack downward: the toggle sits at y 130, and each later row moves y down by width
        // (60), so the first ad button is at y 190.
        y += padding + 10;
        if (GUI.Button(new Rect(10, y, 300, h), hide ? "Show logs" : "Hide logs"))
        {
            hide = !hide;
        }

        // When hidden, only the toggle button is drawn.
        if (hide)
            return;

        y += width;

        // --- UnityAds interstitials ---
        if (UnityAdsEnabled)
        {
            if (GUI.Button(new Rect(10, y, w, h), "Show Unity Ad : " + isUnityAdsAvailable()))
            {
                if (isUnityAdsAvailable())
                {
                    LoadUnityAd();
                }
                else
                {
                    Debug.Log ("Unity ads are not ready");
                }
            }
            y += width;
        }

        if (AdColonyAds)
        {
            bool adAvailable = _ad != null && !_ad.Expired;
            if (GUI.Button(new Rect(10, y, w, h), "Show AdColony Ad : " + adAvailable))
            {
                if (adAvailable)
                {
                    PlayAdColonyAd();
                }
                else
                {
                    Debug.Log ("Adcolony ads are not ready");
                }
            }
            y += width;
        }

        // Leaves an empty row with no button.
        if (ChartboostAds)
        {
            y += width;
        }

        // --- AdMob ---
        if (AdmobAds)
        {
            if (GUI.Button(new Rect(10, y, w, h), "Show Admob Ad : " + adMobInterstitial.IsLoaded()))
            {
                if (adMobInterstitial.IsLoaded())
                {
                    adMobInterstitial.Show();
                }
                else
                {
                    Debug.Log ("admob ads are not ready");
                }
            }
            y += width;
        }
    }
     
     /// <summary>
     /// Also false while an ad is showing, so a second Show cannot start during one.
     /// </summary>
     static public bool isUnityAdsAvailable()
    {
        if(!UnityAdsEnabled)
            return false;
        return UnityEngine.Advertisements.Advertisement.isReady(zoneID) && !UnityEngine.Advertisements.Advertisement.isShowing;
    }
    
    /// <summary>
    /// Shows the Unity ad with the player ID, and the result goes to UnityAdCallback.
    /// </summary>
    static public void LoadUnityAd()
    {
        if (isUnityAdsAvailable())
        {            
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.gamerSid = ConfigFile.UserId.Replace(":",string.Empty);
            options.resultCallback = Instance.UnityAdCallback;
            UnityEngine.Advertisements.Advertisement.Show(zoneID, options);
        }
        else
        {
            UnityEngine.Debug.LogError (" Advertisement is Not Ready ");
        }
    }

    /// <summary>
    /// Only Finished counts. Skipped and Failed set no flag, so the player gets neither a reward
    /// nor the skip dialog.
    /// </summary>
    void UnityAdCallback(UnityEngine.Advertisements.ShowResult result)
    {
          UnityEngine.Debug.Log("UnityAdCallback : " + result.ToString());
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                adNetwork = "UnityAds";
                Instance.addwatched = true;
                // Every LoadAd object in the scene has CheckForAds called.
                LoadAd[] loadAds = FindObjectsOfType<LoadAd>();
                foreach (LoadAd loadAd in loadAds)
                {
                    loadAd.CheckForAds();
                }
            break;

            case UnityEngine.Advertisements.ShowResult.Skipped:
            break;

            case UnityEngine.Advertisements.ShowResult.Failed:    
            break;
        }  
    }

    /// <summary>
    /// Does nothing if no interstitial has arrived yet.
    /// </summary>
    static public void PlayAdColonyAd()
    {
        UnityEngine.Debug.Log("Play AdColonyAd");
        if(Instance._ad != null)
        {
            AdColony.Ads.ShowAd(Instance._ad);
        }
    }

    /// <summary>
    /// Requests a zone ad with both popups off. The result arrives in OnRequestInterstitial, which
    /// stores it in _ad.
    /// </summary>
    void RequestAd()
    {
        AdColony.AdOptions options = new AdColony.AdOptions();
        options.ShowPrePopup = false;
        options.ShowPostPopup = false;

        AdColony.Ads.RequestInterstitialAd(AdColonyZoneId, options);
    }
    /// <summary>
    /// The first interstitial request is made only once the SDK reports it is configured.
    /// </summary>
    public void OnConfiguration(List<AdColony.Zone> zones)
    {
      UnityEngine.Debug.Log("AdColony : OnConfiguration : " + LitJson.JsonMapper.ToJson(zones));
      RequestAd();
    }

    public void OnOpened(AdColony.InterstitialAd ad)
    {   
      UnityEngine.Debug.Log("AdColony : OnOpened");
    }

    public void OnClosed(AdColony.InterstitialAd ad)
    {
      UnityEngine.Debug.Log("AdColony : OnClosed");
    }

    private void OnRequestInterstitial(AdColony.InterstitialAd ad)
    {
       UnityEngine.Debug.Log("AdColony : OnRequestInterstitial");
       _ad = ad;
    }

    /// <summary>
    /// Requests a replacement, which OnRequestInterstitial stores in place of the expiring ad.
    /// </summary>
    private void OnExpiring(AdColony.InterstitialAd ad)
    {
       UnityEngine.Debug.Log("AdColony : OnExpiring ");
       RequestAd();
    }

    public void OnRewardGranted(string zoneId, bool success, string name, int amount)
    {
        UnityEngine.Debug.Log("AdColony OnRewardGranted with success: " + success);
        adNetwork = "AdColony";
        // Only a successful reward leads to onVideoAdCompleted, on the next Update.
        addwatched = success;
        // Without a reward onVideoAdCompleted does not run, so the music the ad paused resumes here.
        if (!success && SoundManager.Instance != null)
        {
            SoundManager.Instance.Resume();
        }
        // Clearing _ad makes AdColony unavailable until the new request fills it.
        _ad = null;
        RequestAd();
    }

    /// <summary>
    /// The start time is taken on the calling thread, while the game is frozen through
    /// GameSession.timeScale on the game thread.
    /// </summary>
    public void AdmobAdOpened(object sender, EventArgs args) 
    {
        adStartTime = DateTime.Now;
        UnityEngine.Debug.Log("AdmobAdOpened : ");    
        TimerUtil.RunOnGameThread(()=>
        {            
            GameSession.timeScale = 0f;
        });        
    }

    /// <summary>
    /// Runs on the game thread, so timeScale and the flags that Update reads are changed there.
    /// </summary>
    public void AdmobAdClosed(object sender, EventArgs args) 
    {  
        TimerUtil.RunOnGameThread(()=>
        {             
            GameSession.timeScale = 1f;

            TimeSpan span = DateTime.Now.Subtract(adStartTime);
            if (span.TotalSeconds > MinAdDuration)
            {
                adNetwork = "AdMob";
                addwatched = true;
                UnityEngine.Debug.Log("AdmobAdClosed Watched : true");
            }
            else
            {
                adSkiped = true;
                UnityEngine.Debug.Log("AdmobAdClosed Watched : false");
            }     
        });        
    }

    /// <summary>
    /// Only logs. The next load comes from RefreshAds after a later completed or skipped ad.
    /// </summary>
    public void AdmobAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        UnityEngine.Debug.Log("AdmobAdFailedToLoad Failed to load: " + args.Message);
    }

    void onAppLovinEventReceived(string ev)
    {
        UnityEngine.Debug.Log("onAppLovinEventReceived: " + ev);
        // Events are matched by substring. Only the reward-approved event counts as watched, and
        // AppLovin never raises adSkiped.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {           
            adNetwork = "Applovin";
            Instance.addwatched = true;
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {            
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {           
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            // Loads the next rewarded interstitial once the current one has been hidden.
            AppLovin.LoadRewardedInterstitial();
        }       
    }    
}
