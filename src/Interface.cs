/*
 * Drives the game's whole user interface from one scene-wide singleton, as a state machine over
 * Main, Tutorial, Game and End that switches canvases, the HUD and the settings panels. Each frame
 * Update reads the Monster's health and floor to animate the HUD, shows floor-based tutorial
 * hints, turns the Monster's death into the delayed game-over screen, handles the Escape key and
 * pages shop previews by swipe while the shop is open. PlayerPrefs hold the state that outlives a
 * scene: the games counter, ad removal, the daily-reward timestamp and the coins a reward video
 * can double. Ads, analytics, social sign-in, sharing and native Android dialogs hang off these
 * screen changes and button handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using GoogleMobileAds.Api;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Valrolix.InAppPurchase;
using System;

/// <summary>
/// Other scripts reach this MonoBehaviour through s_Instance, which Awake sets.
/// </summary>
public class Interface : MonoBehaviour
{

    /// <summary>
    /// Screen the UI is in; Pause, the back key, the ad callbacks and the settings panels each
    /// branch on it.
    /// </summary>
    public enum State
    {
        Main,
        Tutorial,
        Game,
        End
    }

    /// <summary>
    /// Swipe directions DetectSwipe can record; the shop only acts on left and right.
    /// </summary>
    public enum Swipe
    {
        None,
        Up,
        Down,
        Left,
        Right,
        UpRight,
        UpLeft,
        DownRight,
        DownLeft
    }

    /// <summary>
    /// Reference vectors for DetectSwipe's dot-product tests; the four diagonals have length √2, so
    /// their tests accept a wider angle than the four axes do.
    /// </summary>
    private class GetCardinalDirections
    {
        public static readonly Vector2 Up = new Vector2(0, 1);    // y more than 0
        public static readonly Vector2 Down = new Vector2(0, -1); // x = 0;  y less than 0
        public static readonly Vector2 Right = new Vector2(1, 0); // x more than 0; y = 0
        public static readonly Vector2 Left = new Vector2(-1, 0); // x less than 0;  y = 0
        public static readonly Vector2 UpRight = new Vector2(1, 1);
        public static readonly Vector2 UpLeft = new Vector2(-1, 1);
        public static readonly Vector2 DownRight = new Vector2(1, -1);
        public static readonly Vector2 DownLeft = new Vector2(-1, -1);
    }

    /// <summary>
    /// True between OpenShop and CloseShop; Update only runs DetectSwipe while this is set, and the
    /// back key closes the shop before anything else.
    /// </summary>
    private bool m_IsShopOpen = false;

    private bool m_ShowingSpinner = false;

    /// <summary>
    /// Whether the daily reward is due, as reported by CheckForDailyReward; Play clears it before
    /// it routes through the reward screen.
    /// </summary>
    private bool m_DRReady;

    /// <summary>
    /// Tutorial hint flags that DoSwipeAndTapStuff uses so each hint is switched on once per range;
    /// DisableNewTutorialItems clears both.
    /// </summary>
    private bool showingTap, showingSwipe;
    /// <summary>
    /// Smallest finger travel in screen pixels that DetectSwipe counts as a swipe, and the divisor
    /// InitSwipeMovement uses.
    /// </summary>
    private float MinSwipeLength = 75;
    private float minTapGap = 0.1f;
    /// <summary>
    /// Floor range for the tap hint: it shows on floors 30 through 39, and the tutorial ends once
    /// the floor passes 40.
    /// </summary>
    private int TUTORIAL_TAP_MIN = 30, TUTORIAL_TAP_MAX = 40;
    /// <summary>
    /// Swipe hints start at TUTORIAL_SWIPE_MIN + 2 (floor 12) and stop before floor 27.
    /// </summary>
    private int TUTORIAL_SWIPE_MIN = 10, TUTORIAL_SWIPE_MAX = 27;
    private int tutorialFloor;
    public bool performingTutorial = true;
    /// <summary>
    /// floorGroup counts six-floor blocks of the swipe hint and is never reset here; swipeSide is
    /// the index (0 or 1) of the swipe image now on screen.
    /// </summary>
    private int floorGroup, swipeSide;

    /// <summary>
    /// Seconds in 24 hours; CheckForDailyReward compares the time since the stored timestamp
    /// against this.
    /// </summary>
    private int TIME_DAILYREWARD = 86400;

    internal static Interface s_Instance;
    private State m_State = State.Main;

    //camera
    [SerializeField]
    internal UnityEngine.Camera m_UiCamera = null;

    [Header("Dev Buttons")]
    [SerializeField]
    internal UnityEngine.UI.Button[] m_DevButtons = null;

    [Header("Canvas")]
    [SerializeField]
    internal Canvas m_MainMenu = null;

    [SerializeField]
    internal Canvas m_InGame = null;

    [SerializeField]
    internal Canvas m_TutorialGame = null;

    [SerializeField]
    internal Canvas m_GameOver = null;

    [SerializeField]
    internal Canvas m_Shop = null;

    [SerializeField]
    internal Canvas m_Spinner = null;

    [SerializeField]
    internal Canvas m_DailyReward = null;

    /// <summary>
    /// Layer groups whose blocksRaycasts is switched off by the spinner, shop and daily-reward
    /// overlays so that input can't reach the screens under them.
    /// </summary>
    [SerializeField]
    internal CanvasGroup m_Level0 = null;
    [SerializeField]
    internal CanvasGroup m_Level1 = null;
    [SerializeField]
    internal CanvasGroup m_Level2 = null;

    [Header("Main Menu")]
    [SerializeField]
    internal UnityEngine.UI.Button m_PlayButton = null;

    [SerializeField]
    internal Animator m_LogoAnimator = null;

    [SerializeField]
    internal RectTransform[] m_MenuHiddenButtons = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_MenuLeaderboardButton = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_RateMyApp = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_RemoveAdsBtn = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_MenuShopNotification = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_ImgDailyReward = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_ImgDailyRewardOnGameOver = null;

    [SerializeField]
    internal Animator m_MainSettingsAnimator = null;

    [SerializeField]
    internal SettingsUI m_MainSettingsUI = null;

    [SerializeField]
    internal Animator m_IngameSettingsAnimator = null;

    [SerializeField]
    internal SettingsUI m_IngameSettingsUI = null;

    [SerializeField]
    internal GameObject m_NewMonsterMain = null;

    [Header("HUD")]
    [SerializeField]
    internal UnityEngine.UI.Image m_HudBackground = null;

    /// <summary>
    /// Normal and warning HUD colours; Update alternates between them while the heart warning is
    /// on.
    /// </summary>
    [SerializeField]
    internal Color m_HudBackgroundColor;

    [SerializeField]
    internal Color m_HudBackgroundColorWarning;

    [SerializeField]
    internal Sprite m_HudHeartIconSprite = null;

    [SerializeField]
    internal Sprite m_HudHeartIconSpriteWarning = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_HudCoinsIcon = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_HudHealthIcon = null;

    [SerializeField]
    internal UnityEngine.UI.Text m_HudCoins = null;

    [SerializeField]
    internal float m_HudCoinsSpeed;

    [SerializeField]
    internal UnityEngine.UI.Text m_HudFloors = null;

    [SerializeField]
    internal UnityEngine.UI.Text m_HudFloorsHeader = null;

    [SerializeField]
    internal UnityEngine.UI.Slider m_HudLifeSlider = null;

    /// <summary>
    /// Both the slider's maximum and the value ResetLife fills it to; Update then feeds Monster
    /// health into the same slider, so health must use the same scale.
    /// </summary>
    [SerializeField]
    internal float m_HudLifeMax = 100.0f;

    /// <summary>
    /// Target the life slider eases toward; Update overwrites it every frame with the Monster's
    /// health.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 1.0f)]
    internal float m_HudLife = 0.0f;

    [SerializeField]
    internal float m_HudLifeSpeed;

    [SerializeField]
    internal RectTransform m_HudPauseMenu = null;

    [SerializeField]
    internal RectTransform m_HudTutorialScreenParent = null;

    [SerializeField]
    internal RectTransform m_HudTutorialScreen = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_TutorialPlayButton;

    [SerializeField]
    internal UnityEngine.UI.Button m_HudPauseButton = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_HudPauseRateMyApp = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_TutorialTap;

    [SerializeField]
    internal UnityEngine.UI.Image m_TutorialTapText;

    [SerializeField]
    internal UnityEngine.UI.Image[] m_TutorialSwipes;

    [Header("Game Over")]
    [SerializeField]
    internal UnityEngine.UI.Text m_GameOverFloors = null;

    [SerializeField]
    internal UnityEngine.UI.Text m_GameOverTotalFloors = null;

    [SerializeField]
    internal UnityEngine.UI.Text m_CoinsInGame = null;

    [SerializeField]
    internal UnityEngine.UI.Text m_AmountToNext = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_VideoRewards = null;

    /// <summary>
    /// Seconds DoGameOver waits after the results are filled in before the game-over canvas
    /// appears.
    /// </summary>
    [SerializeField]
    internal float m_GameOverDelay;

    [SerializeField]
    internal UnityEngine.UI.Button m_GameOverPlayButton = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_GameOverShareButton = null;

    [SerializeField]
    internal UnityEngine.GameObject m_Confetti = null;

    [SerializeField]
    internal UnityEngine.UI.Image m_GameOverShopNotification = null;

    [SerializeField]
    internal UnityEngine.UI.Button m_GameOverAdsBtn = null;

    [SerializeField]
    internal UnityEngine.GameObject m_NewMonsterGameOver = null;

    [SerializeField]
    internal ParticleSystem m_VideoRewardEffect;

    public FilterDistorted gameOverShader;

    [Header("Notifications")]
    [SerializeField]
    internal GameObject m_notifications = null;

    //Google Analytics
    [Header("Google Analytics")]
    [SerializeField]
    internal GoogleAnalyticsV3 m_GA = null;

    // Ads
    [SerializeField]
    [Header("Ads")]
    [Tooltip("AdMob")]
    internal string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    /// <summary>
    /// An interstitial shows at game over when the games count is a non-zero multiple of this
    /// value, e.g. with 4 after games 4, 8 and 12.
    /// </summary>
    [SerializeField]
    internal int m_GamesUntilAds = 4;

    /// <summary>
    /// Games counter mirrored from the "NGames" pref; Play increments it and DoGameOver rereads it.
    /// </summary>
    [SerializeField]
    internal int m_Games = -1;
    [NonSerialized]
    internal BannerView banner;

    //Android Dialogs
    [NonSerialized]
    internal AndroidDialog androidDialog;


    /// <summary>
    /// The heart icon flashes only while this is set; m_LastSwapTime is the time of the next flash
    /// swap and m_SwapState picks which sprite and colour show.
    /// </summary>
    bool m_HeartIconWarn = false;
    float m_LastSwapTime = 0f;
    bool m_SwapState = false;

    /// <summary>
    /// Keeps a second tap on the remove-ads button from starting another purchase until
    /// EnableRemoveAdsBtn clears it.
    /// </summary>
    bool m_RemoveAdsPressed = false;
    /// <summary>
    /// One open flag shared by the main-menu and in-game settings animators.
    /// </summary>
    bool m_isSettingsOpen = false;
    /// <summary>
    /// Set when Pause(false) resumes play so that the next Update runs the GameAudio sound check a
    /// frame later.
    /// </summary>
    bool m_fromPause;
    /// <summary>
    /// Stops repeated back-key presses from stacking exit dialogs; OnPopUpCallBack clears it.
    /// </summary>
    bool m_showingExitDialog = false;
    /// <summary>
    /// Turns on the shop badges on both menus and both new-monster markers when the catalog reports
    /// at least one unlockable item, and hides them otherwise.
    /// </summary>
    private void UpdateShopNotification()
    {
        var can = CatalogManager.instance.Unlockable() > 0;

        m_MenuShopNotification.gameObject.SetActive(can);
        m_GameOverShopNotification.gameObject.SetActive(can);
        m_NewMonsterMain.SetActive(can);
        m_NewMonsterGameOver.SetActive(can);
    }

    /// <summary>
    /// The singleton must be assigned before any other script's Start can reach it; the
    /// daily-reward check runs this early so that m_DRReady is known before the menu appears.
    /// </summary>
    void Awake()
    {
        s_Instance = this;


        InitAdvertisment();
        m_DRReady = CheckForDailyReward();
    }

    /// <summary>
    /// Unity Ads starts only on platforms that report support; elsewhere ViewVideoRewards finds no
    /// video ready and shows its failure message.
    /// </summary>
    void InitAdvertisment()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
        else
        {
            Debug.Log("Platform not supported");
        }
    }

    /// <summary>
    /// A scene started without Loader.manualStart drops straight into Game, and OnEnable has
    /// already shown the in-game canvases for that case.
    /// </summary>
    void Start()
    {
        if (!Loader.manualStart)
        {
            m_State = State.Game;
        }

        // Developer buttons stay visible only in debug builds.
        for (int i = 0; i < m_DevButtons.Length; ++i)
        {
            m_DevButtons[i].gameObject.SetActive(Debug.isDebugBuild);
        }

        // The menu buttons stay hidden until ShowMenuButtons reveals them.
        for (int i = 0; i < m_MenuHiddenButtons.Length; ++i)
        {
            m_MenuHiddenButtons[i].gameObject.SetActive(false);
        }

        // The distortion filter is kept only on devices that pass IsAHighEndDevice; a null
        // gameOverShader makes every later enable or disable step skip.
        if (m_UiCamera != null && IsAHighEndDevice())
        {
            gameOverShader = m_UiCamera.GetComponent<FilterDistorted>();
        }
        else
        {
            gameOverShader = null;
        }
        UpdateShopNotification();
    }

    /// <summary>
    /// Reads the last reward time, saved under "sysString" as DateTime.ToBinary text, and reports
    /// whether 24 hours have passed. It doesn't reset the timestamp when the reward is due;
    /// AccessDailyReward does that when the reward screen opens. With no stored key it treats the
    /// game as a first run, shows the notifications object, stores the current time and returns
    /// false.
    /// </summary>
    private bool CheckForDailyReward()
    {
        if (PlayerPrefs.HasKey("sysString"))
        {
            long temp = Convert.ToInt64(PlayerPrefs.GetString("sysString"));
            //Convert the old time from binary to a DataTime variable
            DateTime oldDate = DateTime.FromBinary(temp);
            Debug.Log("oldDate: " + oldDate);
            //Use the Subtract method and store the result in a timeSpan
            System.DateTime currentDate = System.DateTime.Now;
            Debug.Log("currentDate: " + currentDate);
            System.TimeSpan difference = currentDate.Subtract(oldDate);
            Debug.Log("Difference: " + difference);
            // Ticks are 100 ns each, so dividing by TicksPerSecond gives whole seconds. Example:
            // 1 day 2 h is 936,000,000,000 ticks, which gives 93,600 s and clears the 86,400 threshold.
            long secondsDif = difference.Ticks / System.TimeSpan.TicksPerSecond;
            Debug.Log("DIF IN SECONDS : " + secondsDif);
            // Example: 23 hours give 82,800 s, below 86,400, so no reward; 24 hours or more return
            // true.
            if (secondsDif < TIME_DAILYREWARD)
            {

                Debug.Log("Less than 24 HR");
                return false;
            }
            else if (secondsDif >= TIME_DAILYREWARD)
            {

                Debug.Log("CONGRATS!!!! REWARD");
                return true;
            }
            else
            {
                Debug.Log("WE LOST REWARD");
                PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
                PlayerPrefs.Save();
                return true;
            }
        }
        else
        {
            m_notifications.SetActive(true);
            //Exp: that's the first time that we play
            PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
            PlayerPrefs.Save();
            return false;
        }
    }

    /// <summary>
    /// Counts as high-end at 4 or more processor cores and at least 1024 MB of system memory; any
    /// other device returns false.
    /// </summary>
    private bool IsAHighEndDevice()
    {
        int cores = SystemInfo.processorCount;

        if (cores >= 4)
        {
            if (SystemInfo.systemMemorySize >= 1024)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Chartboost handlers are attached here and removed in OnDisable, so a disabled interface gets
    /// no ad callbacks. ResetLife runs first so that the slider starts full before the HUD shows.
    /// </summary>
    void OnEnable()
    {
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        ResetLife();
        // Manual start shows the main menu; otherwise the in-game and tutorial canvases show at
        // once.
        m_MainMenu.gameObject.SetActive(Loader.manualStart);
        m_InGame.gameObject.SetActive(!Loader.manualStart);
        m_TutorialGame.gameObject.SetActive(!Loader.manualStart);
        UpdateCoins();
        UpdateCurrentFloor();

        // Only the menu path caches the main-menu interstitial, which ShowAdOnInit later shows.
        if (Loader.manualStart)
        {
            CacheInitInterstitial();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Clicking an interstitial toggles pause; Pause(bool) returns early unless the state is Game.
    /// </summary>
    void didClickInterstitial(CBLocation location)
    {
        Pause();
    }

    /// <summary>
    /// Chartboost asks before every interstitial; ads may appear only on the main menu or the
    /// game-over screen, never during play or the tutorial.
    /// </summary>
    bool shouldDisplayInterstitial(CBLocation location)
    {
        return m_State == State.End || m_State == State.Main;
    }

    void didClickBanner()
    {
        Pause();
    }

    /// <summary>
    /// Mirrors OnEnable, so that each enable adds the handlers exactly once.
    /// </summary>
    void OnDisable()
    {
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
    }

    /// <summary>
    /// Wipes every saved pref, including coins, games counter, ad removal and reward time, and
    /// reloads scene index 0.
    /// </summary>
    public void DeleteData()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Application.LoadLevel(0);
    }

    /// <summary>
    /// If sign-in is needed, Authenticate is given ReopenLeaderboards as its callback, which
    /// retries this method once sign-in succeeds.
    /// </summary>
    public void OpenLeaderboards()
    {
        if (SocialManager.s_Instance)
        {
            if (!SocialManager.s_Instance.IsAuthenticated)
            {
                SocialManager.s_Instance.Authenticate(ReopenLeaderboards, true);
            }
            else
            {
                if (m_GA != null)
                {
                    m_GA.LogScreen("Leaderboards");
                }
                SocialManager.s_Instance.ShowLeaderboardUI();
            }
        }

        // Invoke finds the method by its name string, so renaming RefreshGooglePlayButton silently
        // stops this delayed refresh of the sign-in button.
        Invoke("RefreshGooglePlayButton", 1);
    }

    /// <summary>
    /// Sign-in callback: refreshes the buttons, then retries only when sign-in worked, so a failed
    /// sign-in doesn't loop back into Authenticate.
    /// </summary>
    void ReopenLeaderboards()
    {
        RefreshGooglePlayButton();

        if (SocialManager.s_Instance.IsAuthenticated)
        {
            OpenLeaderboards();
        }
    }

    public void OnAdBannerPressed()
    {
        Pause();
    }

    public void OnAdBannerFinished()
    {
        Pause();
    }

    public void OpenAchievements()
    {
        if (SocialManager.s_Instance)
        {
            if (!SocialManager.s_Instance.IsAuthenticated)
            {
                SocialManager.s_Instance.Authenticate(ReopenAchievements, true);
            }
            else
            {
                if (m_GA != null)
                {
                    m_GA.LogScreen("Achievements");
                }
                SocialManager.s_Instance.ShowAchievementsUI();
            }
        }

        Invoke("RefreshGooglePlayButton", 1);
    }

    void ReopenAchievements()
    {
        RefreshGooglePlayButton();

        if (SocialManager.s_Instance.IsAuthenticated)
        {
            OpenAchievements();
        }
    }

    /// <summary>
    /// Skipped when the "m_AdsRemoved" pref is 1, the purchased flag every ad path here checks.
    /// </summary>
    void CacheInitInterstitial()
    {
        if (!PlayerPrefs.HasKey("m_AdsRemoved") || PlayerPrefs.GetInt("m_AdsRemoved") != 1)
        {
            Chartboost.cacheInterstitial(CBLocation.MainMenu);
        }
    }

    /// <summary>
    /// Shows the cached main-menu interstitial only when ads aren't removed, one is cached, and
    /// GetAPIVersion reports Android API 16 or higher.
    /// </summary>
    public void ShowAdOnInit()
    {
        if (!PlayerPrefs.HasKey("m_AdsRemoved") || PlayerPrefs.GetInt("m_AdsRemoved") != 1)
        {
            if (Chartboost.hasInterstitial(CBLocation.MainMenu) && GetAPIVersion() >= 16)
            {
                Debug.Log("SHOWING ADS");
                Chartboost.showInterstitial(CBLocation.MainMenu);
            }
        }
    }

    /// <summary>
    /// Shows the launch interstitial, reveals the buttons Start hid, and gives the play button
    /// keyboard or gamepad focus. The remove-ads button is hidden once purchased, and the settings
    /// panel is synced with sign-in and mute state.
    /// </summary>
    public void ShowMenuButtons()
    {
        ShowAdOnInit();

        for (int i = 0; i < m_MenuHiddenButtons.Length; ++i)
        {
            m_MenuHiddenButtons[i].gameObject.SetActive(true);
        }

        m_ImgDailyReward.gameObject.SetActive(m_DRReady);
        EventSystem.current.SetSelectedGameObject(m_PlayButton.gameObject);

        if (PlayerPrefs.HasKey("m_AdsRemoved") && PlayerPrefs.GetInt("m_AdsRemoved") == 1)
        {
            Debug.Log("We must hyde the button");
            m_RemoveAdsBtn.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("We must show the button");
            m_RemoveAdsBtn.gameObject.SetActive(true);
        }

        m_MainSettingsUI.CheckGooglePlayButton(State.Main);
        m_MainSettingsUI.ChangeSoundSpriteButton(!GameAudio.instance.soundMuted);
    }

    /// <summary>
    /// Clearing the warning restores the normal sprite and colour at once; setting it leaves the
    /// flashing to Update.
    /// </summary>
    public void UpdateHeartIcon(bool warn)
    {
        if (warn)
        {

        }
        else
        {
            m_HudHealthIcon.sprite = m_HudHeartIconSprite;
            m_HudBackground.color = m_HudBackgroundColor;
        }

        m_HeartIconWarn = warn;
    }

    /// <summary>
    /// Adds one to the number shown on the HUD without touching the Monster's coin count; if the
    /// text doesn't parse as an integer, nothing changes.
    /// </summary>
    public void IncrementCoin()
    {
        int value = 0;

        if (int.TryParse(m_HudCoins.text, out value))
        {
            m_HudCoins.text = (value + 1).ToString();
        }
    }

    /// <summary>
    /// Both HUD refreshes do nothing while no Monster exists.
    /// </summary>
    public void UpdateCoins()
    {
        if (Monster.s_Instance)
        {
            m_HudCoins.text = Monster.s_Instance.m_Coins.ToString();
        }
    }

    public void UpdateCurrentFloor()
    {
        if (Monster.s_Instance)
        {
            m_HudFloors.text = Monster.s_Instance.m_LastCachedFloor.ToString();
        }
    }

    /// <summary>
    /// Unpauses first, then kills the Monster; the next Update sees the death and starts the
    /// game-over sequence.
    /// </summary>
    public void GoToGameOver()
    {
        Pause(false);
        Monster.s_Instance.Kill();
    }

    /// <summary>
    /// Runs every frame, and the order matters: the deferred sound check, heart flashing or death
    /// detection, the life slider, tutorial hints, shop swipes, and finally the back key.
    /// </summary>
    void Update()
    {
        if (m_fromPause)

        {
            GameAudio.instance.CheckSound();
            m_fromPause = false;
        }
        if (Monster.instance && !Monster.instance.m_Dead)
        {
            // Flips icon and colour at most every half second, e.g. a swap at t = 10.2 s sets the
            // next one for 10.7 s.
            if (m_HeartIconWarn && Time.time > m_LastSwapTime)
            {

                m_SwapState = !m_SwapState;
                m_HudHealthIcon.sprite = m_SwapState ? m_HudHeartIconSprite : m_HudHeartIconSpriteWarning;
                m_HudBackground.color = m_SwapState ? m_HudBackgroundColor : m_HudBackgroundColorWarning;
                m_LastSwapTime = Time.time + 0.5f;
            }
        }
        else if (m_State != State.End)
        {
            // Reached when the Monster is missing or dead; DoGameOver sets State.End at once, so
            // this branch fires only once per game.
            SetPauseButtonActive(false);
            m_HudHealthIcon.sprite = m_HudHeartIconSprite;
            m_HudBackground.color = m_HudBackgroundColor;
            GameOver();
        }

        m_HudLife = Monster.instance ? Monster.instance.m_Health : 0.0f;
        // Eases the slider by the fraction m_HudLifeSpeed × smoothDeltaTime of the remaining gap
        // each frame, so the bar slides rather than jumps.
        m_HudLifeSlider.value = Mathf.Lerp(m_HudLifeSlider.value, m_HudLife, m_HudLifeSpeed * Time.smoothDeltaTime);
        if (performingTutorial && m_State != State.End)
        {
            DoSwipeAndTapStuff();
        }
        if (m_IsShopOpen) DetectSwipe();
        CheckIfBackButtonPressed();
    }

    /// <summary>
    /// Turns a gap over 300 pixels into a number of steps at one per MinSwipeLength, rounded to
    /// nearest (e.g. 400 / 75 = 5.33 gives 5); 300 or less gives 0. Either way it restarts the step
    /// counter and its clock.
    /// </summary>
    void InitSwipeMovement(float swipeGap)
    {

        if (swipeGap > 300)
        {
            nTapsToDo = System.Convert.ToInt32(swipeGap / MinSwipeLength);
        }

        else
            nTapsToDo = 0;

        nTaps = 0;
        tTap = Time.time;

    }

    /// <summary>
    /// Drag state for DetectSwipe: the last anchor point, the current touch point and the drag
    /// vector between them.
    /// </summary>
    private Vector2 _firstPressPos;
    private Vector2 _secondPressPos;
    private Vector2 _currentSwipe;
    /// <summary>
    /// Static and shared across instances; DetectSwipe only ever sets it to None, whereas the
    /// instance field swipeDirection records left and right.
    /// </summary>
    public static Swipe SwipeDirection;

    /// <summary>
    /// Step counters and clock set up by InitSwipeMovement.
    /// </summary>
    int nTaps, nTapsToDo;
    float tTap;
    Swipe swipeDirection;

    /// <summary>
    /// Reads only the first touch. A drag counts once it has moved MinSwipeLength pixels from its
    /// anchor; the anchor then jumps to the current point, so one long drag can page the shop
    /// several times.
    /// </summary>
    public void DetectSwipe()
    {
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                _firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if (t.phase == TouchPhase.Moved)
            {
                _secondPressPos = new Vector2(t.position.x, t.position.y);
                _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);

                // Make sure it was a legit swipe, not a tap
                if (_currentSwipe.magnitude < MinSwipeLength)
                {
                    SwipeDirection = Swipe.None;
                    return;
                }

                // After normalising, each test compares the drag direction with a reference
                // vector; above 0.906 on an axis means within roughly 25 degrees of it, while a
                // diagonal (length √2) accepts up to about 50 degrees.
                _currentSwipe.Normalize();

                _firstPressPos = _secondPressPos;

                // Swipe up
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Up) > 0.906f)
                {
                    // Vertical drags are accepted but do nothing in the shop.
                    return;
                }

                // Swipe down
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Down) > 0.906f)
                {
                    return;
                }

                // Swipe left
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Left) > 0.906f)
                {
                    // A leftward drag calls MoveRight, and the tests below map rightward drags to
                    // MoveLeft, so content follows the finger.
                    PreviewManager.instance.MoveRight();
                    swipeDirection = Swipe.Left;
                    return;
                }

                // Swipe right
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Right) > 0.906f)
                {
                    PreviewManager.instance.MoveLeft();
                    swipeDirection = Swipe.Right;
                    return;
                }
                // Diagonals are tested only after the four axes, so they catch drags nearer 45
                // degrees and page the shop by their horizontal component.
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpRight) > 0.906f)
                {
                    PreviewManager.instance.MoveLeft();
                    swipeDirection = Swipe.Right;
                    return;
                }
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpLeft) > 0.906f)
                {
                    PreviewManager.instance.MoveRight();
                    swipeDirection = Swipe.Left;
                    return;
                }
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownLeft) > 0.906f)
                {
                    PreviewManager.instance.MoveRight();
                    swipeDirection = Swipe.Left;
                    return;
                }
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownRight) > 0.906f)
                {
                    PreviewManager.instance.MoveLeft();
                    swipeDirection = Swipe.Right;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The back key (Escape on Android) closes the shop before anything else, then acts by state:
    /// exit dialog on the menu, tutorial dismissal, exit dialog on game over unless a Chartboost
    /// view is showing, and otherwise a pause toggle.
    /// </summary>
    private void CheckIfBackButtonPressed()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (m_IsShopOpen)
            {
                CloseShop();
            }
            else
            {
                switch (m_State)
                {
                    case State.Main:
                        if (!m_showingExitDialog)
                        {
                            ShowDialog("EXIT", "Are you sure?");
                        }
                        break;
                    case State.Tutorial:
                        DoneTutorial();
                        break;
                    case State.End:
                        if (!Chartboost.isAnyViewVisible() && !m_showingExitDialog)
                        {
                            ShowDialog("EXIT", "Are you sure?");
                        }
                        break;
                    default:

                        Pause();

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Picks the tutorial hint from the Monster's cached floor on each Update while the tutorial
    /// runs. Trace with floorGroup at 0: floor 12 shows swipe image 1; passing floor 14 (0×6 + 14)
    /// switches to image 0 from floor 15; passing floor 20 switches back to image 1 from floor 21;
    /// both hide at 27. Floors 30 to 39 show the tap hint. Floors 27 to 29 and 40 clear everything,
    /// and any floor above 40 also ends the tutorial.
    /// </summary>
    private void DoSwipeAndTapStuff()
    {
        tutorialFloor = Monster.s_Instance.m_LastCachedFloor;
        if (tutorialFloor >= TUTORIAL_SWIPE_MIN + 2 && tutorialFloor < TUTORIAL_SWIPE_MAX)
        {
            if (!showingSwipe)
            {
                showingSwipe = true;
                swipeSide = 1;
                m_TutorialSwipes[swipeSide].enabled = true;
                m_TutorialSwipes[swipeSide - 1].enabled = false;

                //reset the index and timer for the swipe
                m_TutorialSwipes[swipeSide].GetComponent<ImageSwap>().ResetTime();
            }
            else
            {
                // Threshold floorGroup × 6 + 14 grows by six floors with each switch.
                if (tutorialFloor > (floorGroup * 6) + (TUTORIAL_SWIPE_MIN + 4))
                {
                    floorGroup++;
                    m_TutorialSwipes[swipeSide].enabled = false;
                    // (swipeSide + 1) % 2 flips between 0 and 1.
                    swipeSide = (swipeSide + 1) % 2;
                    m_TutorialSwipes[swipeSide].enabled = true;

                    //reset the index and timer for the swipe
                    m_TutorialSwipes[swipeSide].GetComponent<ImageSwap>().ResetTime();
                }
            }
        }
        else
        {
            // Entering the tap range hides both swipe images first, since the swipe branch no
            // longer runs.
            if (tutorialFloor >= TUTORIAL_TAP_MIN && tutorialFloor < TUTORIAL_TAP_MAX)
            {
                if (!showingTap)
                {
                    showingSwipe = false;
                    m_TutorialSwipes[0].enabled = false;
                    m_TutorialSwipes[1].enabled = false;

                    showingTap = true;
                    m_TutorialTap.enabled = true;
                    m_TutorialTapText.enabled = true;
                    m_TutorialTap.GetComponent<ImageSwap>().ResetTime();
                    m_TutorialTapText.GetComponent<ImageSwap>().ResetTime();
                }
            }
            else
            {
                // Floor 40 itself only clears the hints; the tutorial ends from floor 41 onward.
                if (tutorialFloor > TUTORIAL_TAP_MAX)
                {
                    performingTutorial = false;
                }


                DisableNewTutorialItems();
            }

        }

    }


    /// <summary>
    /// Hides every tutorial hint and resets both flags so the next range can show its hint again;
    /// Pause and DoGameOver call it too.
    /// </summary>
    private void DisableNewTutorialItems()
    {
        showingTap = false;
        showingSwipe = false;
        m_TutorialTap.enabled = false;
        m_TutorialTapText.enabled = false;

        m_TutorialSwipes[0].enabled = false;
        m_TutorialSwipes[1].enabled = false;
    }

    /// <summary>
    /// Adds 1000 coins straight to the "Coins" pref; nothing else on screen is refreshed here.
    /// </summary>
    public void GimmeDaMoney()
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 1000);
    }

    /// <summary>
    /// Each play bumps the saved "NGames" counter and resets "VideoConsumed", so one reward video
    /// is allowed per game. Any banner is torn down before leaving the menu. If the daily reward is
    /// due, it is consumed first and the chosen start method becomes its callback.
    /// </summary>
    public void Play()
    {
        if (PlayerPrefs.HasKey("NGames"))
        {
            m_Games = PlayerPrefs.GetInt("NGames");
        }
        else
        {
            m_Games = 0;
        }
        m_Games++;
        PlayerPrefs.SetInt("VideoConsumed", 0);
        PlayerPrefs.SetInt("NGames", m_Games);
        PlayerPrefs.Save();

        if (banner != null)
        {
            banner.Hide();
            banner.Destroy();
            banner = null;
        }

        if (Loader.instance)
        {
            Loader.instance.FinishLoad();
        }

        // From the game-over screen the scene is reloaded; from the menu play starts in place.
        if (m_State == State.End)
        {
            if (m_DRReady)
            {
                m_DRReady = false;
                AccessDailyReward(StartPlayingPostDaily);
            }
            else
            {
                StartPlayingPostDaily();
            }

        }
        else
        {
            if (m_DRReady)
            {
                m_DRReady = false;
                AccessDailyReward(StartPlaying);
            }
            else
            {
                StartPlaying();
            }
        }
    }
    /// <summary>
    /// Goes back to Game state, hides the in-game settings, saves prefs, then reloads the "Game"
    /// scene for a fresh run.
    /// </summary>
    public void StartPlayingPostDaily()
    {
        m_State = State.Game;
        SetActiveInGameSettings(false);
        PlayerPrefs.Save();
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Starts a run without reloading: caches the game-over interstitial unless ads are removed,
    /// tells the Monster to begin, and switches from menu canvases to the HUD and tutorial
    /// canvases.
    /// </summary>
    public void StartPlaying()
    {
        if (!PlayerPrefs.HasKey("m_AdsRemoved") || PlayerPrefs.GetInt("m_AdsRemoved") != 1)
        {
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }

        m_State = State.Game;

        Monster.instance.FirstPlay();
        DisablePArticleSystems();
        m_MainMenu.gameObject.SetActive(false);
        m_GameOver.gameObject.SetActive(false);
        m_HudBackground.gameObject.SetActive(true);
        SetActiveMainSettings(false);
        m_InGame.gameObject.SetActive(true);
        m_TutorialGame.gameObject.SetActive(true);

        if (gameOverShader != null)
        {
            gameOverShader.enabled = false;
        }
    }

    /// <summary>
    /// Stops the shop's coin rain and the video-reward particles, then hides the particles, so
    /// neither stays on screen over the next view.
    /// </summary>
    private void DisablePArticleSystems()
    {
        if (PreviewManager.instance)
        {
            PreviewManager.instance.DisableRainOfCoins();
        }


        if (m_VideoRewardEffect != null)
        {
            m_VideoRewardEffect.Stop();
            m_VideoRewardEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates a banner only when none exists, so repeated game overs reuse one banner until Play
    /// or RemoveAds destroys it.
    /// </summary>
    void PrepareAdsBanner()
    {
        if (banner == null)
        {
            // Create a 320x50 banner at the bottom of the screen.


            banner = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            // The request marks the simulator as a test device.
            AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
            // Load the banner with the request.
            banner.LoadAd(request);


        }

    }

    /// <summary>
    /// Update calls this once per death; the coroutine does the real work.
    /// </summary>
    void GameOver()
    {
        StartCoroutine(DoGameOver());
    }

    /// <summary>
    /// Sets State.End first, so Update stops calling GameOver and the Escape key and Chartboost now
    /// see the game-over state. Results are filled in while the screen is still hidden; the canvas,
    /// distortion filter, settings, focus and ads follow after m_GameOverDelay.
    /// </summary>
    IEnumerator DoGameOver()
    {
        m_State = State.End;
        m_IngameSettingsUI.CheckGooglePlayButton(m_State);


        DisableNewTutorialItems();

        m_MainMenu.gameObject.SetActive(false);
        m_HudBackground.gameObject.SetActive(false);

        // Floors reached this run; the two texts below come from the "MaxScore" and
        // "CoinsToDouble" prefs.
        m_GameOverFloors.text = (Monster.instance ? Monster.instance.currentFloor : 0).ToString();
        m_GameOverTotalFloors.text = PlayerPrefs.GetInt("MaxScore", 0).ToString();
        m_CoinsInGame.text = PlayerPrefs.GetInt("CoinsToDouble", 0).ToString();
        m_AmountToNext.text = CatalogManager.instance.CoinsToTextAsString();


        // Confetti appears only for a new best score, when the object is assigned.
        if (Monster.instance.m_NewBestScore && m_Confetti)
        {
            m_Confetti.SetActive(true);
        }

        if (PreviewManager.instance)
        {
            PreviewManager.instance.DisableRainOfCoins();
        }

        UpdateShopNotification();

        // Once ads are removed the ads button and any banner go away; otherwise the ads button
        // shows and the daily reward is rechecked in this branch.
        if (PlayerPrefs.HasKey("m_AdsRemoved") && PlayerPrefs.GetInt("m_AdsRemoved") == 1)
        {
            if (m_GameOverAdsBtn != null)
            {
                m_GameOverAdsBtn.gameObject.SetActive(false);
            }
            if (banner != null)
            {
                banner.Hide();
                Debug.Log("Destroy banner");
                banner.Destroy();
                banner = null;
            }
        }
        else
        {
            if (m_GameOverAdsBtn != null)
            {
                m_GameOverAdsBtn.gameObject.SetActive(true);
            }

            m_DRReady = CheckForDailyReward();
            m_ImgDailyRewardOnGameOver.gameObject.SetActive(m_DRReady);
        }



        // The results screen appears only after this delay, so the death can play out first.
        yield return new WaitForSeconds(m_GameOverDelay);
        m_GameOver.gameObject.SetActive(true);

        if (gameOverShader != null)
        {
            gameOverShader.enabled = true;
        }

        SetActiveInGameSettings(true);

        if (m_GA != null)
        {
            m_GA.LogScreen("GameOver");
        }

        EventSystem.current.SetSelectedGameObject(m_GameOverPlayButton.gameObject);

        if (!PlayerPrefs.HasKey("m_AdsRemoved") || PlayerPrefs.GetInt("m_AdsRemoved") != 1)
        {
            m_Games = PlayerPrefs.GetInt("NGames");
			if (GetAPIVersion () >= 16) { 
                // m_Games != 0 keeps a zero count (for instance a fresh session after
                // OnApplicationQuit cleared "NGames") from matching the modulo test.
                if (m_Games != 0 && m_Games % m_GamesUntilAds == 0)
                {
                    Debug.Log("SHOWING ADS");
                    Chartboost.showInterstitial(CBLocation.GameOver);
                }
                // Every qualifying game over on API 16 or higher also ensures a bottom banner
                // exists.
                PrepareAdsBanner();
            }
        }
    }

    /// <summary>
    /// Refills the life bar: the maximum and current value both become m_HudLifeMax.
    /// </summary>
    public void ResetLife()
    {
        m_HudLife = m_HudLifeMax;
        m_HudLifeSlider.maxValue = m_HudLife;
        m_HudLifeSlider.value = m_HudLifeSlider.maxValue;
    }

    public void SetPauseButtonActive(bool active)
    {
        m_HudPauseButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// Losing focus always tries to pause, but Pause(bool) only acts in Game state.
    /// </summary>
    void OnApplicationFocus(bool focused)
    {
        if (!focused)
        {
            Pause(true);
        }
    }

    /// <summary>
    /// Toggle form used by buttons and ad callbacks; it reads the current pause flag from Settings.
    /// </summary>
    public void Pause()
    {
        Pause(!Settings.s_Instance.m_Paused);
    }

    /// <summary>
    /// Tutorial hints are cleared even when the state check below makes the call return early.
    /// Outside Game state the pause flag is left alone.
    /// </summary>
    public void Pause(bool paused)
    {
        DisableNewTutorialItems();
        if (m_State != State.Game)
        {
            return;
        }

        if (Settings.s_Instance)
        {
            Settings.s_Instance.m_Paused = paused;
            m_HudPauseMenu.gameObject.SetActive(paused);

            if (paused)
            {
                if (m_GA != null)
                {
                    m_GA.LogScreen("Pause");
                }
            }
            else
            {
                // paused is false here, so this sets m_fromPause, and Update runs the sound check
                // again on the next frame after resuming.
                m_fromPause = !paused;
            }
        }
        GameAudio.instance.CheckSound();
    }

    /// <summary>
    /// Waits half a second before moving to Tutorial state, showing the tutorial screen, freezing
    /// the Monster and focusing the tutorial play button.
    /// </summary>
    private IEnumerator DoStartTutorial()
    {
        yield return new WaitForSeconds(0.5f);
        m_State = State.Tutorial;
        m_HudTutorialScreenParent.gameObject.SetActive(true);

        Monster.instance.PauseMonster(true);

        m_HudTutorialScreen.gameObject.SetActive(true);

        EventSystem.current.SetSelectedGameObject(m_TutorialPlayButton.gameObject);
    }

    public void StartTutorial()
    {
        StartCoroutine(DoStartTutorial());
    }

    public void ShareScreenResult()
    {
        PublishOnTwitter();


    }

    /// <summary>
    /// Ends the tutorial screen and unfreezes the Monster. "DidTutorial" counts how many times it
    /// was completed, starting from 0 when the key is absent.
    /// </summary>
    public void DoneTutorial()
    {
        m_State = State.Game;
        m_HudTutorialScreenParent.gameObject.SetActive(false);
        m_HudTutorialScreen.gameObject.SetActive(false);
        Monster.instance.PauseMonster(false);
        int count = PlayerPrefs.GetInt("DidTutorial");
        count++;
        PlayerPrefs.SetInt("DidTutorial", count);
        PlayerPrefs.Save();
    }

    //Only called from the button
    public void PublishOnTwitter()
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "PublishTwitter", string.Empty, 0);
        }
        StartCoroutine(DoPublishOnTwitter());
    }

    /// <summary>
    /// Offers one reward video per game, gated by "VideoConsumed" (reset by Play) and an ad being
    /// ready. The callback matches the result by its text: "Finished" pays out, "Skipped" and
    /// "Failed" show messages, and any other result shows its own name.
    /// </summary>
    public void ViewVideoRewards()
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "ShowVideoRewards", string.Empty, 0);
        }
        if (Advertisement.isReady() && PlayerPrefs.GetInt("VideoConsumed", 0) == 0)
        {
            ShowOptions options = new ShowOptions();
            options.pause = true;
            // The game is paused while the video plays; the callback runs when the ad closes.
            options.resultCallback = result =>
            {
                string res = result.ToString();
                int currentCoins = PlayerPrefs.GetInt("CoinsToDouble");
                if (res == "Finished")
                {
                    if (m_VideoRewardEffect != null)
                    {
                        m_VideoRewardEffect.gameObject.SetActive(true);
                        m_VideoRewardEffect.Play();
                    }
                    m_VideoRewards.gameObject.SetActive(false);
                    // Pays out the stored amount once; the display and the stored value are then
                    // doubled with a left shift, e.g. 35 coins: Coins += 35, the text shows 70,
                    // and "CoinsToDouble" becomes 70.
                    PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + currentCoins);
                    PlayerPrefs.SetInt("VideoConsumed", 1);
                    PlayerPrefs.Save();
                    this.UpdateShopNotification();
                    m_CoinsInGame.text = "" + (currentCoins << 1);
                    PlayerPrefs.SetInt("CoinsToDouble", currentCoins << 1);
                    PlayerPrefs.Save();
                    m_AmountToNext.text = CatalogManager.instance.CoinsToTextAsString();
                    Analytics.Log("videoRewards", new Dictionary<string, object> { { "coinsDoubled", currentCoins }, { "status", "finished" } });
                }
                else if (res == "Skipped")
                {
                    ShowMessage(Language.Get("VR_TITLE"), Language.Get("VR_SKIPPED"));
                    Analytics.Log("videoRewards", new Dictionary<string, object> { { "coinsDoubled", currentCoins }, { "status", "skipped" } });
                }
                else if (res == "Failed")
                {
                    ShowMessage(Language.Get("VR_TITLE"), "FAILED");
                    Analytics.Log("videoRewards", new Dictionary<string, object> { { "coinsDoubled", currentCoins }, { "status", "failed" } });
                }
                else
                {
                    ShowMessage(Language.Get("VR_TITLE"), result.ToString());
                    Analytics.Log("videoRewards", new Dictionary<string, object> { { "coinsDoubled", currentCoins }, { "status", "undefinedError" } });
                }


            };

            Advertisement.Show(null, options);
        }
        else
        {
            ShowMessage(Language.Get("VR_TITLE"), Language.Get("VR_FAILED"));
            Analytics.Log("videoRewards", new Dictionary<string, object> { { "coinsDoubled", 0 }, { "status", "NoRewardsAvailable" } });
        }
    }

    public void TraceUnlockCharacters(string characterId)
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "UnlockCharacter", characterId, 0);
        }
    }

    public void RateMyApp()
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "RateMyApp", string.Empty, 0);
        }

        if (Settings.s_Instance.m_Paused)
        {
            Analytics.Log("RateMyApp", new Dictionary<string, object> { { "from", "PauseMenu" } });

        }
        else
        {
            Analytics.Log("RateMyApp", new Dictionary<string, object> { { "from", "MainMenu" } });
        }

        RateDialogPopUp();
    }



    /// <summary>
    /// Shows a native Android message box; closing it only logs.
    /// </summary>
    public void ShowMessage(string messageTitle, string messageToShow)
    {

        AndroidMessage message = AndroidMessage.Create(messageTitle, messageToShow);
		message.OnComplete += OnMessageClose;
    }

	public void OnMessageClose()
	{
		Debug.Log ("Message was just closed");
	}

    /// <summary>
    /// The flag is raised before the dialog opens so that further back presses can't stack dialogs.
    /// </summary>
    public void ShowDialog(string messageTitle, string messageToShow)
    {

        m_showingExitDialog = true;
        androidDialog = AndroidDialog.Create(messageTitle, messageToShow);
        androidDialog.OnComplete += OnPopUpCallBack;
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per dialog, then clears the flag. YES quits the
    /// app, NO only logs, and any other result just closes.
    /// </summary>
    void OnPopUpCallBack(AndroidDialogResult result)
    {

        androidDialog.OnComplete -= OnPopUpCallBack;

        m_showingExitDialog = false;
        switch (result)
        {
            case AndroidDialogResult.YES:
                Debug.Log("Yes button confirmed");
                if (m_GA != null)
                {
                    m_GA.LogEvent("BTN_CLICK", "ExitApp", "YES", 0);
                }
                Application.Quit();				
                break;
            case AndroidDialogResult.NO:
                Debug.Log("No button confirmed");
                if (m_GA != null)
                {
                    m_GA.LogEvent("BTN_CLICK", "ExitApp", "NO", 0);
                }
                break;
        }
    }

    /// <summary>
    /// Builds the rate-us popup with localized texts and the store link; OnRatePopUpClose only logs
    /// the choice.
    /// </summary>
    private void RateDialogPopUp()
    {
        string messageToShow = Language.Get("RATE_MSSG");
        string appUrl1 = "market://details?id=com.obtatralabs.rampage";
        AndroidRateUsPopUp gameRating = AndroidRateUsPopUp.Create(Language.Get("RATE_TITLE"), messageToShow, appUrl1, Language.Get("RATE_YES"), Language.Get("RATE_LATER"), Language.Get("RATE_NO"));
        gameRating.OnComplete += OnRatePopUpClose;
    }

    void OnRatePopUpClose(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.RATED:
                Debug.Log("RATED button pressed");
                if (m_GA != null)
                {
                    m_GA.LogEvent("BTN_CLICK", "RateMyApp", "RATED", 0);
                }
                break;
            case AndroidDialogResult.REMIND:
                Debug.Log("REMIND button pressed");
                if (m_GA != null)
                {
                    m_GA.LogEvent("BTN_CLICK", "RateMyApp", "REMIND", 0);
                }
                break;
            case AndroidDialogResult.DECLINED:
                Debug.Log("DECLINED button pressed");
                if (m_GA != null)
                {
                    m_GA.LogEvent("BTN_CLICK", "RateMyApp", "DECLINED", 0);
                }
                break;
        }
    }

    /*
     * RemoveAds Btn
     */

    public void TrackInAppPurchase(string inAppId)
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", inAppId, string.Empty, 0);
        }
    }

    /// <summary>
    /// Sends the completed purchase to analytics under a single event name, with the product id as
    /// label.
    /// </summary>
    public void TrackInAppPurchaseCompleted(string inAppId)
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "InAppPurchaseCompleted", inAppId, 0);
        }

    }

    /// <summary>
    /// The guard flag blocks duplicate purchases and the spinner blocks other input;
    /// EnableRemoveAdsBtn and HidePreloader are the callbacks that undo each. Product "001" is
    /// passed to the purchase manager as it stands.
    /// </summary>
    public void RemoveAdsBtnClicked()
    {
        if (!m_RemoveAdsPressed)
        {
            ShowPreloader();
            m_RemoveAdsPressed = true;
            TrackInAppPurchase("RemoveAdsBtn");
            PurchaseManager.Instance.BuyItem("001");
        }
    }

    /*
     * Visual Effects
     */

    public void ShowPreloader()
    {
        ShowSpinner();
    }

    public void HidePreloader()
    {
        HideSpinner();
    }

    /*
     * Callbacks
     */
    public void EnableRemoveAdsBtn()
    {
        m_RemoveAdsPressed = false;
    }

    /// <summary>
    /// Purchase success: saves the flag that every ad path checks, logs it, hides both remove-ads
    /// buttons and destroys any banner. It uses s_Instance for the tracking call, which is this
    /// same object.
    /// </summary>
    public void RemoveAds()
    {

        PlayerPrefs.SetInt("m_AdsRemoved", 1);
        s_Instance.TrackInAppPurchaseCompleted("RemoveAdsBtn");

        PlayerPrefs.Save();

        if (m_RemoveAdsBtn !=null)
        {
            m_RemoveAdsBtn.gameObject.SetActive(false);
        }
        if (m_GameOverAdsBtn != null)
        {
            m_GameOverAdsBtn.gameObject.SetActive(false);
        }

        if (banner != null)
        {
            Debug.Log("Destroy banner");
            banner.Hide();
            banner.Destroy();
            banner = null;
        }
    }

    /// <summary>
    /// Must wait for the end of the frame so ReadPixels copies the finished frame into the texture.
    /// The screenshot and a localized message with the current floor and a link go to the native
    /// Twitter composer, and the texture is then destroyed.
    /// </summary>
    IEnumerator DoPublishOnTwitter()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        string text = string.Format(Language.Get("TWITTER_MESSAGE"), Monster.s_Instance.currentFloor, "http://m.onelink.me/YOUR_LINK_ID");
        Native.PresentSocialComposeView(ServiceType.Twitter, text, tex);
        Destroy(tex);
    }

    /// <summary>
    /// Idempotent: a second call while showing does nothing. Blocks input to both layer groups
    /// under the spinner.
    /// </summary>
    public void ShowSpinner(int from=0)
    {
        if (m_ShowingSpinner)
        {
            return;
        }

        m_Level0.blocksRaycasts = false;
        m_Level1.blocksRaycasts = false;

        m_Spinner.gameObject.SetActive(true);
        m_ShowingSpinner = true;
    }

    /// <summary>
    /// Restores input on hide, but Level0 stays blocked while the shop is open, because the shop
    /// itself relies on that blocking.
    /// </summary>
    public void HideSpinner(int from=0)
    {
        if (!m_ShowingSpinner)
        {
            return;
        }

        if (m_IsShopOpen)
        {
            m_Level0.blocksRaycasts = false;
        }
        else
        {
            m_Level0.blocksRaycasts = true;
        }

        m_Level1.blocksRaycasts = true;

        m_Spinner.gameObject.SetActive(false);
        m_ShowingSpinner = false;
    }


    /// <summary>
    /// Continuation saved by AccessDailyReward and run by ExitDailyReward; it is null until
    /// AccessDailyReward has run once.
    /// </summary>
    System.Action callWhenPlayOnDaily;

    /// <summary>
    /// Consumes the reward by saving now as the new "sysString" timestamp, so the next one is due
    /// 24 hours later. It shows the reward screen over a blocked Level0 and remembers where play
    /// should resume.
    /// </summary>
    public void AccessDailyReward(System.Action callback)
    {

        m_NewMonsterGameOver.gameObject.SetActive(false);
        m_NewMonsterMain.gameObject.SetActive(false);

        PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
        PlayerPrefs.Save();

        m_Level0.blocksRaycasts = false;
        m_Shop.gameObject.SetActive(false);
        m_DailyReward.gameObject.SetActive(true);
        m_NewMonsterMain.SetActive(false);
        this.callWhenPlayOnDaily = callback;

    }

    /// <summary>
    /// Exits the screen.
    /// </summary>
    public void ExitDailyReward()
    {
        m_Level0.blocksRaycasts = true;
        m_Shop.gameObject.SetActive(false);
        m_DailyReward.gameObject.SetActive(false);
        // Resumes the Play flow chosen when the reward screen opened, either StartPlaying or
        // StartPlayingPostDaily.
        callWhenPlayOnDaily.Invoke();
    }

    /// <summary>
    /// Idempotent. Clears game-over effects (distortion, confetti, particles) so the shop draws
    /// cleanly, and blocks input to Level0 under it.
    /// </summary>
    public void OpenShop()
    {
        if (m_IsShopOpen)
        {
            return;
        }

        if (gameOverShader != null)
        {
            gameOverShader.enabled = false;
        }

        if (m_Confetti)
        {
            m_Confetti.SetActive(false);
        }

        DisablePArticleSystems();

        m_Level0.blocksRaycasts = false;
        m_Shop.gameObject.SetActive(true);
        m_DailyReward.gameObject.SetActive(false);

        m_NewMonsterMain.SetActive(false);
        m_NewMonsterGameOver.SetActive(false);

        m_IsShopOpen = true;
    }

    /// <summary>
    /// Restores input. Back on the game-over screen it brings back the distortion filter and the
    /// confetti for a new best. The shop badges are then recomputed, since purchases may have
    /// changed what can be unlocked.
    /// </summary>
    public void CloseShop()
    {
        if (!m_IsShopOpen)
        {
            return;
        }
        
        m_Level0.blocksRaycasts = true;
        m_Shop.gameObject.SetActive(false);
        m_DailyReward.gameObject.SetActive(false);
        if (m_State == State.End)
        {
            if (gameOverShader != null)
            {
                gameOverShader.enabled = true;
            }

            if (Monster.instance.m_NewBestScore && m_Confetti)
            {
                m_Confetti.SetActive(true);
            }
        }

        if (PreviewManager.instance)
        {
            PreviewManager.instance.DisableRainOfCoins();
        }

        m_IsShopOpen = false;
        UpdateShopNotification();
    }

    /// <summary>
    /// Signs in and refreshes the button both from the callback and after a two-second Invoke by
    /// name, covering a sign-in that completes without calling back.
    /// </summary>
    public void ConnectToGooglePlay()
    {
        SocialManager.s_Instance.Authenticate(OnAuthenticated, true);
        Invoke("RefreshGooglePlayButton", 2);
    }

    void OnAuthenticated()
    {
        RefreshGooglePlayButton();
    }


    /// <summary>
    /// Both settings buttons flip the same shared flag, so the two panels' animators read one open
    /// state.
    /// </summary>
    public void SettingsButtonPressed()
    {

        RefreshGooglePlayButton();

        m_isSettingsOpen = !m_isSettingsOpen;
        m_MainSettingsAnimator.SetBool("Open", m_isSettingsOpen);
    }

    public void IngameSettingsButtonPressed()
    {
        RefreshGooglePlayButton();

        m_isSettingsOpen = !m_isSettingsOpen;
        m_IngameSettingsAnimator.SetBool("Open", m_isSettingsOpen);
    }

    #region InAppPurchaseBTns
    public void RestorePurchaseBtnClicked()
    {
        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "RestorePurchases", string.Empty, 0);
        }
        PurchaseManager.Instance.RestoreTransation();
    }

    /// <summary>
    /// Mutes or unmutes, then shows the new state's sprite on the panel that was used.
    /// </summary>
    public void SoundBtnClicked()
    {
        GameAudio.instance.MuteUnMuteSound();
        m_MainSettingsUI.ChangeSoundSpriteButton(!GameAudio.instance.soundMuted);
    }

    public void IngameSoundBtnClicked()
    {
        GameAudio.instance.MuteUnMuteSound();
        m_IngameSettingsUI.ChangeSoundSpriteButton(!GameAudio.instance.soundMuted);
    }

    /// <summary>
    /// Logs the click, then opens the developer's store page in the browser or store app.
    /// </summary>
    public void MoreGamesBtnCliked()
    {
		string androidURL = "https://play.google.com/store/apps/developer?id=Obtatra+Labs";

        if (m_GA != null)
        {
            m_GA.LogEvent("BTN_CLICK", "MoreGamesBtnClicked", "Android", 0);
        }

        Application.OpenURL(androidURL);
    }


    #endregion

    #region  AchiementsBtn
    /// <summary>
    /// Same sign-in-then-retry flow as OpenAchievements, which repeats the authentication check
    /// itself.
    /// </summary>
    public void AchievementsBtnClicked()
    {
        if (!SocialManager.s_Instance.IsAuthenticated)
        {
            SocialManager.s_Instance.Authenticate(ReopenAchievements, true);
        }
        else
        {

            OpenAchievements();
        }

    }
    #endregion

    #region SettingsHandle
    /// <summary>
    /// Syncs sign-in and sound sprites before showing the main-menu settings, and always resets the
    /// shared open flag.
    /// </summary>
    void SetActiveMainSettings(bool active)
    {
        if (active)
        {
            m_MainSettingsUI.CheckGooglePlayButton(State.Main);
            m_MainSettingsUI.ChangeSoundSpriteButton(!GameAudio.instance.soundMuted);
        }
        m_MainSettingsUI.gameObject.SetActive(active);
        m_isSettingsOpen = false;
    }

    /// <summary>
    /// Showing the in-game settings hides the coin, health, floor and life HUD elements, and hiding
    /// it brings them back; only hiding resets the shared open flag.
    /// </summary>
    void SetActiveInGameSettings(bool active)
    {
        if (!active)
        {
            m_isSettingsOpen = active;
        }
        else
        {
            m_IngameSettingsUI.CheckGooglePlayButton(m_State);
            m_IngameSettingsUI.ChangeSoundSpriteButton(!GameAudio.instance.soundMuted);
        }

        m_IngameSettingsUI.gameObject.SetActive(active);
        m_HudCoins.gameObject.SetActive(!active);
        m_HudCoinsIcon.gameObject.SetActive(!active);
        m_HudHealthIcon.gameObject.SetActive(!active);
        m_HudFloors.gameObject.SetActive(!active);
        m_HudLifeSlider.gameObject.SetActive(!active);
        m_HudFloorsHeader.gameObject.SetActive(!active);

    }

    /// <summary>
    /// Main-menu settings are always checked as Main; the in-game panel uses the current state.
    /// </summary>
    private void RefreshGooglePlayButton()
    {
        m_MainSettingsUI.CheckGooglePlayButton(State.Main);
        m_IngameSettingsUI.CheckGooglePlayButton(m_State);
    }

    #endregion
    /// <summary>
    /// Resets the saved games counter on quit, so the every-N-games interstitial counts from zero
    /// each session.
    /// </summary>
    void OnApplicationQuit()
    {
        if (PlayerPrefs.HasKey("NGames"))
        {
            PlayerPrefs.SetInt("NGames", 0);

        }
    }

    /// <summary>
    /// Reads the Android API level from Unity's OS description: it skips the four characters of
    /// "API" and its separator and parses up to the next space, e.g. "...API-23 (...)" gives 23.
    /// </summary>
    private int GetAPIVersion()
    {
        string os = SystemInfo.operatingSystem;
        int index = os.IndexOf("API") + 4;
        string[] str = os.Substring(index).Split(' ');
        return int.Parse(str[0]);
    }
}
