/*
 * Starts the game's online setup and keeps it running across scenes. Start launches two coroutines
 * that run side by side. GetConfigVariables waits for a network, fetches the remote configuration,
 * copies each key into static settings on other classes and sets the "GetConfigVariables"
 * PlayerPrefs flag. _Start waits on that flag, selects the profile, loads the garage scene and
 * begins polling the time event. After a successful fetch with no update needed, SignIn
 * authenticates through Social, and loginSucceed verifies the id, switches ConfigFile.UserId and
 * the profile, and loads the player name. Static fields such as StartedOffline, ConfigFile.UserId
 * and ConfigFile.UserToken carry state between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;



/// <summary>
/// Lives for the whole session because Awake marks it DontDestroyOnLoad. Most entry points are
/// coroutines started on this object, so they stop if it is destroyed.
/// </summary>
public class NetworkChecker : MonoBehaviour
{

    /// <summary>
    /// Replaced with a copy of the reply's ProductConfig list after each successful config fetch.
    /// Until then it keeps whatever the inspector holds, which GetProductConfigById then searches.
    /// </summary>
    public List<ProductConfiguration> productConfigurations = new List<ProductConfiguration>();

    private float Interval = 15f;
    public delegate void _SignInCallBack();
    /// <summary>
    /// Static, so any scene can subscribe. It is raised after every authentication result, success
    /// or failure, and after DoSignOut. It is not raised when SignIn finds the user already
    /// authenticated.
    /// </summary>
    public static _SignInCallBack SignInCallBack;

    public static NetworkChecker _instance;
    /// <summary>
    /// Falls back to a scene search only while _instance is null, and can still return null when no
    /// NetworkChecker exists yet.
    /// </summary>
    public static NetworkChecker Instance
    {
        get
        {
            if (_instance == null)
            {
                // find it
                _instance = GameObject.FindObjectOfType<NetworkChecker>();

            }

            return _instance;
        }
    }

    private string HideCarsForNewProfileIOS = string.Empty;

    private string HideCarsForOldProfileIOS = string.Empty;
    private string ProfileCreationDate = string.Empty;

    /// <summary>
    /// Set true when the config fetch fails or when _LoadScene finds no network, and cleared after
    /// a successful fetch. When a fetch succeeds while it is still true, ads are initialised and
    /// token sign-in is started.
    /// </summary>
    public static bool StartedOffline = false;
    /// <summary>
    /// Seconds to wait for the config request. The wait loop counts down one per one-second wait,
    /// so 10 allows about ten seconds.
    /// </summary>
    private float timeLimit = 10;

    public bool testHybridAd;
    public bool testUpdate;
    private float totalSeconds;
    private float lastCurrentTime;

    public static string AndroidServerVersion;
    /// <summary>
    /// Returns the saved Last_Garage only when it matches one of three garages exactly,
    /// case-sensitive, and that garage's unlock flag is 1. Anything else gives MainmenuGarage. For
    /// example, Last_Garage "MainmenuSoccer" with MainmenuSoccer_Unlocked at 0 loads
    /// "MainmenuGarage", and the unknown name "garage2" does too.
    /// </summary>
    public static string sceneToLoad
    {
        get
        {
            string s = PlayerPrefsWrapper.GetString("Last_Garage", "MainmenuGarage");

            bool IsUnlockBurjAlArab = false;
            IsUnlockBurjAlArab = (PlayerPrefsWrapper.GetInt("BurjAlArab_Garage_Unlocked", 0) == 1) ? true : false;
            if (s.Equals("MainMenuBurjAlArab") && IsUnlockBurjAlArab)
            {
                return "MainMenuBurjAlArab";
            }

            bool IsUnlockMainmenuAirplane = false;

            IsUnlockMainmenuAirplane = (PlayerPrefsWrapper.GetInt("MainmenuAirplane_Unlocked", 0) == 1) ? true : false;
            if (s.Equals("MainmenuAirplane") && IsUnlockMainmenuAirplane)
            {
                return "MainmenuAirplane";
            }

            bool IsUnlockMainmenuSoccer = false;
            IsUnlockMainmenuSoccer = (PlayerPrefsWrapper.GetInt("MainmenuSoccer_Unlocked", 0) == 1) ? true : false;
            if (s.Equals("MainmenuSoccer") && IsUnlockMainmenuSoccer)
            {
                return "MainmenuSoccer";
            }

            return "MainmenuGarage";
        }

        // Writes and saves at once, so the choice survives a crash before the next save.
        set
        {
            PlayerPrefsWrapper.SetString("Last_Garage", value);
            PlayerPrefsWrapper.Save();
        }
    }

    /// <summary>
    /// Case-insensitive substring test, so "MainMenuBurjAlArab" and "MainmenuSoccer" both count as
    /// garages. A null level throws because ToLower is called on it.
    /// </summary>
    public static bool IsGarage(string level)
    {
        if (level.ToLower().Contains("mainmenu"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same case-insensitive substring rule as IsGarage, matched on "soccerdrift".
    /// </summary>
    public static bool IsGameScene(string level)
    {
        if (level.ToLower().Contains("soccerdrift"))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Written only from the EnableOfflineHack config key, and only when that key is non-empty.
    /// </summary>
    public static bool EnableOfflineHack;

    /// <summary>
    /// Once true, later runs of GetConfigVariables on this instance skip the request and go
    /// straight to SignIn.
    /// </summary>
    private bool variablesFetched;

    /// <summary>
    /// Reads UnityEngine.PlayerPrefs directly rather than PlayerPrefsWrapper. It is true only when
    /// both flags equal 1. This class sets the first flag and never clears it, so after one
    /// successful fetch the check passes at once on later launches, as long as QualityManager is
    /// also 1.
    /// </summary>
    public static bool ReadyToPlayOffline
    {

        get
        {
            bool PreConfig = UnityEngine.PlayerPrefs.GetInt("GetConfigVariables", 0) == 1;
            bool qualityManager = UnityEngine.PlayerPrefs.GetInt("QualityManager", 0) == 1;

            return PreConfig && qualityManager;
        }

    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Assigned on every Awake, so a second NetworkChecker's Awake replaces the reference the
        // Instance getter returns.
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {

        Debug.Log("Network Checker start...");
		ConfigFile.underDebugging = false;

        // The Play Games client is set up only when starting from SplashScene, asking for an ID
        // token and no server auth code. Activate makes it the Social platform that SignIn later
        // authenticates through.
        if (Application.loadedLevelName.Equals("SplashScene"))
        {
            // recreate the client
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).RequestIdToken().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
        }
        // Both the alert's button and its cancel restart _Start. OnDestroy removes these handlers
        // from the static events.
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += OnTryAgain;
        Prime31.EtceteraAndroidManager.alertCancelledEvent += OnTryAgainCancelled;
        Debug.Log("Network Checker ShowDefaultAchievementCompletionBanner finished...");

        // store variables
        Debug.Log("StartCoroutine(GetConfigVariables());");
        // Runs alongside _Start. This coroutine sets the flag that _Start polls through
        // ReadyToPlayOffline.
        StartCoroutine(GetConfigVariables());

        // Started by name so OnTryAgain and OnTryAgainCancelled can stop it with
        // StopCoroutine("_Start").
        StartCoroutine("_Start");
    }

    string connectionErrorMsg = "Unable to connect with the server. Check your internet connection and try again";

    /// <summary>
    /// When not yet ready, it waits 3 s and then polls once a second for up to eight polls,
    /// breaking after triesCount reaches 8. That is about 11 s before the connection alert. It then
    /// sets timeScale to 0 and keeps polling every 2 s. Once ready, or at once if ready from the
    /// start, it selects the profile, loads the scene and starts the time event request.
    /// </summary>
    IEnumerator _Start()
    {
        if (!ReadyToPlayOffline)
        {
            yield return new WaitForSeconds(3f);
            int triesCount = 0;
            while (!ReadyToPlayOffline)
            {
                yield return new WaitForSeconds(1f);
                triesCount++;
                // The break happens after the eighth increment, since triesCount must exceed 7.
                if (triesCount > 7)
                {
                    break;
                }
            }
            if (!ReadyToPlayOffline)
            {
                Debug.Log("Ready to play : 0");
                Prime31.EtceteraAndroid.showAlert("Connection error", connectionErrorMsg, "Try again");
                Time.timeScale = 0;
                while (!ReadyToPlayOffline)
                {
                    Debug.Log("Wait till ReadyToPlayOffline");
                    yield return new WaitForSeconds(2f);
                }
            }
        }
        // Selects the profile for whatever ConfigFile.UserId holds now, which may still be the id
        // from before sign-in. loginSucceed selects again once the id is known.
        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        LoadScene();
        StartCoroutine(getTimeEvent());
        Debug.Log("Network Checker start ended...");
    }

    /// <summary>
    /// Sends the user id, token and bundle. A response without a transport error is parsed and
    /// raises OnGetTimeEvent. An error waits 8 s and starts a fresh copy of this coroutine, so
    /// retries repeat until one request succeeds.
    /// </summary>
    IEnumerator getTimeEvent()
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_time_event.jsp", form);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            GetTimeEvent eventTime = LitJson.JsonMapper.ToObject<GetTimeEvent>(www.text);
            if (OnGetTimeEvent != null)
            {
                OnGetTimeEvent();
            }
        }
        else
        {
            Debug.LogError("GetTimeEvent : " + www.error);
            yield return new WaitForSeconds(8);
            StopCoroutine(getTimeEvent());
            StartCoroutine(getTimeEvent());
        }

    }

    /// <summary>
    /// Restarts _Start from the top, so the 3 s wait and the eight one-second polls run again
    /// before the alert can reappear.
    /// </summary>
    private void OnTryAgain(string button)
    {
        Debug.Log("Native button clicked : " + button);
        GameSession.timeScale = 1;
        StopCoroutine("_Start");
        StartCoroutine("_Start");
    }

    private void OnTryAgainCancelled()
    {
        Debug.Log("Native button Cancelled : ");
        GameSession.timeScale = 1;
        StopCoroutine("_Start");
        StartCoroutine("_Start");
    }

    private void OnOfflineOk()
    {
        Application.Quit();
    }

    /// <summary>
    /// Removes the handlers from the static alert events, so they no longer call into this
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= OnTryAgain;
        Prime31.EtceteraAndroidManager.alertCancelledEvent -= OnTryAgainCancelled;
        Debug.Log("NetworkChecker OnDestroy");
    }

    #region Variables

    /// <summary>
    /// Polls reachability every 2 s, then requests the config unless it was already fetched. A
    /// successful reply applies every key, sets the ready flag, and either shows the update GUI and
    /// ends or falls through to SignIn. A failed request marks StartedOffline, starts a new copy of
    /// itself after 3 s, and this copy then ends. Only the copy whose request succeeds, or gets a
    /// reply it cannot use while StartedOffline is false, calls SignIn.
    /// </summary>
    IEnumerator GetConfigVariables()
    {
        // No limit: with no network the coroutine waits here indefinitely.
        while (!CheckInternetConnection())
        {
			yield return new WaitForSeconds(2);
        }
        Debug.Log("GetConfigVariables");

        if (!variablesFetched)
        {
            string error = string.Empty;
            {

                WWWForm form = new WWWForm();
                string platform = "android";

                form.AddField("bundle", GameConfig.bundleIdentifier);
                form.AddField("platform", platform);
                form.AddField("bundle_version", GameConfig.bundleVersion);
                form.AddField("version", 5);


                WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_config.jsp", form);
                // timeLeft is decremented before each one-second wait. Starting at 10, the tenth
                // pass reaches 0 and breaks. A request that completes earlier ends the loop at the
                // next isDone check, so timing resolution is one second.
                float timeLeft = timeLimit;
                while (!www.isDone)
                {
                    timeLeft--;
                    yield return new WaitForSeconds(1);
                    if (timeLeft <= 0)
                    {
						break;
                    }
                }
                // A timeout is reported as the error "time limit", so it takes the same offline
                // path as a transport error.
                if (!www.isDone) {
                    error = "time limit";
                } else {
                    error = www.error;
                }
                if (string.IsNullOrEmpty(error))
                {
                    try
                    {


                        // The reply is kept in GVariable.reply, and every GVariable.Get call below
                        // reads from it. An exception anywhere in this try block skips the
                        // remaining keys, the ready flag and the version check, and lands in the
                        // catch below.
                        GVariable.reply = LitJson.JsonMapper.ToObject<ConfigVariableReply>(www.text);

                        if (string.IsNullOrEmpty(GVariable.reply.Error))
                        {

                            Debug.Log("Network Checker reply : " + www.text);

                            NetworkLobby.version = GVariable.reply.MultiVersion;
                            productConfigurations = new List<ProductConfiguration>(GVariable.reply.ProductConfig);

                            string version = GVariable.Get("AndroidVersion");

                            // Every boolean key follows the same rule. A missing or empty value
                            // leaves the current static untouched. Otherwise only a
                            // case-insensitive "true" gives true, so "TRUE" turns the setting on
                            // and "yes" or "1" turns it off.
                            string EntryAdEnabled = GVariable.Get("EntryAdEnabled");
                            if (!string.IsNullOrEmpty(EntryAdEnabled))
                            {
                                AdManager.EntryAdEnabled = EntryAdEnabled.ToLower().Equals("true");
                            }

                            string BannerAdEnabled = GVariable.Get("BannerAdEnabled");
                            if (!string.IsNullOrEmpty(BannerAdEnabled))
                            {
                                AdManager.BannerAdEnabled = BannerAdEnabled.ToLower().Equals("true");
                            }

                            string PMBannerAdEnabled = GVariable.Get("PMBannerAdEnabled");
                            if (!string.IsNullOrEmpty(PMBannerAdEnabled))
                            {
                                AdManager.PMBannerAdEnabled = PMBannerAdEnabled.ToLower().Equals("true");
                            }

                            string EnableAds = GVariable.Get("EnableAds");
                            if (!string.IsNullOrEmpty(EnableAds)) {
                                AdManager.IsAdsEnabled = EnableAds.ToLower().Equals("true");
                            }

                            string UnityAdsForAndroid = GVariable.Get("UnityAdsForAndroid");
                            if (!string.IsNullOrEmpty(UnityAdsForAndroid)) {
                                AdManager.UnityAdsEnabled = UnityAdsForAndroid.ToLower().Equals("true");
                            }

                            string AdColonyAds = GVariable.Get("AdColonyForAndroid");
                            if (!string.IsNullOrEmpty(AdColonyAds)) {
                                AdManager.AdColonyAds = AdColonyAds.ToLower().Equals("true");
                            }


                            string SupersonicAds = GVariable.Get("SupersonicForAndroid");
                            if (!string.IsNullOrEmpty(SupersonicAds)) {
                                AdManager.SupersonicAdsEnabled = SupersonicAds.ToLower().Equals("true");
                            }

                            string FlurryAds = GVariable.Get("FlurryAdsForAndroid");
                            if (!string.IsNullOrEmpty(FlurryAds)) {
                                AdManager.FlurryAdsEnabled = FlurryAds.ToLower().Equals("true");
                            }

                            string ChartboostAds = GVariable.Get("ChartboostAdsForAndroid");
                            if (!string.IsNullOrEmpty(ChartboostAds)) {
                                AdManager.ChartboostAds = ChartboostAds.ToLower().Equals("true");
                            }

                            string TapjoyAds = GVariable.Get("TapjoyAdForAndroid");
                            if (!string.IsNullOrEmpty(TapjoyAds)) {
                                AdManager.TapjoyAds = TapjoyAds.ToLower().Equals("true");
                            }

                            string InMobiAds = GVariable.Get("InMobiAdForAndroid");
                            if (!string.IsNullOrEmpty(InMobiAds)) {
                                AdManager.InMobiAds = InMobiAds.ToLower().Equals("true");
                            }

                            string AdmobAds = GVariable.Get("AdmobAdForAndroid");
                            if (!string.IsNullOrEmpty(AdmobAds)) {
                                AdManager.AdmobAds = AdmobAds.ToLower().Equals("true");
                            }

                            // TryParse overwrites duration, so the initial 10 never reaches
                            // MinAdDuration. Unparsable text leaves AdManager.MinAdDuration
                            // unchanged. The integer keys below behave the same way.
                            string MinAdDuration = GVariable.Get("MinAdDuration");
                            if (!string.IsNullOrEmpty(MinAdDuration)) {
                                float duration = 10;
                                if (float.TryParse (MinAdDuration, out duration)) {
                                    AdManager.MinAdDuration = duration;
                                }

                            }

                            string CoinsPerVideoAd = GVariable.Get("CoinsPerVideoAd");
                            if (!string.IsNullOrEmpty(CoinsPerVideoAd)) {
                                int coins = 2;
                                if (int.TryParse (CoinsPerVideoAd, out coins)) {
                                    AdManager.CoinsPerVideoAd = coins;
                                }
                            }

                            string MaxCoinAdsPerDay = GVariable.Get("MaxCoinAdsPerDay");
                            if (!string.IsNullOrEmpty(MaxCoinAdsPerDay)) {
                                int max = 5;
                                if (int.TryParse (MaxCoinAdsPerDay, out max)) {
                                    AdManager.MaxCoinAdsPerDay = max;
                                }
                            }

							string EnableInAppVerification = GVariable.Get("EnableAntiHackSystem");
							if (!string.IsNullOrEmpty(EnableInAppVerification))
							{
								InAppRecieptManager.IsInAppVerificationEnabled = (EnableInAppVerification.ToLower() == "true");
							}

                            string EnableEveryplayInSolo = GVariable.Get("EnableEveryplayInSolo");
                            if (!string.IsNullOrEmpty(EnableEveryplayInSolo))
                            {
                                EveryplayManager.EnableInSolo = (EnableEveryplayInSolo.ToLower() == "true");
                            }

                            string EnableEveryplayInMultiplayer = GVariable.Get("EveryplayInMultiplayer");
                            if (!string.IsNullOrEmpty(EnableEveryplayInMultiplayer))
                            {
                                EveryplayManager.EnableInMultiplayer = (EnableEveryplayInMultiplayer.ToLower() == "true");
                            }

                            string EnableSwitchMasterServer = GVariable.Get("EnableSwitchMasterServer");
                            if (!string.IsNullOrEmpty(EnableSwitchMasterServer))
                            {
                                NetworkLobby.EnableSwitchMasterServer = (EnableSwitchMasterServer.ToLower() == "true");
                            }


                            string EnableMultiplayerFixV0 = GVariable.Get("EnableMultiplayerFixV0");
                            if (!string.IsNullOrEmpty(EnableMultiplayerFixV0))
                            {
                                NetworkLobby.EnableMultiplayerFixV0 = (EnableMultiplayerFixV0.ToLower() == "true");
                            }

                            string EnableSaveHistory = GVariable.Get("EnableSaveHistory");
                            if (!string.IsNullOrEmpty(EnableSaveHistory))
                            {
                                GameData.Enable = (EnableSaveHistory.ToLower() == "true");
                            }

                            string EOH = GVariable.Get("EnableOfflineHack");
                            if (!string.IsNullOrEmpty(EOH))
                            {
                                EnableOfflineHack = (EOH.ToLower() == "true");
                            }

                            string DebugVerison = GVariable.Get("DebugVersion");
                            if (!string.IsNullOrEmpty(DebugVerison))
                            {
                                // int.Parse throws on non-numeric text, which the catch below
                                // turns into skipping every later key. Example: DebugVersion 120
                                // with androidBundleVersionCode 125 gives 120 <= 125, so
                                // underDebugging is true and GameData.Enable is forced on.
                                int debugVersion = int.Parse(DebugVerison);
								ConfigFile.underDebugging = (debugVersion <= GameConfig.androidBundleVersionCode);
                                if (ConfigFile.underDebugging)
                                {
                                    GameData.Enable = true;
                                }
                            }

                            // Must come after DebugVersion, because checkHideCars reads
                            // underDebugging to choose DebugHideCars over HideCars.
                            checkHideCars();


                            // Only "true" or "false", in any case, is written to
                            // EncryptedPlayerPrefs. Any other value is logged, and the stored
                            // value stays as it was.
                            string showTiger = GVariable.Get("ShowTiger");
                            if (!string.IsNullOrEmpty(showTiger))
                            {
                                if (showTiger.ToLower() == "false")
                                {
                                    EncryptedPlayerPrefs.SetString("ShowTiger", "false");
                                    EncryptedPlayerPrefs.Save();
                                }
                                else if (showTiger.ToLower() == "true")
                                {
                                    EncryptedPlayerPrefs.SetString("ShowTiger", "true");
                                    EncryptedPlayerPrefs.Save();
                                }
                                else
                                {
                                    Debug.LogError("unrecognised value " + showTiger);
                                }
                            }

                            string findmatchRange1 = GVariable.Get("FindMatchRange1");
                            if (!string.IsNullOrEmpty(findmatchRange1))
                            {
                                // TryParse writes straight into the static field, so an unparsable
                                // value logs an error and leaves 0 in NetworkLobby.Range1. The
                                // same holds for Range2, Range3 and FindMatchRangRetryCount.
                                if (!float.TryParse(findmatchRange1, out NetworkLobby.Range1))
                                {
                                    Debug.LogError("Can not parse find match range");
                                }
                            }

                            string findmatchRange2 = GVariable.Get("FindMatchRange2");
                            if (!string.IsNullOrEmpty(findmatchRange2))
                            {
                                if (!float.TryParse(findmatchRange2, out NetworkLobby.Range2))
                                {
                                    Debug.LogError("Can not parse find match range");
                                }
                            }

                            string findmatchRange3 = GVariable.Get("FindMatchRange3");
                            if (!string.IsNullOrEmpty(findmatchRange3))
                            {
                                if (!float.TryParse(findmatchRange3, out NetworkLobby.Range3))
                                {
                                    Debug.LogError("Can not parse find match range");
                                }
                            }

                            string findMatchRangRetryCount = GVariable.Get("FindMatchRangRetryCount");
                            if (!string.IsNullOrEmpty(findMatchRangRetryCount))
                            {
                                if (!int.TryParse(findMatchRangRetryCount, out NetworkLobby.FindMatchRangRetryCount))
                                {
                                    Debug.LogError("Can not parse FindMatchRangRetryCount");
                                }
                            }

                            // One value feeds both the invite page and the share button.
                            string shareURL = GVariable.Get("ShareURL");
                            if (!string.IsNullOrEmpty(shareURL))
                            {
                                InvitePage.url = shareURL;
                                ShareButton.url = shareURL;
                            }

                            string AdAsEntryFee = GVariable.Get("AdAsEntryFee");
                            if (!string.IsNullOrEmpty(AdAsEntryFee))
                            {
                                AdManager.AdAsEntryFee = (AdAsEntryFee.ToLower() == "true");
                            }

                            string AdsForGameExit = GVariable.Get("AdsForGameExit");
                            if (!string.IsNullOrEmpty(AdsForGameExit))
                            {
                                AdManager.AdsForGameExit = (AdsForGameExit.ToLower() == "true");
                            }

                            string FirstTimeNoAd = GVariable.Get("FirstTimeNoAd");
                            if (!string.IsNullOrEmpty(FirstTimeNoAd))
                            {
                                AdManager.FirstTimeNoAdEnabled = (FirstTimeNoAd.ToLower() == "true");
                            }


                            string NewCameraSystem = GVariable.Get("NewCameraSystem");
                            if (!string.IsNullOrEmpty(NewCameraSystem))
                            {
                                // A locally stored NewCameraSystem key takes priority. The server
                                // value is applied only to players who have none.
                                if (!PlayerPrefs.HasKey("NewCameraSystem"))
                                {
                                    MobileSettings.isNewCameraSystem = (NewCameraSystem.ToLower() == "true");
                                }
                            }

                      

                            string IOSUnderReviewStr = GVariable.Get("IOSUnderReview");
                            if (!string.IsNullOrEmpty(IOSUnderReviewStr))
                            {
                                ConfigFile.iOSUnderReview = (IOSUnderReviewStr.ToLower() == "true");
                                Debug.Log("Network Checker : ConfigFile.iOSUnderReview : " + ConfigFile.iOSUnderReview);
                            }

                            string ChatMessageInterval = GVariable.Get("ChatMessageInterval");
                            if (!string.IsNullOrEmpty(ChatMessageInterval))
                            {
                                int chatInterval = 5;
                                // TryParse's result is not checked, so unparsable text sets
                                // ChatInterval to 0, not 5.
                                int.TryParse(ChatMessageInterval, out chatInterval);
                                ChatInterval = chatInterval;
                                Debug.Log("ChatInterval : " + ChatInterval);
                            }

                            string crashUpload = GVariable.Get("CrashUpload");
                            if (!string.IsNullOrEmpty(crashUpload))
                            {
                                int uploadCrashes = (crashUpload.ToLower() == "true") ? 1 : 0;
                                // Stored as 1 or 0 in UnityEngine.PlayerPrefs directly. Any value
                                // other than a case-insensitive "true" stores 0.
                                PlayerPrefs.SetInt("CrashUpload", uploadCrashes);
                            }

                            // Set on every successful fetch, whatever the keys say.
                            EveryplayManager.EnableEveryplay = true;

                            string excludedString = GVariable.Get("EveryplayExcludedDevices");
                            if (!string.IsNullOrEmpty(excludedString))
                            {
                            }

                            string useWebRooms = GVariable.Get("UseWebRooms");
                            if (!string.IsNullOrEmpty(useWebRooms))
                            {
                                NetworkLobby.UseWebRooms = (useWebRooms.ToLower() == "true");

                            }

                            //steering Sensitivitity
                            string defaultSteeringSens = GVariable.Get("SteeringSensitivity");
                            // One variable is shared by the four sensitivity keys. Each static is
                            // assigned only right after its own successful parse, so an earlier
                            // key's value never leaks into a later one.
                            float resdefault;
                            if (!string.IsNullOrEmpty(defaultSteeringSens) && float.TryParse(defaultSteeringSens, out resdefault))
                            {
                                telvabex_controllerDetector.DefaultSteeringSensitivity = resdefault;
                            }

                            string defaultAccelerometerSens = GVariable.Get("AccelerometerSensitivity");
                            if (!string.IsNullOrEmpty(defaultAccelerometerSens) && float.TryParse(defaultAccelerometerSens, out resdefault))
                            {
                                telvabex_controllerDetector.DefaultAccelerometerSensitivity = resdefault;
                            }

                            string defaultJoypadSens = GVariable.Get("JoypadSensitivity");
                            if (!string.IsNullOrEmpty(defaultJoypadSens) && float.TryParse(defaultJoypadSens, out resdefault))
                            {
                                telvabex_controllerDetector.DefaultJoypadSensitivity = resdefault;
                            }

                            string defaultJoystickSens = GVariable.Get("JoystickSensitivity");
                            if (!string.IsNullOrEmpty(defaultJoystickSens) && float.TryParse(defaultJoystickSens, out resdefault))
                            {
                                telvabex_controllerDetector.DefaultJoystickSensitivity = resdefault;
                            }
                            string defaultControlType = GVariable.Get("DefaultControlType");
                            if (!string.IsNullOrEmpty(defaultControlType))
                            {
                                // Copied as text without checking it against any list of control
                                // types.
                                telvabex_controllerDetector.DefaultControlType = defaultControlType;
                            }

                            //remove ads in profile menu
                            string purchaseRemoveAdsValue = GVariable.Get("PurchaseRemoveAdsValue");
                            if (!string.IsNullOrEmpty(purchaseRemoveAdsValue))
                            {
                                // Trimmed so stray spaces in the server value do not reach
                                // ToggleUnlockButton.
                                ToggleUnlockButton.PurchaseRemoveAdsValue = purchaseRemoveAdsValue.Trim();
                            }

                            string TotalFuelSlotsStr = GVariable.Get("TotalFuelSlots");
                            if (!string.IsNullOrEmpty(TotalFuelSlotsStr))
                            {
                                // int.Parse throws on bad text. The catch then skips the
                                // StartedOffline reset and the ready flag, so _Start keeps
                                // waiting. The same applies to FuelSlotRefillTime and
                                // offerIntervalInHours.
                                TotalFuelSlots = int.Parse(TotalFuelSlotsStr);
                            }

                            string FuelSlotRefillTimeStr = GVariable.Get("FuelSlotRefillTime");
                            if (!string.IsNullOrEmpty(FuelSlotRefillTimeStr))
                            {
                                FuelSlotRefillTime = int.Parse(FuelSlotRefillTimeStr);
                            }


                            string offerIntervalInHours = GVariable.Get("offerIntervalInHours");
                            if (!string.IsNullOrEmpty(offerIntervalInHours))
                            {
                                OfferManager.offerIntervalInHours = int.Parse(offerIntervalInHours);
                            }

                            // starting online
                            if (StartedOffline)
                            {
                                if (AdManager.Instance != null)
                                {
                                    AdManager.Instance.Init();
                                }
                                if (string.IsNullOrEmpty(ConfigFile.UserToken))
                                {
                                    GetToken t = GetComponent<GetToken>();
                                    if (t)
                                    {
                                        t.OnSignIn();
                                    }
                                }
                            }
                            // The ready flag is written only after every key has been applied.
                            // _Start, which waits on ReadyToPlayOffline, therefore loads the scene
                            // with these settings in place.
                            StartedOffline = false;
                            variablesFetched = true;
                            PlayerPrefs.SetInt("GetConfigVariables", 1);
                            Debug.Log("Got GetConfigVariables");

                            // When the local version is below AndroidVersion (number by number; as text
                            // when either is no version number), this shows the update GUI and ends the
                            // coroutine, so SignIn is not reached.
                            Version local, remote;
                            // Example: bundleVersion "1.9" against AndroidVersion "1.10" compares
                            // 1.9 with 1.10 as numbers, gives a negative result and asks for an
                            // update. When AndroidVersion is missing, TryParse fails and
                            // string.Compare("1.9", null) is positive, so no update is asked for.
                            int res = Version.TryParse(GameConfig.bundleVersion, out local) && Version.TryParse(version, out remote) ? local.CompareTo(remote) : string.Compare(GameConfig.bundleVersion, version);
                            if (res < 0)
                            {
                                AskForUpdate();
                                yield break;
                            }
                        }
                        else
                        {

                            // An error in the reply is only logged. The flag stays unset and
                            // control falls through to SignIn while StartedOffline is false.
                            Debug.LogError(GVariable.reply.Error);
                        }

                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                else
                {
                    // Marks the session offline. In the splash scene it selects the profile for
                    // the current id, and for beta testers it waits for authorization, before the
                    // 3 s retry delay.
                    Debug.LogError("Network Checker Error " + error);
                    StartedOffline = true;
                    if (Application.loadedLevelName.Equals("SplashScene"))
                    {
                        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);

                        // has to wait because may change last selected car
                        // lets support invite
                        if (ConfigFile.BetaTesters)
                        {
                            while (!BetaTesterHandler.authorized)
                            {
                                yield return new WaitForSeconds(0.1f);
                            }
                        }

                    }
                    yield return new WaitForSeconds(3);
                    // Started by name as a separate coroutine. This copy then reaches the
                    // StartedOffline check below and ends without calling SignIn.
                    StartCoroutine("GetConfigVariables");
                }
            }

            if (StartedOffline)
            {
                yield break;
            }

        }

        // Reached when variables were already fetched, or when the current version is not older
        // than the server's. It is also reached after an unusable reply while StartedOffline is
        // false.
        SignIn();

    }

    /// <summary>
    /// Reactivates every car button and car object, so cars dropped from the server list become
    /// visible again. It saves the list and lets InstantiateCars re-hide cars and pick an available
    /// one. It then refreshes each button, re-sorts the grid and asks for a second reposition 0.1 s
    /// later. Exceptions are logged here and do not abort the caller's config loop.
    /// </summary>
    void checkHideCars()
    {
        try
        {
            if (SelectCarGrid.instance != null && SelectCarGrid.instance.carsList != null)
            {
                CarButton[] carButtons = utiles.getAllComponents<CarButton>(SelectCarGrid.instance.carsList);

                foreach (CarButton tc in carButtons)
                {

                    tc.gameObject.SetActive(true);
                }
            }

            if (InstantiateCars.Instance != null)
            {
                CarInformations[] cars = utiles.getAllComponents<CarInformations>(InstantiateCars.Instance.theCars);

                foreach (CarInformations ci in cars)
                {

                    ci.gameObject.SetActive(true);
                }
            }

            string HideCars = GVariable.Get("HideCars");
			// Under debugging the DebugHideCars key replaces HideCars entirely. The two lists are
			// not merged.
			if (ConfigFile.underDebugging)
            {
                HideCars = GVariable.Get("DebugHideCars");

            }
            SaveHiddenCars(HideCars);
            if (InstantiateCars.Instance != null)
            {
                InstantiateCars.Instance.CheckHiddenCars();
                InstantiateCars.Instance.SelectNewCarAvailable();
            }

            if (SelectCarGrid.instance != null && SelectCarGrid.instance.carsList != null)
            {
                CarButton[] carButtons = utiles.getAllComponents<CarButton>(SelectCarGrid.instance.carsList);

                foreach (CarButton tc in carButtons)
                {
                    tc.setInfo();

                }

                SelectCarGrid.instance.carsList.repositionNow = true;
                SelectCarGrid.instance.gridCarButton.CalculatedSorted();
                // Invoked by method name, so renaming repositionCarsIcons breaks this delayed call
                // without a compile error.
                Invoke("repositionCarsIcons", .1f);
            }         
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    void repositionCarsIcons()
    {
        SelectCarGrid.instance.carsList.repositionNow = true;
    }

    /// <summary>
    /// Runs the same sequence as checkHideCars with a list supplied by the caller. It reads
    /// SelectCarGrid.instance without a null check and has no try block, so SelectCarGrid.instance
    /// must exist, and exceptions reach the caller.
    /// </summary>
    public void setHidden(string hidden)
    {
        if (SelectCarGrid.instance.carsList != null)
        {
            CarButton[] carButtons = utiles.getAllComponents<CarButton>(SelectCarGrid.instance.carsList);

            foreach (CarButton tc in carButtons)
            {

                tc.gameObject.SetActive(true);
            }
        }

        if (InstantiateCars.Instance != null)
        {
            CarInformations[] cars = utiles.getAllComponents<CarInformations>(InstantiateCars.Instance.theCars);

            foreach (CarInformations ci in cars)
            {

                ci.gameObject.SetActive(true);
            }
        }

        SaveHiddenCars(hidden);
        if (InstantiateCars.Instance != null)
        {
            InstantiateCars.Instance.CheckHiddenCars();
            InstantiateCars.Instance.SelectNewCarAvailable();
        }

        if (SelectCarGrid.instance.carsList != null)
        {
            CarButton[] carButtons = utiles.getAllComponents<CarButton>(SelectCarGrid.instance.carsList);

            foreach (CarButton tc in carButtons)
            {
                tc.setInfo();

            }

            SelectCarGrid.instance.carsList.repositionNow = true;
            SelectCarGrid.instance.gridCarButton.CalculatedSorted();
            Invoke("repositionCarsIcons", .1f);
        }
    }
    #endregion

    #region Signin

    /// <summary>
    /// With no network it shows the connect-and-retry GUI and returns. Otherwise it shows the
    /// must-sign-in GUI and hands it to SetGui with an empty string.
    /// </summary>
    public void AskSignIn()
    {
        Debug.Log("AskSignin");
        GameObject go = null;
        if (!CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(gameObject);
            return;
        }
        else
        {
            go = GuiManager.ShowYouMustSignIn(gameObject);
        }
        GuiManager.SetGui(go, string.Empty);

    }

    /// <summary>
    /// Does nothing when the user is already authenticated, and the callback is not raised in that
    /// case. On success loginSucceed is stopped and restarted by name, so only one copy runs. On
    /// failure the current id's profile is selected and lastTimeLoggedIn is set to 0.
    /// </summary>
    public void SignIn()
    {
        Debug.Log(" SignIn start");

        if (!Social.localUser.authenticated)
        {

            Debug.Log(" sigin try Please wait...");

            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("finally sign in done with result success : " + success);
                if (success)
                {
                    StopCoroutine("loginSucceed");

                    StartCoroutine("loginSucceed");

                }
                else
                {
                    Debug.Log("failed to Authenticate ");
                    PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
                    if (Application.loadedLevelName.Equals("SplashScene"))
                    {
                        StartCoroutine(GetAd());
                    }
                    PlayerPrefs.SetInt("lastTimeLoggedIn", 0);
                }

                if (SignInCallBack != null)
                {
                    SignInCallBack();
                }
                return;
            });
        }
    }

    /// <summary>
    /// Ids starting with "g" are checked against the server first. The coroutine waits a frame at a
    /// time for a token, then repeats the request every 2 s until one arrives without a transport
    /// error. A clean reply replaces the id with reply.userID. A reply error keeps the previous
    /// ConfigFile.UserId and blocks HasProperId. A parse exception keeps the Social id. Other ids
    /// are used as they are.
    /// </summary>
    IEnumerator loginSucceed()
    {
        if (Application.loadedLevelName.Equals("SplashScene"))
        {
            StartCoroutine(GetAd());
        }

        bool verifyFailed = false;
        string CurrentUserId = Social.localUser.id;
        UnityEngine.Debug.Log("loginSucceeded with UserId: " + CurrentUserId);
        PlayerPrefs.SetInt("lastTimeLoggedIn", 1);
        if (CurrentUserId.StartsWith("g"))
        {
            Debug.Log("wait token to be ready");
            while (string.IsNullOrEmpty(ConfigFile.UserToken))
            {
                yield return null;
            }
            Debug.Log("token is ready");
            while (true)
            {
                Debug.Log("verify_id CurrentUserId ==  " + CurrentUserId + " bundle == " + GameConfig.bundleIdentifier);
                WWWForm form = new WWWForm();
                
                form.AddField("token", ConfigFile.UserToken);
                form.AddField("userID", CurrentUserId);
                form.AddField("bundle", GameConfig.bundleIdentifier);

                string url = ConfigFile.InAppVerificationServer + "verify_id.jsp";
                WWW www = RequestManager.Get(url, form);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        NetworkChecker.VerifyIdReply reply = LitJson.JsonMapper.ToObject<VerifyIdReply>(www.text);
                        Debug.Log("Verify id reply : " + www.text);

                        if (string.IsNullOrEmpty(reply.error))
                        {
                            CurrentUserId = reply.userID;
                            Debug.Log("changing user id to " + CurrentUserId);
                        }
                        else
                        {
                            string error = string.Format("You got id {0} but server couldn't verify it {1}", CurrentUserId, reply.error);
                            Debug.LogError(error);
                            CurrentUserId = ConfigFile.UserId;
                            verifyFailed = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    break;
                }
                else
                {
                    Debug.LogError(www.error);
                    yield return new WaitForSeconds(2);
                }


            }
        }
        Debug.Log("success");
        Debug.Log("Authenticated with user " + Social.localUser.userName);
        Debug.Log("old user id " + ConfigFile.UserId);
        // Compared before ConfigFile.UserId is overwritten. It decides below whether the
        // profile-reload steps run.
        bool idChanged = ConfigFile.UserId != CurrentUserId;
        Debug.Log("change in ids " + idChanged);
        ConfigFile.UserId = CurrentUserId;
        Debug.Log("new UserId: " + ConfigFile.UserId);
        if (!verifyFailed)
        {
            ConfigFile.HasProperId = true;
        }
        PlayerConfig.GetPlayerConfig(ConfigFile.UserId);


        // Runs on its own. Its name write happens after the response, by which time the profile
        // for the new id is already selected. The playerName read below may still be the earlier
        // stored value.
        StartCoroutine(_GetPlayerInfo(CurrentUserId));

        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        PlayerPrefsWrapper.SetString("SocialID", ConfigFile.UserId);
        if (idChanged)
        {
            // The profile-reload steps run only outside SplashScene: receipts are cleared, the
            // reloaded notice is shown, and the inbox and avatar are told about the change.
            if (!Application.loadedLevelName.Equals("SplashScene"))
            {
                if (InAppRecieptManager.Instance != null)
                {
                    InAppRecieptManager.Instance.reciepts = null;
                }

                GuiManager.ShowProfileIsReloaded(gameObject);

                if (InboxManager.instance != null)
                {
                    InboxManager.instance.OnLogout();
                }
                if (AvatarManager.Instance != null)
                {
                    AvatarManager.Instance.OnLogInChanged();
                }
            }     
        }
        else
        {
            Debug.Log("No change in logged in user");
        }

        if (DriftClubManager.instance != null)
        {
            DriftClubManager.instance.ChangeName(PlayerPrefsWrapper.GetString("playerName", ConfigFile.UserId));
        }

        GameData.Upload(null, null);
     
        yield break;
    }



    IEnumerator _GetPlayerInfo(string playerId)
    {
        WWW www;
        WWWForm getplayerForm = new WWWForm();
        // The server id is the player id, then the "_#$_" separator, then the bundle identifier.
        playerId = playerId + "_#$_" + GameConfig.bundleIdentifier;
        getplayerForm.AddField("userID", playerId);

        getplayerForm.AddField("bundle", GameConfig.bundleIdentifier);
        getplayerForm.AddField("myID", ConfigFile.UserIDWithBundle);
        www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", getplayerForm);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {

            Debug.Log(string.Format("get_player_info {0}", www.text));
            PlayerInfoReply reply = LitJson.JsonMapper.ToObject<PlayerInfoReply>(www.text);
            // The server name is used only when there is no error and the name is not empty.
            // Otherwise the Social user name is stored as a fallback, if signed in. GarageName is
            // refreshed in every case.
            if (string.IsNullOrEmpty(reply.error) && !string.IsNullOrEmpty(reply.name))
            {
                PlayerPrefsWrapper.SetString("playerName", reply.name);
            }
            else
            {
                if (Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.userName))
                {
                    PlayerPrefsWrapper.SetString("playerName", Social.localUser.userName);
                }
                Debug.LogError(reply.error);
            }
        }
        else
        {
            if (Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.userName))
            {
                PlayerPrefsWrapper.SetString("playerName", Social.localUser.userName);
            }
            Debug.LogError(www.error);
        }
        if (GarageName.instance != null)
        {
            GarageName.instance.Refresh();
        }

    }

    public void SignOut()
    {
        // Shows the confirmation only. The sign-out itself is done by DoSignOut.
        GameObject go = GuiManager.ShowSignOutConfirmation(gameObject);

        GuiManager.SetGui(go, string.Empty);
    }

    /// <summary>
    /// Leaves ConfigFile.UserId and the selected profile as they are. Only the login flag, the
    /// avatar image and the callback are affected, and the inbox is logged out.
    /// </summary>
    public void DoSignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Debug.Log("Signout status : " + Social.localUser.authenticated);
        InboxManager.instance.OnLogout();

        PlayerPrefs.SetInt("lastTimeLoggedIn", 0);

        GoogleAvatar.image = Resources.Load("theme1/HD/Profile") as Texture2D;

        if (SignInCallBack != null)
        {
            SignInCallBack();
        }
    }


    /// <summary>
    /// LitJson maps reply keys to these field names, so renaming a field stops it from being
    /// filled.
    /// </summary>
    public class VerifyIdReply
    {
        public string userID;
        public string error;
    };

    #endregion

    #region Car Hiding on server
    /// <summary>
    /// NewCars becomes the previously hidden cars that are absent from the new list, that is, cars
    /// just unhidden. Saved "A, B,C" with new "A,C" trims to [A,B,C] and gives NewCars "B". The
    /// test is a substring check on the whole new string, so saved "Car1" counts as still hidden
    /// when the new list holds "Car10". A null list clears all hiding.
    /// </summary>
    private void SaveHiddenCars(string HideCars)
    {
        if (string.IsNullOrEmpty(HideCars))
        {
            HideCars = string.Empty;
        }

        string NewCars = string.Empty;

        string savedHideCars = EncryptedPlayerPrefs.GetString("HideCars", string.Empty);

        if (!string.IsNullOrEmpty(savedHideCars))
        {
            string[] splitSaved = savedHideCars.Split(',');
            splitSaved = splitSaved.Select(x => x.Trim()).ToArray();
            List<string> lstSaved = new List<string>(splitSaved);
            for (int i = 0; i < lstSaved.Count; i++)
            {
                // HideCars was turned from null into an empty string above, so Contains is never
                // called on null here.
                if (!HideCars.Contains(lstSaved[i]))
                {
                    if (string.IsNullOrEmpty(NewCars))
                    {
                        NewCars = lstSaved[i];
                    }
                    else
                    {
                        NewCars = NewCars + "," + lstSaved[i];
                    }
                }
            }
        }

        EncryptedPlayerPrefs.SetString("NewCars", NewCars);
        EncryptedPlayerPrefs.SetString("HideCars", HideCars);
        EncryptedPlayerPrefs.Save();
        Debug.Log("Hide cars list from server : " + HideCars);
        Debug.Log("New cars : " + NewCars);
    }

    #endregion

    #region Update
    void AskForUpdate()
    {
        // Shows the update panel and hides the sign-in panel of the same prefab.
        CreateGUI(false);
    }

    void DestroyGUI()
    {
        // Finds the GUI by the name CreateGUI assigns, so both must keep "UpdateGUI".
        GameObject checkUpdateAndSigninGUI = GameObject.Find("UpdateGUI");
        if (checkUpdateAndSigninGUI != null)
        {
            Destroy(checkUpdateAndSigninGUI);
        }
    }

    void CreateGUI(bool sigin)
    {
        // A missing prefab does nothing. Both child panels must exist in the prefab, or the
        // SetActive calls throw.
        GameObject prefab = Resources.Load("UpdateGUI") as GameObject;
        if (prefab != null)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.name = "UpdateGUI";
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);
            GameObject checkUpdate = utiles.findChildByName(go, "CheckUpdateGUI", false);

            checkUpdate.SetActive(!sigin);

            GameObject signinGUI = utiles.findChildByName(go, "SigninRequired", false);
            signinGUI.SetActive(sigin);

        }
    }
    #endregion

    #region Load scene before Garage

    // load scene we we may wait till all is ready
    public void LoadScene()
    {
        StartCoroutine(_LoadScene());
    }

    /// <summary>
    /// When there is no network it marks the session offline and selects the profile. Beta testers
    /// wait for authorization before the level loads. The logged time covers only the LoadLevel
    /// call.
    /// </summary>
    IEnumerator _LoadScene()
    {
        if (!CheckInternetConnection())
        {
            StartedOffline = true;
            PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        }

        // has to wait because may change last selected car
        // lets support invite
        if (ConfigFile.BetaTesters)
        {
            while (!BetaTesterHandler.authorized)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        float t = Time.realtimeSinceStartup;
        Application.LoadLevel(sceneToLoad);
        Debug.Log("Loading level " + sceneToLoad + " tooks " + (Time.realtimeSinceStartup - t).ToString("0.00"));
    }
    #endregion    

    #region Ad
    IEnumerator GetAd()
    {
        Debug.LogError("Not used");
        yield break;
    }

    /// <summary>
    /// Throws on a null adInfo. A missing "Ad" prefab silently skips the setup.
    /// </summary>
    private void SetupAdGui(AdInfo adInfo)
    {
        if (adInfo == null)
        {
            throw new ArgumentNullException("adInfo");
        }
        GameObject prefab = Resources.Load("Ad") as GameObject;
        if (prefab != null)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.name = "Ad";
            go.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);

            AdSplash ag = utiles.findChildByName<AdSplash>(go, "AdGui", false);
            ag.Setup(adInfo);

        }
    }


    #endregion

    public ProductConfiguration GetProductConfigById(string id)
    {
        string productId = id;
        // For this one bundle identifier, ids get a "DWS_" prefix unless they already contain it
        // somewhere. For example, "coins100" becomes "DWS_coins100". Find returns null when
        // nothing matches, and null is also returned when the list is null or empty.
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            if (!id.Contains("DWS_"))
            {
                productId = "DWS_" + id;
            }
        }

        if (productConfigurations != null && productConfigurations.Count > 0)
        {
            return productConfigurations.Find(x => x.id.Equals(productId));
        }
        else
        {
            Debug.LogError("GetProductConfigById + id - " + productId + " is not found bcz productConfiguration value is null");
            return null;
        }
    }

    /// <summary>
    /// Reports only the device's network type as LAN or carrier. It does not show that the server
    /// actually answers.
    /// </summary>
    public static bool CheckInternetConnection()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
                    || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    #region Time Event

    /// <summary>
    /// Defaults that ChatMessageInterval, TotalFuelSlots and FuelSlotRefillTime overwrite after a
    /// successful config fetch.
    /// </summary>
    public static int ChatInterval = 5;
    public static int TotalFuelSlots = 10;
    public static int FuelSlotRefillTime = 20;

    #endregion

    /// <summary>
    /// Raised after each successful time event response. It is never raised while getTimeEvent
    /// keeps retrying after errors.
    /// </summary>
    public static Action OnGetTimeEvent;
}
