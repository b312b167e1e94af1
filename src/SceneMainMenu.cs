/*
 * Drives the main menu's startup sequence as a per-frame state machine held in mState. Start
 * initialises the game managers, loads the saved profile and audio, and installs a one-shot
 * completion callback. Update then advances mState one step per frame: connect, fetch patch
 * metadata, load local asset bundles, offer and download patches, log in, load save data, and
 * finally change scene. Confirmation boxes and GUI button handlers move the machine out of its
 * waiting states, and a loading bar calls mOnLoadEnd once its progress reaches 1. The status text
 * under the bar is taken from m_baseLoadingText and animated with trailing dots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMainMenu : SceneGUI
{

    #region Public Types
    /// <summary>
    /// Startup stages in rough order of progress. Update reads the current value each frame, and
    /// some values are set only from callbacks, confirmation boxes or button handlers rather than
    /// by Update itself.
    /// </summary>
    public enum NetworkProgressState { NotConnected, Connecting, CheckPatch, PatchingFailed, LocalLoading, LocalLoadComplete, AwaitingPatchConfirmation, Patching, PatchComplete, CheckLogin, LoggingIn, LoadingPlayerSaveData, GameStarting };
    #endregion Public Types

    #region Private Types
    /// <summary>
    /// Signature of the one-shot callback that UpdateProgressBar runs when progress reaches 1.
    /// </summary>
    private delegate void LoadEndDelegate();
    #endregion Private Types

    /// <summary>
    /// Modulus for the dot animation in Update: the count cycles 1, 2, 3, 1, so at most three dots
    /// follow the base text.
    /// </summary>
    private const int M_DOT_LIMIT = 4;
    /// <summary>
    /// Seconds, since it is compared against a sum of Time.deltaTime, that must build up before the
    /// dot count advances.
    /// </summary>
    private const float M_LOADING_DOT_INTERVAL = 0.75f;

    #region Variables
    [SerializeField]
    [Header("GUI Pointers")]
    private GameObject guiConnectingToServerText;

    [Header("Variables")]
    public NetworkProgressState mState = NetworkProgressState.NotConnected;

    /// <summary>
    /// Profile loaded by ApplySavedSettings. It must be set before Start reads IsLoadFromServer,
    /// and the later stages read it too.
    /// </summary>
    private SaveGame m_saveGame;
    /// <summary>
    /// Login panel built by DisplayLogin. It is non-null only while that panel exists, and
    /// DisplayLogin will not build a second panel while it is set.
    /// </summary>
    private GameObject mLoginContainer;

    [SerializeField]
    private GameObject guiInternetRequiredText;

    /// <summary>
    /// Status text shown with animated dots. Setting it to string.Empty makes Update clear and hide
    /// the connecting text.
    /// </summary>
    private string m_baseLoadingText;
    /// <summary>
    /// Seconds built up since the last dot step. Reset to 0 each time the dot count advances.
    /// </summary>
    private float m_loadingInterval = 0;
    private int m_dotCount;

    /// <summary>
    /// Runs once, when UpdateProgressBar sees progress &gt;= 1, and is then set to null. Start
    /// assigns the handler for local loading and NetworkUserApprovedUpdates replaces it for patch
    /// downloads.
    /// </summary>
    private LoadEndDelegate mOnLoadEnd;

    [SerializeField]
    private GameObject guiLoadingBarUIContainer;

    [SerializeField]
    private UnityEngine.UI.Image guiBarMask;

    [SerializeField]
    private GameObject guiPatchText;

    [SerializeField]
    private GameObject guiProgressText;

    [SerializeField]
    private GUILitePanel guiPanelGlow;
    #endregion Variables

    #region Public Methods
    /// <summary>
    /// Resets the stage to NotConnected each time the scene object wakes, so startup always begins
    /// with the connection check.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        mState = NetworkProgressState.NotConnected;
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Start()
    {
        // The manager and data initialisations come before ApplySavedSettings, and
        // ApplySavedSettings must run before m_saveGame is read further down.
        SceneSettings.InitGachaPixelOffsets();

        PlayerInventoryManager.Instance.Init();
        DarkletTeamManager.Instance.Init();

        SceneText.Init();
        TextManager.Instance.Init();

        AchievementsManager.Instance.LoadAchievements();

        ItemSettings.LoadBossRushRewards();

        IAPStore.Instance.Init();

        FriendsList.Instance.Init();

        ApplySavedSettings();
        AchievementsManager.Instance.InitGooglePlay();

        AnalyticsManager.Instance.Init();

        // On Android, reads through JNI the package name of the store that installed the app.
        // OnConfirmBox uses it to choose what an outdated-version prompt opens. The using blocks
        // dispose each Java reference once it has been used.
        if (Application.platform == RuntimePlatform.Android) {
            using (AndroidJavaClass unityPlayer =
                new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = 
                    unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    string BundleID = currentActivity.Call<string>("getPackageName");

                    using (AndroidJavaObject packageManager = 
                        currentActivity.Call<AndroidJavaObject>("getPackageManager")) 
                    {
                        string InstallerID = packageManager.Call<string>("getInstallerPackageName", new object[] {BundleID});                        
                        Settings.ANDROID_INSTALLER_PACKAGE_NAME = InstallerID;
                        Debug.Log("App store identifier: " + InstallerID);
                    }
                }
            }
        }

        // Restricts automatic rotation to the two portrait orientations.
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;

        AudioManager.Instance.FlushLibrary();

        SoundLibrary.Load("SoundLibrary", false);
        AudioManager.Instance.PlayLoop((int)SoundLayers.BGM, SoundLibrary.GetSoundLayerString(SoundLayers.BGM));

        // A stored flag of 1 requests a one-time wipe of loaded asset bundles and Unity's download
        // cache. Writing 0 back afterwards makes the wipe happen only once per request.
        if (SaveGameManager.Instance.LoadInt("CacheToClear", 0) == 1)
        {
            DDAssetBundleManager.Instance.UnloadAllAssetBundles(true);
            Caching.CleanCache();

            SaveGameManager.Instance.SaveInt("CacheToClear", 0);
        }

        base.Start();

        // Makes the glow panel pulse by fading back and forth, and rotate on a loop.
        guiPanelGlow.FadeMode = WrapMode.PingPong;
        guiPanelGlow.FadeIn(0.5f, 1.0f);
        guiPanelGlow.AddRotation(0, -360, 60.0f, Easing.TYPE.LERP);
        guiPanelGlow.RotationMode = WrapMode.Loop;

        // Handler for the end of local loading. When the default bundle progress reaches 1, it
        // requests the patch check and moves to LocalLoadComplete, where Update waits for the
        // result.
        mOnLoadEnd = delegate
        {
            AWSAppDataManager.Instance.CheckPatchAvailability();
            mState = NetworkProgressState.LocalLoadComplete;
        };

        // When the profile has not been loaded from the server, fills the announcement with ID
        // "DownloadPrompt". GUIButtonUpHandler matches that ID to handle its Skip and Update
        // buttons.
        if (!m_saveGame.IsLoadFromServer)
        {
            AWSAppDataManager.Announcements announcement = SceneSettings.DownloadPrompt_Announcement;
            announcement.ID = "DownloadPrompt";
            announcement.Title = "Update Now";
            announcement.Content = "Download to enjoy the full game!";
            announcement.Language = "English";
            announcement.URL = string.Empty;
        }

        // Registers the timeout box so it appears if the timer started in the NotConnected stage
        // runs out. GameStart unregisters it.
        AWSNetworkManager.Instance.mTimeoutCallback = NotifyNetworkTimeout;

        m_IsInit = true;
    }

    /// <summary>
    /// Shows the bar at a 0 to 1 fraction, for example 0.456 shows 45%, since the percentage is
    /// floored. At progress &gt;= 1 it runs mOnLoadEnd and hides the bar. The callback changes
    /// mState, so Update stops polling the bar before the next call.
    /// </summary>
    public void UpdateProgressBar( float progress)
    {        
        guiLoadingBarUIContainer.SetActive(true);
        guiBarMask.fillAmount = progress;

        guiPatchText.GetComponent<GUILiteText>().SetText(SceneText.Localized.MainMenu_Loading);
        guiProgressText.GetComponent<GUILiteText>().SetText(Mathf.FloorToInt(progress * 100).ToString() + "%");

        if (progress >= 1.0f)
        {
            mOnLoadEnd();
            mOnLoadEnd = null;
            guiLoadingBarUIContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the bar to current / max and then overwrites the label set by the other overload with
    /// both values floored to two decimals. For example, 12.345 and 50.0 give "12.34" and "50"
    /// before the suffix is added.
    /// </summary>
    public void UpdateProgressBar(float current, float max, string suffix = "")
    {
        UpdateProgressBar(current / max);

        float rounded_current = Mathf.FloorToInt(current * 100) / 100.0f;
        float rounded_max = Mathf.FloorToInt(max * 100) / 100.0f;
        guiPatchText.GetComponent<GUILiteText>().SetText(rounded_current + suffix + " / " + rounded_max + suffix);
    }

    // Checks if currVersion is lower than baseVersion.
    private bool IsVersionNumberLower(string baseVersion, string currVersion) 
    {
        // Parts are compared from left to right, and the first part that differs decides the
        // result. For base "1.2.3" and current "1.2.1", parts 0 and 1 match and then 1 < 3 returns
        // true. For base "1.2.9" and current "1.3.0", part 1 returns false. int.Parse throws on a
        // part that is not numeric, and currVer needs at least as many parts as baseVer.
        string[] baseVer = baseVersion.Split('.');
        string[] currVer = currVersion.Split('.');
        // Assumption is that length of both strings are the same, since the version format is X.X.X
        for (int i = 0; i < baseVer.Length - 1; ++i)
        {
            if (int.Parse(currVer[i]) > int.Parse(baseVer[i]))
                return false;
            if (int.Parse(currVer[i]) < int.Parse(baseVer[i]))
                return true;
        }
        // version number with the same length as well as the same major/minor version number, must have the a lower value in the patch number
        if (int.Parse(currVer[baseVer.Length - 1]) < int.Parse(baseVer[baseVer.Length - 1]))
            return true; 
        // Equal versions are not lower.
        return false;
    }


    public override void Update()
    {
        // On Android, the back key either dismisses a settled announcement by jumping to
        // CheckLogin, or asks whether to quit when no box is open. It is ignored while the scene
        // is unloading or exiting, or once m_BackButtonPressed is set.
        if (Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape) && !m_BackButtonPressed && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_UNLOADED && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING)
            {
                if (SceneManager.Instance.IsAnnouncementsShowing && !SceneManager.Instance.IsAnnouncementAnimating)
                {
                    mState = NetworkProgressState.CheckLogin;
                    m_BackButtonPressed = true;
                }
                else if (SceneManager.Instance.ConfirmBox == null)
                {
                    new ConfirmationBox(SceneText.Localized.MenuHUD_QuitAppWarning, true, "Quit App", string.Empty, false);
                    m_BackButtonPressed = true;
                }
            }

        base.Update();

        // The base update and message pump still run during unloading or exiting. Only the status
        // text and the state machine below are skipped.
        Messenger.Update(Time.deltaTime);

        if (SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_UNLOADED || SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_EXITING) {
            return;
        }

        // Reveals the connecting text whenever a base text is set.
        if (m_baseLoadingText != string.Empty && !guiConnectingToServerText.activeSelf)
        {
            guiConnectingToServerText.SetActive(true);
        }

        if (guiConnectingToServerText != null && guiConnectingToServerText.activeInHierarchy)
        {
            // An empty base text clears and hides the label. Otherwise the dots advance only after
            // M_LOADING_DOT_INTERVAL seconds have built up, and the frame that advances adds no
            // time. Text "X" with a dot count of 2 shows "X..".
            if (m_baseLoadingText == string.Empty) {
                guiConnectingToServerText.GetComponent<GUILiteText>().SetText(string.Empty);
                guiConnectingToServerText.SetActive(false);
            } else if (m_loadingInterval >= M_LOADING_DOT_INTERVAL) {
                m_loadingInterval = 0.0f;

                m_dotCount = (m_dotCount + 1) % M_DOT_LIMIT;
                if (m_dotCount == 0)
                    m_dotCount++;

                string text = m_baseLoadingText;
                for (int i = 0; i < m_dotCount; ++i)
                    text += ".";
                guiConnectingToServerText.GetComponent<GUILiteText>().SetText(text);
            } else {
                m_loadingInterval += Time.deltaTime;
            }
        }

        switch (mState) {
            // Waits until the network manager has left Init, then starts one connection check and
            // a timeout of 90 * 1000. The stage moves on at once, so the check is not repeated on
            // later frames.
            case NetworkProgressState.NotConnected:
                m_baseLoadingText = SceneText.Localized.MainMenu_ConnectingToServer;

                if (AWSNetworkManager.Instance.NetworkState() != AWSNetworkManager.State.Init) {
                    AWSNetworkManager.Instance.CheckConnection();
                    if (Debug.isDebugBuild)
                        Debug.Log("Checking network...");
                    AWSNetworkManager.Instance.StartTimeoutTimer(90 * 1000);
                    mState = NetworkProgressState.Connecting;
                }

                break;
            case NetworkProgressState.Connecting:
                if (!guiConnectingToServerText.activeSelf) {
                    guiConnectingToServerText.SetActive(true);
                }

                // Losing reachability or a network error returns to NotConnected and shows the
                // connection box. The next NotConnected frame can start a fresh check.
                if ((Application.internetReachability == NetworkReachability.NotReachable) || AWSNetworkManager.Instance.NetworkState() == AWSNetworkManager.State.NetworkError) {
                    mState = NetworkProgressState.NotConnected;
                    AWSNetworkManager.Instance.StopTimeoutTimer();
                    NotifyNetworkNeeded();
                } else if (AWSNetworkManager.Instance.NetworkState() == AWSNetworkManager.State.Connected) {
                    // On connection: stops the timeout, sets up asset bundles, records a new or
                    // returning player once, starts the app data fetch, and moves to CheckPatch.
                    AWSNetworkManager.Instance.StopTimeoutTimer();

                    //Force clean asset bundle cache if its a first load 
                    DDAssetBundleManager.Instance.Initialise(SaveGameManager.Instance.LoadInt("FirstLoad", 0) == 0);
                    PlayerPrefs.SetString("Played", "false");

                    {
                        // The "Returned" preference decides which analytics event is sent. The
                        // first run sends "new" and sets it to "true", so every later run sends
                        // "returning".
                        if (PlayerPrefs.GetString("Returned").Equals("true"))
                        {
                            AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.player_update, "returning");

                            Dictionary<string, object> downloadTime = new Dictionary<string, object>
                            {
                                {"Returning",1}
                            };

                            AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.player_update, downloadTime);
                        }
                        else
                        {
                            PlayerPrefs.SetString("Returned", "true");
                            AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.player_update, "new");

                            Dictionary<string, object> downloadTime = new Dictionary<string, object>
                            {
                                {"New",1}
                            };

                            AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.player_update, downloadTime);
                        }
                    }


                    AWSAppDataManager.Instance.FetchData();
                    mState = NetworkProgressState.CheckPatch;
                }
                break;
            case NetworkProgressState.CheckPatch:
                // Waits for the patch metadata. An outdated app version or a positive maintenance
                // downtime stops at PatchingFailed behind a confirmation box. Otherwise local
                // loading starts.
                m_baseLoadingText = SceneText.Localized.MainMenu_CheckingPatchData;

                if (AWSNetworkManager.Instance.NetworkState() == AWSNetworkManager.State.NetworkError) {
                    mState = NetworkProgressState.NotConnected;                   
                    NotifyNetworkNeeded();
                } else if (AWSAppDataManager.Instance.State == AWSAppDataManager.StateProgress.PatchMetaDownloaded) {
                    if (Debug.isDebugBuild) {
                        Debug.Log("Min required version: " + AWSAppDataManager.Instance.MinRequiredAppVersion + ", Installed version: " + Application.version);                       
                        Debug.Log("Server Maintenence Downtime: " + AWSAppDataManager.Instance.ServerDowntime);                       
                    }

                    if(IsVersionNumberLower(AWSAppDataManager.Instance.MinRequiredAppVersion, Application.version))
                    {
                        new ConfirmationBox(SceneText.Localized.MainMenu_OutdatedVersionWarning, false, "OutdatedVersion", string.Empty, false);
                        m_baseLoadingText = string.Empty;
                        mState = NetworkProgressState.PatchingFailed;
                    }
                    else if (AWSAppDataManager.Instance.ServerDowntime > 0) {
                        new ConfirmationBox(string.Format(SceneText.Localized.MainMenu_ServerMaintenenceNotice, AWSAppDataManager.Instance.ServerDowntime), false, "ServerMaintenence", string.Empty, false);
                        m_baseLoadingText = string.Empty;
                        mState = NetworkProgressState.PatchingFailed;
                    } else {
                        NetworkingLoadingDone();
                    }                    
                }
                break;
            case NetworkProgressState.PatchingFailed:
                m_baseLoadingText = string.Empty;
                break;
            case NetworkProgressState.LocalLoading:
                // Polls the default bundle load progress each frame. When it reaches 1, the Start
                // delegate moves on to LocalLoadComplete.
                m_baseLoadingText = string.Empty;

                UpdateProgressBar(DDAssetBundleManager.Instance.DefaultBundleLoadProgress);
                break;
            case NetworkProgressState.LocalLoadComplete:
                // Polls the patch check result every frame until it is one of the three handled
                // states. Any other state keeps this stage waiting.
                if (AWSAppDataManager.Instance.State == AWSAppDataManager.StateProgress.PatchNotAvailable) {
                    if (Debug.isDebugBuild)
                        Debug.Log("No patches avaliable");

                    mState = NetworkProgressState.CheckLogin;

                    // With no patch pending, the profile is marked as loaded from the server, so
                    // Start skips the download prompt setup on later starts.
                    if (!m_saveGame.IsLoadFromServer)
                        m_saveGame.IsLoadFromServer = true;
                } else if (AWSAppDataManager.Instance.State == AWSAppDataManager.StateProgress.PatchError) {
                    if (Debug.isDebugBuild)
                        Debug.Log("Server Error. Skipping Patch");

                    mState = NetworkProgressState.CheckLogin;
                } else if (AWSAppDataManager.Instance.State == AWSAppDataManager.StateProgress.PatchAvailable) {
                    if (Debug.isDebugBuild)
                        Debug.Log("Patches avaliable");

                    // The first time patches are available, the rewards prompt is shown in place
                    // of the plain patch box, and it is shown once because FirstLoad becomes 1.
                    // Later, the patch box appears only for server-loaded profiles or when a
                    // prompt was requested. Otherwise patching is skipped.
                    if (SaveGameManager.Instance.LoadInt("FirstLoad", 0) == 0)
                    {
                        SceneManager.Instance.CreateDownloadRewardsPrompt();
                        SaveGameManager.Instance.SaveInt("FirstLoad", 1);
                        mState = NetworkProgressState.AwaitingPatchConfirmation;
                    }
                    else if (m_saveGame.IsLoadFromServer || m_saveGame.RequiresDownloadPrompt)
                    {
                        m_saveGame.RequiresDownloadPrompt = false;
                        NotifyPatchRequired();
                        mState = NetworkProgressState.AwaitingPatchConfirmation;
                    }
                    else
                    {
                        mState = NetworkProgressState.CheckLogin;
                    }
                }
                break;
            case NetworkProgressState.AwaitingPatchConfirmation:
                // Left only by OnConfirmBox or the announcement buttons.
                break;
            case NetworkProgressState.Patching:
                // Bytes are turned into mebibytes by dividing by 1048576 (2^20), so 5242880 bytes
                // show as 5. The mOnLoadEnd set by NetworkUserApprovedUpdates runs when the
                // fraction reaches 1.
                UpdateProgressBar(AWSAppDataManager.Instance.TotalBytesDownloaded / 1048576.0f, AWSAppDataManager.Instance.TotalBytesToDownload / 1048576.0f, SceneText.Localized.MainMenu_MB);
                break;
            case NetworkProgressState.PatchComplete:

                // Waits while the patch completion handler reloads the scene or shows the failure
                // box.
                break;
            case NetworkProgressState.CheckLogin:
                // Follows the user data manager's login progress: it shows errors, starts the
                // login check, shows the login panel, or updates the status text. A logged-in,
                // ready or loaded state moves on to LoggingIn.
                switch (UserDataManager.Instance.State()) {
                    case UserDataManager.StateProgress.NetworkError:
                    case UserDataManager.StateProgress.LoginError:
                        NotifyLoginError();
                        break;
                    case UserDataManager.StateProgress.NotInit:
                        UserDataManager.Instance.CheckLogin();
                        break;
                    case UserDataManager.StateProgress.RequiresLogin:
                    case UserDataManager.StateProgress.GuestRelogin:
                        // Called every frame in these states. DisplayLogin clears the status text
                        // each time but builds the panel only once.
                        DisplayLogin();
                        break;
                    case UserDataManager.StateProgress.CheckingLogin:
                        if (mLoginContainer != null) {
                            mLoginContainer.SetActive(false);
                        }

                        m_baseLoadingText = SceneText.Localized.MainMenu_CheckingLoginCredentials;
                        
                        break;
                    case UserDataManager.StateProgress.LoggingIn:
                        if (mLoginContainer != null) {
                            mLoginContainer.SetActive(false);
                        }

                        m_baseLoadingText = SceneText.Localized.MainMenu_LoggingUserIntoServer;
                        
                        break;
                    case UserDataManager.StateProgress.LoggedIn:
                    case UserDataManager.StateProgress.Ready:
                    case UserDataManager.StateProgress.ServerSaveDataLoaded:
                        mState = NetworkProgressState.LoggingIn;
                        break;
                }
                break;
            case NetworkProgressState.LoggingIn:
                // A login error shows a box, with a guard so only one appears. A cancelled login
                // logs out and returns to CheckLogin. The switch below still runs on the same
                // frame after either branch.
                if (AWSNetworkManager.Instance.NetworkState() == AWSNetworkManager.State.LoginError || UserDataManager.Instance.State() == UserDataManager.StateProgress.LoginError) {
                    AWSNetworkManager.Instance.StopTimeoutTimer();
                    NotifyLoginError();
                } else if (AWSNetworkManager.Instance.NetworkState() == AWSNetworkManager.State.CancelledLogin) {
                    if (Debug.isDebugBuild) {
                        Debug.Log("Login is cancelled");
                    }
                    AWSNetworkManager.Instance.StopTimeoutTimer();
                    UserDataManager.Instance.LogOut();
                    mState = NetworkProgressState.CheckLogin;
                }

                // Moves a logged-in user on to fetching user data and updates the status text
                // while fetching. Once data is ready, it starts loading the save.
                switch (UserDataManager.Instance.State()) {
                    case UserDataManager.StateProgress.LoggedIn:
                        UserDataManager.Instance.FetchUserData();
                        break;
                    case UserDataManager.StateProgress.FetchingUserData:
                        m_baseLoadingText = SceneText.Localized.MainMenu_FetchingUserData;
                        break;
                    case UserDataManager.StateProgress.FetchingFriendData:
                        m_baseLoadingText = SceneText.Localized.MainMenu_FetchingFriendsData;
                        break;
                    case UserDataManager.StateProgress.Ready:
                    case UserDataManager.StateProgress.ServerSaveDataLoaded:
                        LoadSaveData();
                        break;
                }

                break;
            case NetworkProgressState.LoadingPlayerSaveData:
                m_baseLoadingText = SceneText.Localized.MainMenu_RetrievingServerSaveData;
                // The game starts only when the server save is loaded and neither equipment nor
                // inventory is still loading from the server.
                if (UserDataManager.Instance.State() == UserDataManager.StateProgress.ServerSaveDataLoaded && 
                    !EquipmentManager.Instance.IsLoadingFromServer &&
                    !PlayerInventoryManager.Instance.IsLoadingFromServer)
                    GameStart();
                break;
            case NetworkProgressState.GameStarting:
                break;
        }
    }

    /// <summary>
    /// Shows the download size in mebibytes with two decimals. Confirming it or closing it is
    /// handled in OnConfirmBox as "PatchConfirm" or "Close-PatchConfirm".
    /// </summary>
    public void NotifyPatchRequired() {
        new ConfirmationBox(
            string.Format(SceneText.Localized.MainMenu_UpdateMessage, (AWSAppDataManager.Instance.TotalBytesToDownload / 1048576.0f).ToString("0.00")), SceneText.Localized.MainMenu_UpdateRequired, 
            true, "PatchConfirm", string.Empty, false
        );
    }

    /// <summary>
    /// The error state lasts over many frames, so a box is shown only while none is open.
    /// </summary>
    public void NotifyLoginError() {
        if (SceneManager.Instance.ConfirmBox != null)
            return;
        new ConfirmationBox("Login Error", "Error", false, "LoginErrorConfirm", string.Empty, false);
    }
    /// <summary>
    /// Registered as the network manager's timeout callback in Start. Unlike NotifyLoginError, it
    /// opens a box even if one is already shown.
    /// </summary>
    public void NotifyNetworkTimeout() {
        new ConfirmationBox("Timeout", SceneText.Localized.MainMenu_LoginError, false, "TimeoutErrorConfirm", string.Empty, false);
    }

    /// <summary>
    /// The stage changes first, so the next Update polls for the loaded save rather than calling
    /// this again. Load receives true for signed-in users and false for guests. Lucky wheel rewards
    /// are generated only if none exist yet.
    /// </summary>
    public void LoadSaveData() {
        mState = NetworkProgressState.LoadingPlayerSaveData;

        UserDataManager.Instance.SetServerSaveDataLoadState();

        m_saveGame.Load(!UserDataManager.Instance.IsGuest());

        if (ItemSettings.LuckyWheelRewards == null)
            ItemSettings.GenerateLuckyWheelRewards();
    }

    /// <summary>
    /// Hides the status text, enters GameStarting so Update does nothing more, and stops and
    /// unregisters the timeout. It then repairs profile values and picks the next scene.
    /// </summary>
    public void GameStart() {
        guiConnectingToServerText.SetActive(false);

        mState = NetworkProgressState.GameStarting;
        AWSNetworkManager.Instance.StopTimeoutTimer();
        AWSNetworkManager.Instance.mTimeoutCallback = null;

        m_saveGame.SyncTutorialFlags();
        m_saveGame.DailyLoginCheck();

        m_saveGame.CorrectAchievementCrownAchievement();
        m_saveGame.CorrectDarkletStarCount();

        // Signed-in users take their boss rush high score from the leaderboard. Guests read theirs
        // from local storage.
        if (!UserDataManager.Instance.IsGuest())
            m_saveGame.BossRushHighScore = UserDataManager.Instance.GetLeaderboardScore();
        else
            m_saveGame.LoadBossRushHighScoreLocal();

        // A player who has not finished the tutorial, has no stage one tutorial available and has
        // cleared no level gets the tutorial inventory and reset crowns and stars, then goes to
        // the intro. Anyone else goes to the lobby.
        if (!m_saveGame.TutorialComplete && !m_saveGame.StageOneTutorialAvailable && m_saveGame.LastClearedLevel == 0)
        {
            PlayerInventoryManager.Instance.SetTutorialInventory();
            m_saveGame.ResetAchievementCrowns();
            m_saveGame.ResetDarkletStarCount();
            SceneManager.Instance.GoToScene("SceneIntro");
        }
        else
        {
            SceneManager.Instance.GoToScene("SceneLobby");
        }
    }
    #endregion Public Methods

    #region Private Methods
    /// <summary>
    /// Loads the saved profile and applies its settings. The four effect layers share the AudioSFX
    /// flag, music follows AudioBGM alone, and each layer is set to either full volume or silence.
    /// </summary>
    private void ApplySavedSettings()
    {
        
        
        m_saveGame = (SaveGame)SaveGameManager.Instance.LoadProfile("DarkDotPlayer");
        m_saveGame.CurrWorld = WorldElements.Main_Menu;

        if (m_saveGame.AudioSFX)
        {
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.GUI)), 1.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX)), 1.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX_BOSS_HIT)), 1.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX_LASER)), 1.0f);
        }
        else
        {
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.GUI)), 0.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX)), 0.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX_BOSS_HIT)), 0.0f);
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString((SoundLayers.SFX_LASER)), 0.0f);
        }

        if (m_saveGame.AudioBGM) {
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString(SoundLayers.BGM), 1.0f);
        } else {
            AudioManager.Instance.SetVolume(SoundLibrary.GetSoundLayerString(SoundLayers.BGM), 0.0f);			
        }

        SceneText.SetLocalization(m_saveGame.Language);
    }
    /// <summary>
    /// An open confirmation box gets the press first. Announcement buttons and the language, social
    /// and guest buttons play the select sound. The method returns true only for presses it has
    /// handled.
    /// </summary>
    public override bool GUIButtonDownHandler(GameObject obj) {
        if (SceneManager.Instance.ConfirmBox != null && SceneManager.Instance.ConfirmBox.HandleButtonDown(obj)) {
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-AnnouncementButtons-"))
        {
            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

        switch (obj.GetComponent<GUILiteButton>().ID)
        {
            case "GUI-Button-Language":
            case "GUI-Button-Facebook":
            case "GUI-Button-Guest":
                AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// An open confirmation box gets the release first, then announcement buttons, then the fixed
    /// IDs. The method returns false for IDs it does not recognise.
    /// </summary>
    public override bool GUIButtonUpHandler(GameObject obj) {
        if (SceneManager.Instance.ConfirmBox != null && SceneManager.Instance.ConfirmBox.HandleButtonUp(obj)) {
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-AnnouncementButtons-"))
        {
            // Announcement IDs split on '-', so
            // "GUI-Button-AnnouncementButtons-DownloadPrompt-Skip" gives the announcement ID at
            // index 3 and the action at index 4.
            string[] AnnouncementButtonID = obj.GetComponent<GUILiteButton>().ID.Split('-');

            // Every announcement button advances to the next page, whatever its action is.
            StartCoroutine(SceneManager.Instance.CreateAnnouncementNextPage());

            switch (AnnouncementButtonID[3])
            {              
                case "DownloadPrompt":
                    // Skip goes straight to login. Update shows the patch confirmation box.
                    if (AnnouncementButtonID[4] == "Skip")
                        mState = NetworkProgressState.CheckLogin;
                    else if (AnnouncementButtonID[4] == "Update")
                        NotifyPatchRequired();
                    break;
            }
            return true;
        }

        switch (obj.GetComponent<GUILiteButton>().ID) {
            case "GUI-Button-Language":
                // Toggles between English and Simplified Chinese, and any other locale switches to
                // English. The choice is saved to the profile, and the current scene is reloaded
                // so the text is rebuilt.
                Localizations newLocale = Localizations.English;
                switch (SceneText.CurrLocale) {
                    case Localizations.Chinese_Simplified:
                        newLocale = Localizations.English;
                        break;
                    case Localizations.English:
                        newLocale = Localizations.Chinese_Simplified;
                        break;
                }

                SceneText.SetLocalization(newLocale, true);

                m_saveGame.Language = newLocale;
                m_saveGame.Save();

                SceneManager.Instance.GoToScene(SceneManager.Instance.SceneName);
                
                return true;
            // Consumed without any action.
            case "GUI-Button-CreateAcc":
                return true;
            case "GUI-Button-Login":
                return true;
            case "GUI-Button-Facebook":
                // Hides and drops the login panel after starting the login check, so DisplayLogin
                // can build a fresh panel if login is needed again.
                UserDataManager.Instance.SetLoginPlaform(NetworkData.SocialPlatform.Facebook);
                UserDataManager.Instance.CheckFacebookLogin();
                mLoginContainer.SetActive(false);
                mLoginContainer = null;
                return true;
            case "GUI-Button-Guest":
                UserDataManager.Instance.SetLoginPlaform(NetworkData.SocialPlatform.Guest);
                UserDataManager.Instance.CheckGuestRelogin();
                mLoginContainer.SetActive(false);
                mLoginContainer = null;
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The stage changes first so Update starts polling download progress. The replaced mOnLoadEnd
    /// runs when the download bar reaches 1.
    /// </summary>
    public void NetworkUserApprovedUpdates() {
        mState = NetworkProgressState.Patching;

        AWSAppDataManager.Instance.DownloadPatches();

        mOnLoadEnd = delegate
        {
            mState = NetworkProgressState.PatchComplete;
            // Checks for patches again, and no bytes left to download counts as success. The
            // "LoadFromServer" flag is set to 1, the save is reloaded, and the main menu reloads.
            // Any bytes still pending show the disk space failure box.
            AWSAppDataManager.Instance.CheckPatchAvailability();
            if (AWSAppDataManager.Instance.TotalBytesToDownload == 0)
            {
                // Fake server load state
                if (SaveGameManager.Instance.LoadInt("LoadFromServer", 0) != 1)
                {
                    SaveGameManager.Instance.SaveInt("LoadFromServer", 1);
                }
                SaveGameManager.Instance.SaveGame.Load(false, false);

                //We need to reload main menu so that item counts get reloaded actually reflecting what you have previously downloaded
                SceneManager.Instance.GoToScene("SceneMainMenu");
            }
            else
            {
                // Display error if patch is failed
                new ConfirmationBox(SceneText.Localized.MainMenu_PatchFailureInsufficientDiskSpace, false, "PatchFailure", string.Empty, false);
            }

        };
    }

    /// <summary>
    /// Adds the network manager's error code to the message. Closing the box comes back as
    /// "Close-ConnectionUnavaliable".
    /// </summary>
    private void NotifyNetworkNeeded() {
        new ConfirmationBox(SceneText.Localized.MainMenu_FailedToConnect + " " + AWSNetworkManager.Instance.mErrorCode, false, "ConnectionUnavaliable", string.Empty, false);
    }
    /// <summary>
    /// Called once the patch metadata passes the version and maintenance checks. It starts resource
    /// setup and hands over to the local bundle loading stage.
    /// </summary>
    public void NetworkingLoadingDone() {
        ResourcesManager.Instance.InitResources();
        guiConnectingToServerText.SetActive(false);

        mState = NetworkProgressState.LocalLoading;
    }

    /// <summary>
    /// Clearing the text hides the status label. The early return keeps a single login panel while
    /// one exists.
    /// </summary>
    public void DisplayLogin() {
        m_baseLoadingText = string.Empty;

        if (mLoginContainer != null)
            return;

        guiInternetRequiredText.SetActive(false);
        guiLoadingBarUIContainer.SetActive(false);

        // Builds the login panel anchored at the bottom, with a prompt label, a social login
        // button and a guest button. Their releases are handled in GUIButtonUpHandler.
        mLoginContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Login", new Vector2(0, 430), 5, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.BOTTOM_MIDDLE);

        GameObject loginText = SceneManager.Instance.CreateOutlinedText("Login-Text", SceneText.Localized.MainMenu_LogInVia, new Vector2(0, 0), SceneText.DefaultFont, 5, 40, GUIAnchorPoint.BOTTOM_MIDDLE);
        mLoginContainer.GetComponent<GUILite>().AddChild(loginText);

        GameObject fb_button = SceneManager.Instance.CreateButton("GUI-Button-Facebook", new Vector2(0, 15), "Textures/GUI/mainmenu/mainmenu_fb", 3, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.TOP_MIDDLE);
        mLoginContainer.GetComponent<GUILite>().AddChild(fb_button);
        fb_button.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

        GameObject guest_button = SceneManager.Instance.CreateDynamicButton("GUI-Button-Guest", new Vector2(0, 150), SceneText.Localized.MainMenu_PlayAsGuest, 3, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.TOP_MIDDLE);
        mLoginContainer.GetComponent<GUILite>().AddChild(guest_button);
        guest_button.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);


    }


    /// <summary>
    /// Returns to NotConnected so Update runs the connection check again, and reports the
    /// acknowledgement to the network manager's failure callback.
    /// </summary>
    public void AcknowledgeNetworkError() {
        mState = NetworkProgressState.NotConnected;
        AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(new System.Exception("User Acknowledged error"));
    }
    /// <summary>
    /// Box IDs starting with "Close-" come from closing a box. Confirming "PatchConfirm" or
    /// "DownloadRewards" starts the download, and closing either one skips to login.
    /// </summary>
    public override void OnConfirmBox(Message m) {
        base.OnConfirmBox(m);

        var message = (MessageConfirmBoxConfirm)m;
        switch (message.ID) {
            case "Close-ConnectionUnavaliable":
                if (Debug.isDebugBuild)
                    Debug.Log("Reconnecting");
                AcknowledgeNetworkError();
                break;
            case "Close-OutdatedVersion":
                // The store link opens for the GOOGLE installer and for any other installer, but
                // nothing opens for the AMAZON installer.
                switch (Settings.ANDROID_INSTALLER_PACKAGE_NAME) {
                    case Settings.GOOGLE_INSTALLER_PACKAGE_NAME:
                        Application.OpenURL("market://details?id=" + Settings.BUNDLE_ID);
                        break;
                    case Settings.AMAZON_INSTALLER_PACKAGE_NAME:
                        break;
                    default:
                        Application.OpenURL("market://details?id=" + Settings.BUNDLE_ID);
                        break;
                }
                break;
            case "Close-ServerMaintenence":
                // A maintenance notice allows no way forward, so closing it quits the app.
                Application.Quit();
                break;
            case "Quit App":
                if(Debug.isDebugBuild)
                    Debug.Log("Quitting App");
                Application.Quit();
                break;
            case "PatchConfirm":
            case "DownloadRewards":
                NetworkUserApprovedUpdates();
                break;
            case "Close-PatchConfirm":
            case "Close-DownloadRewards":
                mState = NetworkProgressState.CheckLogin;
                break;
            // The error is acknowledged before the stage is set to CheckLogin and the user is
            // logged out, so CheckLogin begins again from a logged-out state.
            case "Close-LoginErrorConfirm":
                UserDataManager.Instance.NotifyErrorAcknowledged();
                mState = NetworkProgressState.CheckLogin;
                UserDataManager.Instance.LogOut();
                if (Debug.isDebugBuild)
                    Debug.Log("User acknowledged login error");
                break;
            // Logs out without changing mState.
            case "Close-TimeoutErrorConfirm":
                UserDataManager.Instance.LogOut();
                if (Debug.isDebugBuild)
                    Debug.Log("User acknowledged timeout error");
                break;
            case "Close-InventoryError":
                UserDataManager.Instance.LogOut();
                break;
            // A failed patch download reloads the main menu, which starts the sequence again from
            // the connection check.
            case "Close-PatchFailure":
                SceneManager.Instance.GoToScene("SceneMainMenu");
                break;
        }
    }
    #endregion Private Methods
}
