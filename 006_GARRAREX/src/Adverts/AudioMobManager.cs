/*
 * Runs audio adverts from the Audiomob plugin in a Unity scene. It first waits for the main
 * service, reads the placement configs, pushes a panel and initialises the plugin, then subscribes
 * to app-state, top-bar, broadcast and video-capture events. Every request goes through
 * PlayAdInternal: it opens the panel, checks fill, records the ad data and starts a coroutine that
 * asks the plugin to play once the app state allows. Plugin callbacks then send metrics, invoke
 * the caller's callback and close the panel. Only one ad runs at a time; a second request is
 * queued or refused, and a queued ad replays a frame after the panel closes.
 */
using System;
using System.Collections.Generic;
using Audiomob;
using Audiomob.Unmanaged;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.LocalisationKeys;
using States.Login;
using GARRAREX.Tech.Utils;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Serialization;

namespace Adverts
{
    /// <summary>
    /// Owns a single Panel_AudioMob instance. Its IsOpen flag is what marks an ad as in progress,
    /// and the play, pause, resume, stop and interstitial paths each check it before acting.
    /// </summary>
    [ServiceImplementation]
    public class AudioMobManager : MonoBehaviour
    {
        // ======================================================================
        // CONSTS
        // ======================================================================

        private const string AD_AVAILABLE_METRIC = "ads_audio_available";
        /// <summary>
        /// Event names passed to MetricsManager.Lockwood. The available metric is sent on each fill
        /// check inside PlayAdInternal, the started metric on AdStarted, and the finished metric on
        /// completion or failure.
        /// </summary>
        private const string AD_STARTED_METRIC   = "ads_audio_started";
        private const string AD_FINISHED_METRIC  = "ads_audio_finished";

        /// <summary>
        /// Sent only through the public SubmitRewardedMetric; nothing in this manager calls that
        /// method itself.
        /// </summary>
        private const string AD_REWARDED_METRIC = "ads_audio_rewarded";

        /// <summary>
        /// The requested placement. Membership in the lookup tables below, not the enum value,
        /// decides the Audiomob ad unit, test forcing, global scope and the reward label sent with
        /// metrics.
        /// </summary>
        public enum AdType
        {
            SkippableTest,
            RewardedTest,

            SkippableGFW,
            RewardedGFW,

            Skippable,

            VacuumGems,
            FreeCoins,
        }

        /// <summary>
        /// Types in this table use the skippable rectangle ad unit and are reported as
        /// non_rewarded; every other type falls back to the rewarded rectangle. Only the keys are
        /// read through ContainsKey, never the bool values.
        /// </summary>
        private static readonly Dictionary<AdType, bool> _SkippableAdTypes = new Dictionary<AdType, bool>
        {
            { AdType.Skippable,     true },
            { AdType.SkippableTest, true },
            { AdType.SkippableGFW,  true },
        };

        /// <summary>
        /// These types force the plugin into test mode for that one request, in addition to the
        /// tools setting captured at initialisation.
        /// </summary>
        private static readonly Dictionary<AdType, bool> _TestAdTypes = new Dictionary<AdType, bool>
        {
            { AdType.SkippableTest, true },
            { AdType.RewardedTest,  true },
        };

        /// <summary>
        /// Global types may start on the Frontend as well as in Live. IsPlayingLocalRewarded
        /// excludes them, so a global ad is paused or resumed rather than stopped on Loading or
        /// Frontend. VacuumGems and RewardedGFW are absent, so they are local and only start in
        /// Live.
        /// </summary>
        private static readonly Dictionary<AdType, bool> _GlobalTypes = new Dictionary<AdType, bool>
        {
            { AdType.FreeCoins,              true },

            { AdType.SkippableTest,          true },
            { AdType.SkippableGFW,           true },
            { AdType.Skippable,              true },

            { AdType.RewardedTest,           true },
        };

        /// <summary>
        /// Label written to the rewarded_type metric field. Types missing here send N/A, and the
        /// available metric overwrites the label with NO FILL when there is no fill.
        /// </summary>
        private static readonly Dictionary<AdType, string> _ReceiveRewardTypes = new Dictionary<AdType, string>
        {
            { AdType.FreeCoins,    "Coins" },
            { AdType.VacuumGems,   "Gems" }
        };

        /// <summary>
        /// Game audio channels that are muted while an ad is audible and unmuted on pause or close;
        /// the video system is muted and unmuted with them.
        /// </summary>
        private static readonly AudioManager.AudioType[] _MuteChannels =
            {
                AudioManager.AudioType.Music,
                AudioManager.AudioType.Ambient,
                AudioManager.AudioType.SFX
            };

        /// <summary>
        /// Seconds between ticks of the interstitial timer. Each qualifying tick adds exactly one
        /// to the elapsed counter, which is compared against the configured seconds.
        /// </summary>
        private const float TIMER_CHECK_INTERVAL = 1f;
        /// <summary>
        /// Seconds between eligibility rechecks once the interstitial timer has run out.
        /// </summary>
        private const float RETRY_INTERVAL       = 5f;

        // ======================================================================
        // STATIC VARIABLES
        // ======================================================================

        private const string AUDIOMOB_LOG_TAG = "AudioMobManager";

        public static bool SHOW_BANNER = true;
        /// <summary>
        /// When true, PlayAdInternal treats every request as unfilled and both fill properties
        /// report false, whatever the plugin says.
        /// </summary>
        public static bool FORCE_NO_FILL = false;

        // ======================================================================
        // PUBLIC VARIABLES
        // ======================================================================
        public bool                                PlayingAd { get { return _Panel != null && _Panel.IsOpen; } }
        /// <summary>
        /// Raised at the end of every plugin playback-status callback that carries an ad sequence.
        /// It passes the raw status, including statuses the manager itself ignores.
        /// </summary>
        public System.Action<AdPlaybackStatus>     OnAdRequestCompletedEvent;
        /// <summary>
        /// Reads 0 while the panel is open. Otherwise it gives the seconds of unscaled time since
        /// _LastAdTime, which is stamped both when a filled request is accepted and when the panel
        /// closes.
        /// </summary>
        public  float TimeSinceLastAd { get { return PlayingAd ? 0 : Time.unscaledTime - _LastAdTime; } }

        /// <summary>
        /// Works like TimeSinceLastAd but holds at 0 only while a skippable type is playing. A
        /// rewarded ad in progress leaves it counting from the last skippable stamp.
        /// </summary>
        public float TimeSinceLastSkippableAd
        {
            get { return PlayingAd && _SkippableAdTypes.ContainsKey(_CurrentAdData.Type) ? 0 : Time.unscaledTime - _LastSkippableAdTime; }
        }

        /// <summary>
        /// Audiomob ad unit id for the request in progress. PlayAdInternal sets it through
        /// GetAdUnitType; ClosePanel and WaitToStopAd clear it to null. Plugin calls for play,
        /// pause, resume, stop and status all use whatever value it holds at that moment.
        /// </summary>
        string CurrentAdUnitType { get; set; }

        /// <summary>
        /// Asks the plugin about the rewarded unit each time it is read, and logs the result.
        /// Unlike AdFillAvailableOnLastCheck, it does not depend on any earlier request.
        /// </summary>
        public bool                                                                  AdRewardFillAvailable { get { return !FORCE_NO_FILL && IsAdAvailable(AudiomobPlugin.AdUnits.RewardedRectangle); } }

        /// <summary>
        /// Cached result that starts false. PlayAdInternal sets it true when it finds fill and
        /// false when it finds none; OnAdFailed sets it false when the reason is NoAdAvailable.
        /// </summary>
        public bool                                                                  AdFillAvailableOnLastCheck { get { return !FORCE_NO_FILL && _AdFillAvailableOnLastCheck; } }

        /// <summary>
        /// True only for a non-global rewarded ad. OnAppStateChanged stops such an ad on Loading or
        /// Frontend instead of pausing or resuming it.
        /// </summary>
        public bool IsPlayingLocalRewarded { get { return PlayingAd && CurrentAdUnitType == AudiomobPlugin.AdUnits.RewardedRectangle && !_CurrentIsGlobal; } }
        public bool IsPlayingSkippable     { get { return PlayingAd && CurrentAdUnitType == AudiomobPlugin.AdUnits.SkippableRectangle; } }

        /// <summary>
        /// Expose the configs read in InitialConfigs. A missing config is replaced there by a
        /// disabled default, so these are non-null once Start has reached InitialConfigs.
        /// </summary>
        public AudioMobVacuumGemsConfig VacuumGemsConfig { get { return _VacuumGemsConfig; } }
        public AudioMobEarnCoinsConfig  EarnCoinsConfig  { get { return _EarnCoinsConfig; } }
        // ======================================================================
        // INTERNAL VARS
        // ======================================================================
        AudioMobSkippableConfig _SkippableConfig;
        AudioMobVacuumGemsConfig _VacuumGemsConfig;
        AudioMobEarnCoinsConfig _EarnCoinsConfig;

        /// <summary>
        /// Snapshot of the settings' ForceTestAds taken at initialisation. PlayAdInternal
        /// overwrites the plugin flag for each request, so this value is written back to the plugin
        /// after each ad and to the settings on destroy.
        /// </summary>
        bool                            _ForceTestAdsToolsSetting = false;
        bool                            m_WaitingForAdStart       = false;
        /// <summary>
        /// Set when PauseAd sends a pause. If the plugin later reports Playing while this is still
        /// set, Update pauses again. It is cleared once the plugin reports Paused or when ResumeAd
        /// sends a resume.
        /// </summary>
        bool                            m_PausePending            = false;
        /// <summary>
        /// Update does nothing until InitializeCallback sets this, so the plugin is not polled
        /// before its initialisation has reported back.
        /// </summary>
        bool m_IsInitialised;
        /// <summary>
        /// True from a capture about-to-start or start event until a stop or abort event. While it
        /// is set, new requests are queued instead of played.
        /// </summary>
        bool                            m_VideoCaptureRunning     = false;

        /// <summary>
        /// Pushed once in Start and reused for every ad. IsOpen marks an ad in progress from
        /// OpenPanel until ClosePanel.
        /// </summary>
        Panel_AudioMob                  _Panel;
        
        /// <summary>
        /// Latest app and top-bar states as delivered by their events. They gate when an ad may
        /// start, and the interstitial timer only counts while they are Live and None.
        /// </summary>
        Main.eAppState                  _AppState;
        TopBarManager.Type              _TopBarState;
        /// <summary>
        /// Unscaled-time stamps of the last accepted request or panel close, and of the last
        /// skippable one. They feed TimeSinceLastAd and TimeSinceLastSkippableAd.
        /// </summary>
        float                           _LastAdTime;
        float                           _LastSkippableAdTime;
        /// <summary>
        /// Set by HaltSkippable. CanShowInterstitialAd refuses interstitials until
        /// SecondsSinceLastAdShownInitial has passed since this stamp. Its starting value of 0
        /// makes that check also block during the first such span of unscaled app time.
        /// </summary>
        float                           _LastHaltSkippableTime;
        bool                            _AdFillAvailableOnLastCheck = false;
        /// <summary>
        /// Count of skippable ads started since the last timer begun on entering Live, where it is
        /// reset to 0. A value of 0 selects the initial timer duration; any higher value selects
        /// the subsequent one.
        /// </summary>
        int                             _InterstitialAdsShownThisSceneSession;
        
        /// <summary>
        /// Holds at most one pending request. It is set when a request arrives during video capture
        /// or when a rewarded request preempts a skippable one. The request replays a frame after
        /// ClosePanel, or through ResumeAd when no panel is open.
        /// </summary>
        private bool                    _HasQueuedAd;
        private AdData                  _QueuedAdData;
        
        /// <summary>
        /// The request being served, created only once fill is confirmed and cleared by ClosePanel.
        /// Metrics and eCPM updates read it, so they must run while it is set.
        /// </summary>
        private AdData                  _CurrentAdData;
        /// <summary>
        /// Whether the current type is in _GlobalTypes. It decides which valid-state rule
        /// WaitForAppStateAndPlay waits for, and whether closing the top bar resumes the ad outside
        /// Live.
        /// </summary>
        private bool                    _CurrentIsGlobal;
        /// <summary>
        /// Caller's completion callback. It is stored only when the request supplies one, and
        /// ClosePanel clears it so an earlier callback does not fire for a later ad.
        /// </summary>
        private System.Action<bool>     _OnCompleteCallback;
        
        /// <summary>
        /// Handle to the running interstitial timer, also used as its "already running" flag. The
        /// coroutine nulls it when it returns; the Frontend state and logout stop it and null it
        /// too.
        /// </summary>
        private Coroutine               _PlayInterstitialTimerCoroutine;
        /// <summary>
        /// Non-null while WaitToStopAd runs, which keeps StopAd from starting a second stop
        /// routine.
        /// </summary>
        private Coroutine               _StopAdRoutine;

        /// <summary>
        /// Status Update saw on the previous frame, so that it acts only on status transitions.
        /// </summary>
        private Audiomob.AdStatus      m_CurrentAdStatus;

        /// <summary>
        /// eCPM reports collected from OnAdPaid during the current ad, positive values only.
        /// ProcessAdFinishedMetrics sends one finished metric per entry and then empties the list.
        /// </summary>
        private List<IAudioAd>         PaidEvent { get; } = new List<IAudioAd>();

        // MONOBEHAVIOURS =======================================================
        
        System.Collections.IEnumerator Start()
        {
            // Waits a frame at a time until the main service exists before it reads configs or
            // pushes the panel through the UI manager.
            while (!Services.Ref.Main.Exists)
            {
                yield return null;
            }

            // Acquire configs
            InitialConfigs();

            // Instantiate the AudioMob panel
            _Panel = Services.UIManager.Push<Panel_AudioMob>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");

            yield return null;
            
            // Start Audiomob.Initialize()
            AudiomobPluginInitialization.InitializePlugin(InitializeCallback);
        }

        void InitializeCallback(bool success)
        {
            // Runs whatever the success flag is: the event subscriptions and m_IsInitialised are
            // set even when initialisation failed, and only this log records the outcome.
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("AudioMob Plugin Initialized: {0}", success));

            Services.Main.OnAppStateChanged += OnAppStateChanged;

            TopBarManager.StateChangedEvent += TopBarStateChangedEvent;
            // Listens for UserDataLoaded broadcasts; LogOutReceiver filters them down to the
            // account logout page state.
            Services.Broadcaster.Register(LogOutReceiver, BroadcastEvent.UserDataLoaded);

            _ForceTestAdsToolsSetting = AudiomobSettings.Instance.ForceTestAds;

            // Clears any pending request so a replay is only triggered by requests made after
            // initialisation.
            _HasQueuedAd = false;
            
            m_IsInitialised = true;
            // Capture start events pause the ad and make PlayAdInternal queue new requests; stop
            // and abort both clear the flag and resume.
            Services.VideoCaptureManager.AboutToStartCaptureCallback += OnVideoCaptureAboutToStart;
            Services.VideoCaptureManager.StartCaptureCallback        += OnVideoCaptureStarted;
            Services.VideoCaptureManager.StopCaptureCallback         += OnVideoCaptureStopped;
            Services.VideoCaptureManager.AbortCaptureCallback        += OnVideoCaptureStopped;
        }

        void OnDestroy()
        {
            // Each service is checked with its Exists reference before its events are removed.
            if (Services.Ref.VideoCaptureManager.Exists)
            {
                Services.VideoCaptureManager.AbortCaptureCallback -= OnVideoCaptureStopped;
                Services.VideoCaptureManager.StopCaptureCallback  -= OnVideoCaptureStopped;
                Services.VideoCaptureManager.StartCaptureCallback -= OnVideoCaptureStarted;
                Services.VideoCaptureManager.AboutToStartCaptureCallback -= OnVideoCaptureAboutToStart;
            }
            if (Services.Ref.Main.Exists)
            {
                Services.Main.OnAppStateChanged -= OnAppStateChanged;
            }
            TopBarManager.StateChangedEvent -= TopBarStateChangedEvent;
            Services.Broadcaster.Unregister(LogOutReceiver, BroadcastEvent.UserDataLoaded);
            
            AudiomobSettings.Instance.ForceTestAds = _ForceTestAdsToolsSetting;
            
            // Stops the timer, queued-ad, play and stop coroutines so none of them runs against
            // the destroyed panel.
            StopAllCoroutines();
            
            LogService.Log(AUDIOMOB_LOG_TAG, "Destroyed");
        }

        // INTERSTITIAL LOGIC =================================================== //

        System.Collections.IEnumerator StartInterstitialTimer()
        {
            // Subscribers are skipped unless the config allows them. The handle is cleared here so
            // that a later Live transition or ad end can start a fresh timer.
            if(!_SkippableConfig.ShowToSubscribers && Services.User.IsSubscribed)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Player is a subscriber, not showing AudioMob Interstitial");
                _PlayInterstitialTimerCoroutine = null;
                yield break;
            }

            WaitForSeconds timerIntervalWait = new WaitForSeconds(TIMER_CHECK_INTERVAL);
            float          time              = 0;
            // Example: with an initial value of 60 and a subsequent value of 180, the first timer
            // after entering Live waits 60 counted seconds. Once a skippable ad has started in
            // that session, the next timer waits 180.
            float          endTime           = _InterstitialAdsShownThisSceneSession == 0 ? _SkippableConfig.SecondsSinceLastAdShownInitial : _SkippableConfig.SecondsSinceLastAdShownSubsequent;

            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Starting interstitial timer. Check interval: {0} second(s), Duration: {1}, SkippableAdsPlayed: {2}", TIMER_CHECK_INTERVAL, endTime, _InterstitialAdsShownThisSceneSession));

            // wait until the start timer runs out.
            while (time < endTime)
            {
                // only count the timer when we're not playing an ad
                if (!_Panel.IsOpen && _AppState == Main.eAppState.Live && _TopBarState == TopBarManager.Type.None)
                {
                    // The counter only grows while no ad panel is open, the app is Live and no top
                    // bar is open. Time spent in menus, in other states or during an ad therefore
                    // lengthens the wait.
                    time++;
                }
                yield return timerIntervalWait;
            }

            LogService.Log(AUDIOMOB_LOG_TAG, "Interstitial timer complete. Checking if ad can be played.");
            
            // wait until we can play an ad instead of just skipping.
            WaitForSeconds retryWait = new WaitForSeconds(RETRY_INTERVAL);
            // Rechecks every RETRY_INTERVAL seconds with no limit. The loop ends only when every
            // eligibility check passes or the coroutine is stopped.
            while (!CanShowInterstitialAd())
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Cannot play interstitial ad. Prerequisite conditions haven't been met. Retrying in " + RETRY_INTERVAL + " seconds");
                yield return retryWait;
            }
            
            LogService.Log(AUDIOMOB_LOG_TAG, "Interstitial timer and check complete. Playing interstitial.");
            // The interstitial goes through the same path as public requests, so it can still be
            // queued by video capture or dropped for lack of fill. A new timer starts when an ad
            // later finishes in Live or the app next enters Live.
            PlayAdInternal(AdType.Skippable);
            
            _PlayInterstitialTimerCoroutine = null;
         }

        System.Collections.IEnumerator WaitAndPlayQueuedAd()
        {
            // Yields one frame. ClosePanel starts this coroutine before calling Close, so by the
            // next frame the panel is closed and the replay can open it again.
            yield return null;
           
            // The flag is cleared before replaying, so if the replay is queued again (during
            // capture) the new queue entry stands.
            _HasQueuedAd = false;
            LogService.Log(AUDIOMOB_LOG_TAG, "Playing Queued ad.");
            
            PlayAdInternal(_QueuedAdData.Type, _QueuedAdData.OnCompleteCallback, _QueuedAdData.ExtraData);
        }
        
        /// <summary>
        /// Check every frame out Game is in state in which Advertisement can be played (in the example in SceneState = Live, TopBar = none),
        /// and start Playing Advert when that is true (global ads can start at AppState Frontend as well).
        /// </summary>
        System.Collections.IEnumerator WaitForAppStateAndPlay()
        {
            // Polls every frame with no timeout; the panel stays open while it waits.
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("WaitForAppStateAndPlay. ShowAdOnFrontend: {0}, AppState: {1}, TopBarState: {2}", _CurrentIsGlobal, _AppState, _TopBarState));

            while (!IsAppInValidState)
            {
                yield return null;
            }

            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("PlayAds: {0}", CurrentAdUnitType));
            // Asks the plugin to play the unit that is current at that moment. Start, end and
            // failure come back through the plugin events subscribed in OpenPanel.
            AudiomobPlugin.Instance.PlayAd(CurrentAdUnitType);
        }

        /// <summary>
        /// Wait until the ad is playing then stop
        /// </summary>
        System.Collections.IEnumerator WaitToStopAd()
        {
            // A stop is sent only once the plugin reports Playing for the current unit, so an ad
            // that is still loading or paused keeps this routine waiting frame by frame.
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("WaitToStopAd: AdUnit: {0}", CurrentAdUnitType));
            
            while (!IsAdPlaying())
            {
                yield return null;
            }
            LogService.Log(AUDIOMOB_LOG_TAG, "STOPPING AD");
            
            // The panel stays open here. Closing it and firing the callback are left to the plugin
            // callbacks.
            AudiomobPlugin.Instance.StopAd(CurrentAdUnitType);
            _StopAdRoutine = null;
            CurrentAdUnitType = null;
        }

        // HANDLING CHANGES IN THE APP STATE ================================
        /// <summary>
        /// Callback from main service , when a changes in AppState is occurring
        /// </summary>
        /// <param name="appState">New App State</param>
        void OnAppStateChanged(Main.eAppState appState)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Changing app state from: {0} to {1}", _AppState, appState));

             // The new state is stored before the switch, so the pause and resume helpers and any
             // later timer tick see it.
             _AppState = appState;
             
            switch (appState)
            {
                // Edit and PhotoMode hide and pause the ad but keep the panel open, so it can
                // resume later.
                case Main.eAppState.Edit:
                case Main.eAppState.PhotoMode:
                    PauseAd();
                    break;

                // Leaving the scene ends a local rewarded ad outright; any other ad is paused so
                // it can continue later.
                case Main.eAppState.Loading:
                    if (IsPlayingLocalRewarded)
                    {
                        StopAd();
                    }
                    else
                    {
                        PauseAd();
                    }
                    break;

                // The Frontend cancels a pending interstitial. With the current tables every local
                // type is rewarded and is stopped here, while global ads resume. If no panel is
                // open, ResumeAd plays any queued request instead.
                case Main.eAppState.Frontend:
                    if (_PlayInterstitialTimerCoroutine != null)
                    {
                        StopCoroutine(_PlayInterstitialTimerCoroutine);
                        _PlayInterstitialTimerCoroutine = null;
                    }

                    if (IsPlayingLocalRewarded)
                    {
                        StopAd();
                    }
                    else
                    {
                        ResumeAd();
                    }
                    break;

                // Entering Live resumes a paused ad or plays a queued one. It starts the
                // interstitial timer only when none is running and interstitials are enabled, and
                // resets the session count so the initial duration applies.
                case Main.eAppState.Live:
                    ResumeAd();
                    if (_PlayInterstitialTimerCoroutine == null && _SkippableConfig.Enabled)
                    {
                        _InterstitialAdsShownThisSceneSession = 0;
                        _PlayInterstitialTimerCoroutine = StartCoroutine(StartInterstitialTimer());
                    }
                    else
                    {
                        if (_PlayInterstitialTimerCoroutine != null)
                        {
                            LogService.Log(AUDIOMOB_LOG_TAG,"Interstitial timer already running");
                        }
                        if (!_SkippableConfig.Enabled)
                        {
                            LogService.Log(AUDIOMOB_LOG_TAG,"Interstitials are disabled");
                        }
                    }
                    break;
            }
        }

        void TopBarStateChangedEvent(TopBarManager.Type current, TopBarManager.Type previous)
        {
            LogService.Log(
                           AUDIOMOB_LOG_TAG,
                           ZString.Format(
                                          "Changing top bar state from: {0} to {1}. Param previous state should match. Param previous: {2}",
                                          _TopBarState,
                                          current,
                                          previous
                                         )
                          );

            // The state is recorded before the open-panel check, so the interstitial timer and
            // later checks see it even when no ad is running.
            _TopBarState = current;

            if (!_Panel.IsOpen)
            {
                return;
            }
            
            // A local ad whose top bar closes outside Live stays paused until OnAppStateChanged
            // resumes it on entering Live.
            if (TopBarManager.Type.None == current)
            {
                // Topbar was just closed. Resume if the app is in Live, the ad is global
                // or a skippable ad is playing.
                if (_AppState == Main.eAppState.Live || _CurrentIsGlobal || (_Panel.IsOpen && CurrentAdUnitType == AudiomobPlugin.AdUnits.SkippableRectangle))
                {
                    ResumeAd();
                }
            }
            else
            {
                // Topbar was just opened. Pause if playing.
                PauseAd();
            }
        }

        /// <summary>
        /// Interpret Logout event by stopping the timer and the ad.
        /// </summary>
        void LogOutReceiver(BroadcastEvent e, Dictionary<string, object> data, bool logtime)
        {
            // Acts only on payloads whose state_event is the account logout page state; other
            // UserDataLoaded broadcasts are ignored.
            if (data != null && data.GetValidEntry("state_event", out string state) && state == "PageState_Account_LogOut")
            {
                if (_PlayInterstitialTimerCoroutine != null)
                {
                    LogService.Log(AUDIOMOB_LOG_TAG,"Stopping Timer Routine. LogOutReceiver()");
                    StopCoroutine(_PlayInterstitialTimerCoroutine);
                    _PlayInterstitialTimerCoroutine = null;
                }
                
                // The queued request is dropped before stopping, so the coming panel close does
                // not replay it for the logged-out user.
                _HasQueuedAd = false;
                StopAd();
            }
        }

        // HELPERS    ===============================================================
        /// <summary>
        /// Read Config file to set configs for the Ads.
        /// </summary>
        void InitialConfigs()
        {
            // The skippable config's Enabled flag is overridden by the interstitials_enabled
            // configuration value, and is forced off when that value is absent.
            _SkippableConfig = AudioMobSkippableConfig.GetConfig();
            if (_SkippableConfig != null)
            {
                if (Services.Configuration.GetValue("interstitials_enabled", out bool interstitialsEnabled))
                {
                    _SkippableConfig.Enabled = interstitialsEnabled;
                }
                else
                {
                    _SkippableConfig.Enabled = false;
                }
            }
            else
            {
                LogService.LogError(AUDIOMOB_LOG_TAG, "AudioMob Skippable Config is not available. Placement disabled.");
                _SkippableConfig = new AudioMobSkippableConfig().SetDefault(false);
            }

            // Both remaining configs fall back to a disabled default whether the lookup fails or
            // returns null, so their placements are switched off rather than left null.
            if (Services.Configuration.GetValue(nameof(AudioMobVacuumGemsConfig), out AudioMobVacuumGemsConfig vacuumGemsConfig))
            {
                if (vacuumGemsConfig != null)
                {
                    _VacuumGemsConfig = vacuumGemsConfig;
                }
                else
                {
                    LogService.LogError(AUDIOMOB_LOG_TAG, "AudioMob Vacuum Gems config is not available. Placement disabled.");
                    _VacuumGemsConfig = new AudioMobVacuumGemsConfig().SetDefault(false);
                }
            }
            else
            {
                LogService.LogError(AUDIOMOB_LOG_TAG, "AudioMob Vacuum Gems config is not available. Placement disabled.");
                _VacuumGemsConfig = new AudioMobVacuumGemsConfig().SetDefault(false);
            }

            if (Services.Configuration.GetValue(nameof(AudioMobEarnCoinsConfig), out AudioMobEarnCoinsConfig earnCoinsConfig))
            {
                if (earnCoinsConfig != null)
                {
                    _EarnCoinsConfig = earnCoinsConfig;
                }
                else
                {
                    LogService.LogError(AUDIOMOB_LOG_TAG, "AudioMob Earn Coins Config is not available. Placement disabled.");
                    _EarnCoinsConfig = new AudioMobEarnCoinsConfig().SetDefault(false);
                }
            }
            else
            {
                LogService.LogError(AUDIOMOB_LOG_TAG, "AudioMob Earn Coins Config is not available. Placement disabled.");
                _EarnCoinsConfig = new AudioMobEarnCoinsConfig().SetDefault(false);
            }

            LogConfigValues();
        }

        /// <summary>
        /// Entry point for every request. The order is: queue if capture is running, pick the ad
        /// unit, open the panel (or queue or refuse), apply the test and consent flags, check fill,
        /// then record the request and wait for a valid app state.
        /// </summary>
        void PlayAdInternal(AdType type, System.Action<bool> onCompleteCallback = null, Dictionary<string, object> extraData = null)
        {
            bool isSkippableAd = _SkippableAdTypes.ContainsKey(type);
            bool forceTestAd = _TestAdTypes.ContainsKey(type);

            // A request queued here does not invoke its callback yet; the callback travels with
            // the queued data and fires for the replayed request.
            if (m_VideoCaptureRunning)
            {
                // Don't play ads while video capture is running; queue the ad instead.
                
                _QueuedAdData = new AdData(type, onCompleteCallback, extraData);
                _HasQueuedAd = true;
                
                return;
            }

            // Skippable types map to the skippable rectangle and all others to the rewarded
            // rectangle.
            CurrentAdUnitType = GetAdUnitType(type);
            
            // OpenPanel fails only when a panel is already open, meaning another ad is in
            // progress.
            if(!OpenPanel(isSkippableAd))
            {
                // There is already a Panel open
                if (!isSkippableAd)
                {
                    // Only one request can wait, so a second rewarded request while one is queued
                    // fails at once with false.
                    if (_HasQueuedAd)
                    {
                        LogService.LogWarning(AUDIOMOB_LOG_TAG, "Cannot queue rewarded ad. Ad already queued.");
                        onCompleteCallback.AttemptInvoke(false);
                    }
                    else
                    {
                        LogService.Log(AUDIOMOB_LOG_TAG, "Queued the rewarded ad. Skippable ad that's playing will stop and queued ad will play.");
                        _QueuedAdData = new AdData(type, onCompleteCallback, extraData);
                        _HasQueuedAd  = true;

                        // stop the skippable ad currently playing. Once it's done the queued rewarded ad will be played.
                        StopAd();
                    }
                }
                else
                {
                    LogService.LogWarning(AUDIOMOB_LOG_TAG, "Cannot play AudioMob ad. Check previous error message.");
                    onCompleteCallback?.Invoke(false);
                }
                return;
            }
            
            // A null callback leaves the stored one unchanged; ClosePanel has already cleared it
            // after the previous ad.
            if (onCompleteCallback != null)
            {
                _OnCompleteCallback = onCompleteCallback;
            }
            
            // Force test ads when playing a test type ad or when the tools setting asks for it
            AudiomobPlugin.Instance.ForceTestAds = forceTestAd || _ForceTestAdsToolsSetting;
            
            // Without consent the plugin gets contextual signals only, with no advertising id and
            // no location. Consent is read for each request, so a change applies from the next ad.
            bool hasConsented = UsercentricsHelper.HasConsented(UsercentricsHelper.ConsentedServiceEnum.audiomob, false);
            AudiomobPlugin.Instance.OnlySendContextualSignals = !hasConsented;
            AudiomobPlugin.Instance.SendAdvertisingID = hasConsented;
            AudiomobSettings.Instance.UseLocation = hasConsented;
            
            // CHECK AD IS AVAILABLE
            bool                bAudiomobAvailable = AudiomobPlugin.Instance.IsAdAvailable(CurrentAdUnitType);
            // The eCPM here is the plugin's estimate at request time. AdStarted refreshes it, and
            // paid events replace it for the finished metric.
            AdEcpm audioMobEcpm = AudiomobPlugin.Instance.GetAdEcpm(CurrentAdUnitType);
            string              result             = ZString.Format("Ad availability result ==> AdUnit: '{0}' Ad Available: '{1}', Ecpm.Currency: '{2}', Ecpm.Value: '{3}'", CurrentAdUnitType, bAudiomobAvailable, audioMobEcpm.Currency, audioMobEcpm.Value);
            LogService.Log(AUDIOMOB_LOG_TAG, result);
            // The availability metric is sent before the no-fill branch, so it records misses as
            // well as hits.
            SubmitAvailableMetric(type, bAudiomobAvailable, audioMobEcpm);

            // On no fill, the panel opened above is closed again and the caller gets false
            // immediately; no playback is attempted.
            if (FORCE_NO_FILL || !bAudiomobAvailable)
            {
                _AdFillAvailableOnLastCheck = false;
                LogService.LogWarning(AUDIOMOB_LOG_TAG, ZString.Format("Ad fill unavailable. Closing AudioMob panel. Details: {0}", result));
                ClosePanel();
                onCompleteCallback.AttemptInvoke(false);
                return;
            }

            m_WaitingForAdStart = true;
            // Capture stays suspended from here until Update sees the plugin report Playing.
            Services.VideoCaptureManager.SuspendCapture = true;

            _AdFillAvailableOnLastCheck = true;
            // Stored with the estimated eCPM so the started and finished metrics have a value even
            // if no later update arrives.
            _CurrentAdData = new AdData(type, audioMobEcpm, onCompleteCallback, extraData);
            LogService.Log(AUDIOMOB_LOG_TAG, "Ad found. Wait for correct app state then request and play");
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Ad data. Type: {0}, Ecpm.Currency: {1}, Ecpm.Value: {2}, Callback: {3}, ExtraData: {4}.", 
                                                            type.ToString(),
                                                            audioMobEcpm.Currency,
                                                            audioMobEcpm.Value,
                                                            onCompleteCallback != null, 
                                                            extraData != null ? extraData.ToString() : "NULL"));
            _CurrentIsGlobal = _GlobalTypes.ContainsKey(type);
            // The stamps are set now and set again on close, so the gap between ads is measured
            // from whichever of the two happened last.
            _LastAdTime = Time.unscaledTime;
            if (_SkippableAdTypes.ContainsKey(type))
            {
                _LastSkippableAdTime = Time.unscaledTime;
            }

            StartCoroutine(WaitForAppStateAndPlay());
        }

        /// <summary>
        /// Opens the panel and subscribes the four plugin handlers. ClosePanel removes the same
        /// four, so the handlers stay attached from a successful open until the matching close.
        /// </summary>
        bool OpenPanel(bool skippable)
        {
            if (_Panel.IsOpen)
            {
                LogService.LogWarning(AUDIOMOB_LOG_TAG, "Cannot open AudioMob panel. AudioMob panel is already open.");
                return false;
            }
            
            _Panel.Open(skippable);

            AudiomobPlugin.Instance.OnAdPlaybackStatusChanged += OnAdPlaybackStatusChanged;
            AudiomobPlugin.Instance.OnAdFailed                += OnAdFailed;
            AudiomobPlugin.Instance.OnAdPaused              += OnAdPaused;
            AudiomobPlugin.Instance.OnAdPaid += OnAdPaid;
            
            LogService.Log(AUDIOMOB_LOG_TAG, "Opening UI Panel.");
            return true;
        }

        bool ClosePanel()
        {
            // Returns false with no side effects when the panel is already closed, so a repeated
            // failure or status callback does no double work.
            if(!_Panel.IsOpen)
            {
                LogService.LogError(AUDIOMOB_LOG_TAG, "Cannot close AudioMob UI Panel. AudioMob panel is already closed.");
                return false;
            }

            // play queued ad
            if (_HasQueuedAd)
            {
                StartCoroutine(WaitAndPlayQueuedAd());
            }
            
            _Panel.Close();
            // Game audio comes back as soon as the ad panel closes.
            SetAudioMute(false);

            // Stamps the gap timers from the close time as well, so interstitial spacing counts
            // from the end of the ad.
            if (_CurrentAdData != null)
            {
                _LastAdTime = Time.unscaledTime;
                if (_SkippableAdTypes.ContainsKey(_CurrentAdData.Type))
                {
                    _LastSkippableAdTime = Time.unscaledTime;
                }

                _CurrentAdData = null;
            }
            
            AudiomobPlugin.Instance.OnAdPlaybackStatusChanged -= OnAdPlaybackStatusChanged;
            AudiomobPlugin.Instance.OnAdFailed                -= OnAdFailed;
            AudiomobPlugin.Instance.OnAdPaused              -= OnAdPaused;
            AudiomobPlugin.Instance.OnAdPaid -= OnAdPaid;
            // The plugin's test mode goes back to the tools setting after every ad, undoing any
            // per-request forcing.
            AudiomobPlugin.Instance.ForceTestAds = _ForceTestAdsToolsSetting;
            
            _OnCompleteCallback = null;
            CurrentAdUnitType = null;
            
            LogService.Log(AUDIOMOB_LOG_TAG, "Closing UI Panel.");
            return true;
        }
        
        /// <summary>
        /// Each game channel is muted or unmuted with this manager passed as the owner, and the
        /// video system follows the same flag.
        /// </summary>
        void SetAudioMute(bool mute)
        {
            if (mute)
            {
                for (int i = 0; i < _MuteChannels.Length; i++)
                {
                    Services.AudioManager.Mute(this, _MuteChannels[i]);
                }
            }
            else
            {
                for (int i = 0; i < _MuteChannels.Length; i++)
                {
                    Services.AudioManager.UnMute(this, _MuteChannels[i]);
                }
            }
            Services.VideoSystem.Mute(mute);
        }

        /// <summary>
        /// Runs the checks in order and returns false at the first one that fails: panel closed,
        /// Live with no top bar, gap since the last ad, gap since a halt, scene allows audio
        /// adverts, recent purchase, recent interstitial, account age, on-demand panel. Example:
        /// with an initial gap of 60 and an ad closed 45 seconds ago, it logs 15 seconds left.
        /// </summary>
        bool CanShowInterstitialAd()
        {
            if (_Panel.IsOpen)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Not showing AudioMob Interstitial. AudioMob is current playing an ad");
                return false;
            }

            if (_AppState != Main.eAppState.Live || _TopBarState != TopBarManager.Type.None)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Not showing AudioMob Interstitial. Interstitial can only start when in a scene and also with no top bar menus open.");
                return false;
            }

            // The initial gap is used for both the last-ad check and the halt check, however many
            // interstitials have already played.
            if (TimeSinceLastAd < _SkippableConfig.SecondsSinceLastAdShownInitial)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Not showing AudioMob Interstitial. An audio ad finished {0} seconds ago. Minimum: {1}. TimeLeft: {2}", TimeSinceLastAd, _SkippableConfig.SecondsSinceLastAdShownInitial,  _SkippableConfig.SecondsSinceLastAdShownInitial - TimeSinceLastAd));
                return false;
            }
            
            if (Time.unscaledTime - _LastHaltSkippableTime < _SkippableConfig.SecondsSinceLastAdShownInitial)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Not showing AudioMob Interstitial. A halt on skippables was triggered {0} seconds ago. Must wait at least {1} seconds.", Time.unscaledTime - _LastHaltSkippableTime,  _SkippableConfig.SecondsSinceLastAdShownInitial));
                return false;
            }

            // check we are in a valid scene
            HeaderData sceneHeader = Services.Apartment.HeaderData;
            // A missing scene header does not block the ad; only a header that disables audio
            // adverts does.
            if (sceneHeader != null && !sceneHeader.AudioAdvertsEnabled)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Not showing AudioMob Interstitial. Interstitial can only start when in a scene that allows them");
                return false;
            }
            
            // Server time, not device time, drives the day- and second-based checks below.
            DateTime now = WebServices.ServerTime;
            
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Interstitial ServerTime is: {0}", now.ToString("MM/dd/yyyy HH:mm:ss")));
            
            // check the player hasn't made a purchase in the last X days
            if (AppLovinInterstitial.UserHasPurchasedRecentIAP(_SkippableConfig.DaysSinceLastPurchase, now))
            {
                // The purchase, recent-interstitial and account-age checks use the shared
                // interstitial helpers with this config's limits.
                return false;
            }
            
            // check the player hasn't seen an interstitial too recently
            if (AppLovinInterstitial.UserHasWatchedRecentInterstitial(_SkippableConfig.SecondsSinceLastAdShownInitial, now))
            {
                return false;
            }
            
            // check the account is old enough
            if (AppLovinInterstitial.UserAccountIsNew(_SkippableConfig.DaysSinceAccountCreation, now))
            {
                return false;
            }
            
            // check if we are not currently playing on demand
            if (Services.Main.OnDemandManager.ShowingPanel)
            {
                // No interstitial while the on-demand panel is showing.
                return false;
            }
            
            LogService.Log(AUDIOMOB_LOG_TAG, "All checks passed, show Interstitial ad");
            return true;
        }

        /// <summary>
        /// Tweens the panel out only while it is open; the open state itself does not change, so
        /// pausing keeps the ad in progress.
        /// </summary>
        void HidePanel()
        {
            if (_Panel.IsOpen)
            {
                _Panel.TweenHide();
            }
        }

        /// <summary>
        /// The tween counterpart used by ResumeAd; it has no effect when no panel is open.
        /// </summary>
        void ShowPanel()
        {
            if (_Panel.IsOpen)
            {
                _Panel.TweenShow();
            }
        }

        /// <summary>
        /// Static live check used by AdRewardFillAvailable; a null or empty unit counts as
        /// unavailable. It logs the result but, unlike PlayAdInternal, sends no metric.
        /// </summary>
        static bool IsAdAvailable(string adUnit)
        {
            if (string.IsNullOrEmpty(adUnit))
            {
                LogService.LogWarning(AUDIOMOB_LOG_TAG, "Cannot check if ad is available. AdUnit is null or empty.");
                return false;
            }

            bool available = AudiomobPlugin.Instance.IsAdAvailable(adUnit);
            AdEcpm adEcpm = AudiomobPlugin.Instance.GetAdEcpm(adUnit);
            string result  = ZString.Format("IsAdvertAvailable ==> Ad: '{0}' Available: '{1}', Ecpm.Currency: '{2}', Ecpm.Value: '{3}'", adUnit, available, adEcpm.Currency, adEcpm.Value);
            LogService.Log(AUDIOMOB_LOG_TAG, result);
            return available;
        }

        /// <summary>
        /// With no current unit this returns false, so WaitToStopAd keeps waiting while no unit is
        /// set.
        /// </summary>
        bool IsAdPlaying()
        {
            if (string.IsNullOrEmpty(CurrentAdUnitType))
            {
                return false;
            }

            AdStatus adStatus = AudiomobPlugin.Instance.GetAdStatus(CurrentAdUnitType);
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("IsAdPlaying - status: {0}", adStatus));
            return adStatus == AdStatus.Playing;
        }

        bool IsAdPaused()
        {
            if (string.IsNullOrEmpty(CurrentAdUnitType))
            {
                return true;
            }

            AdStatus adStatus = AudiomobPlugin.Instance.GetAdStatus(CurrentAdUnitType);
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("IsAdPlaying - status: {0}", adStatus));
            return adStatus == AdStatus.Paused || adStatus == AdStatus.NoAdPlaying;
        }

        /// <summary>
        /// With paid events, it sends one finished metric per event, each carrying that event's
        /// eCPM labelled USD; otherwise it sends one metric with the stored estimate. Example: paid
        /// eCPMs of 2.0 and 3.5 give two metrics with estimated_revenue 0.002 and 0.0035. It relies
        /// on _CurrentAdData still being set, so it runs before ClosePanel.
        /// </summary>
        void ProcessAdFinishedMetrics(string status)
        {
            // try to get the Ecpm from any onAdPaid event we might have received
            if (PaidEvent.Count > 0)
            {
                foreach (IAudioAd adData in PaidEvent)
                {
                    _CurrentAdData.SetEcpm(adData);
                    SubmitFinishedMetric(_CurrentAdData, status);
                }
            }
            else
            {
                SubmitFinishedMetric(_CurrentAdData, status);
            }
            
            PaidEvent.Clear();
        }

        // PUBLIC FUNCTIONS =================================================== //
        /// <param name="onCompleteCallback">True if the ad completed, false otherwise</param>
        public void PlayAd(AdType type, System.Action<bool> onCompleteCallback = null)
        {
            // Both overloads forward to PlayAdInternal. The callback may fire at once on refusal
            // or no fill, or later from plugin events.
            PlayAdInternal(type, onCompleteCallback);
        }
        
        /// <param name="onCompleteCallback">True if the ad completed, false otherwise</param>
        /// <param name="extraData">any supporting information that might be relevant for the ad</param>
        public void PlayAd(AdType type, System.Action<bool> onCompleteCallback, Dictionary<string, object> extraData)
        {
            PlayAdInternal(type, onCompleteCallback, extraData);
        }
        
        /// <summary>
        /// Does nothing when no panel is open; otherwise it starts at most one WaitToStopAd, which
        /// waits for playback before stopping.
        /// </summary>
        public void StopAd()
        {
            if (!_Panel.IsOpen)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Cannot stop AudioMob ad. AudioMob panel isn't open.");
                return;
            }
            
            if (_StopAdRoutine == null)
            {
                _StopAdRoutine = StartCoroutine(WaitToStopAd());
            }
            else
            {
                LogService.LogWarning(AUDIOMOB_LOG_TAG, "Cannot stop AudioMob ad. Stop routine is already running.");
            }
        }

        public void PauseAd()
        {
            if (!_Panel.IsOpen)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Cannot pause AudioMob ad. AudioMob panel isn't open.");
                return;
            }

            // The panel is hidden even if the ad is already paused; the pause request itself is
            // sent only when the plugin does not report Paused.
            HidePanel();
            
            if (AudiomobPlugin.Instance.GetAdStatus(CurrentAdUnitType) == AdStatus.Paused)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Cannot pause AudioMob ad. AudioMob ad is already paused.");
                return;
            }

            // Marked pending so that if the ad only reaches Playing after this call, Update pauses
            // it again.
            m_PausePending = true;
            
            LogService.Log(AUDIOMOB_LOG_TAG, "PAUSING AD");
            // Game audio comes back while the ad is paused.
            SetAudioMute(false);
            AudiomobPlugin.Instance.PauseAd(CurrentAdUnitType);
        }

        public void ResumeAd()
        {
            if (!_Panel.IsOpen)
            {
                // With no panel open, a resume is where a queued request gets played, such as one
                // deferred by video capture.
                if (_HasQueuedAd)
                {
                    StartCoroutine(WaitAndPlayQueuedAd());
                }
                else
                {
                    LogService.Log(AUDIOMOB_LOG_TAG, "Cannot resume AudioMob ad. AudioMob panel isn't open.");
                }
                return;
            }

            ShowPanel();
            
            // An ad that is already Playing is left alone; any other status, including one still
            // loading, gets a resume request.
            if (AudiomobPlugin.Instance.GetAdStatus(CurrentAdUnitType) == AdStatus.Playing)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, "Cannot resume AudioMob ad. AudioMob ad isn't paused.");
                return;
            }

            m_PausePending = false;
            
            LogService.Log(AUDIOMOB_LOG_TAG, "RESUMING AD");
            // Game audio is muted again before the ad resumes, matching the mute applied on
            // AdStarted.
            SetAudioMute(true);
            AudiomobPlugin.Instance.ResumeAd(CurrentAdUnitType);
        }

        void LogConfigValues()
        {
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("AudioMobManager. Show AudioMobConfig UserID: {0}", Services.User.UserID));
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Interstitial config. Enabled: {0}, AccountAge: {1}, TimerInitial: {2}, TimerNext: {3}, ShowToVIPs: {4}, DaySinceLastIAP: {5}",
                                                            _SkippableConfig.Enabled, _SkippableConfig.DaysSinceAccountCreation, _SkippableConfig.SecondsSinceLastAdShownInitial, _SkippableConfig.SecondsSinceLastAdShownSubsequent, _SkippableConfig.ShowToSubscribers, _SkippableConfig.DaysSinceLastPurchase));
            
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Vacuum Gems config. Enabled: {0}", _VacuumGemsConfig.Enabled));
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Earn Coins config. Enabled: {0}", _EarnCoinsConfig.Enabled));
        }

        public void ShowNoAdFillPopup(System.Action callback = null)
        {
            // OK-only popup with the localised error title and the no-fill text; the optional
            // callback is handed to the popup controller.
            PopupController.ShowMessage(PopupDataFactory.eButtonType.OK, Error.Localise(), Brivator.Localisation.GetText("AudioMobNoFillAvailable"), callback);
        }

        /// <summary>
        /// Interstitial shouldn't show if an app store rating popup was opened in the last X time
        /// </summary>
        public void HaltSkippable()
        {
            // Only stamps the time; CanShowInterstitialAd compares against this stamp.
            _LastHaltSkippableTime = Time.unscaledTime;
        }

        /// <summary>
        /// OnAdPlaybackStatusChanged callback from AudiomobPlugin.
        /// </summary>
        void OnAdPlaybackStatusChanged(AdSequence adSequence, AdPlaybackStatus status)
        {
            // A null sequence is logged and dropped without raising OnAdRequestCompletedEvent.
            if (adSequence == null)
            {
                LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("OnAdPlaybackStatusChanged ==> missing adSequence - status: '{0}'", status));
                return;
            }
            
            string message = adSequence.AdIds == null || adSequence.AdIds.Length == 0 ? ZString.Format("OnAdPlaybackStatusChanged ==> Status: '{0}' AdUnitId: '{1}'", status, adSequence.AdUnitId) : ZString.Format("OnAdPlaybackStatusChanged ==> Status: '{0}' AdUnitId: '{1}', AdIds: '{2}'", status, adSequence.AdUnitId, string.Join(", ", adSequence.AdIds));
            LogService.Log(AUDIOMOB_LOG_TAG, message);

            switch (status)
            {
                case AdPlaybackStatus.AdStarted:
                    // On start, Update lifts the capture suspension when it sees Playing.
                    // Skippable starts raise the session count, which chooses the next timer
                    // length.
                    m_WaitingForAdStart = false;
                    if (adSequence.AdUnitId == AudiomobPlugin.AdUnits.SkippableRectangle)
                    {
                        _InterstitialAdsShownThisSceneSession++;
                    }
                    // ad eCPM might be updated now, update before submitting.
                    _CurrentAdData.UpdateEcpm(CurrentAdUnitType);
                    SubmitStartedMetric(_CurrentAdData.Type);
                    // Game audio is muted only once playback has actually started, not when the
                    // request is accepted.
                    SetAudioMute(true);
                    break;

                // These statuses report failure to the caller, but this case does not close the
                // panel.
                case AdPlaybackStatus.AdCantBeShown:
                case AdPlaybackStatus.AdNotReady:
                    LogService.Log(AUDIOMOB_LOG_TAG, "This should be handled in the OnAdFailed callback.");
                    _OnCompleteCallback.AttemptInvoke(false);
                    break;

                case AdPlaybackStatus.AdNotAvailable:
                case AdPlaybackStatus.NoAdPlaying:
                    // Ignore for now
                    break;

                case AdPlaybackStatus.HasReceivedReward:
                    break;

                // Every other status is treated as the end of the ad: metrics first, then the
                // callback with true only for AdCompleted, then a new interstitial timer when in
                // Live, and finally the close.
                default:
                    ProcessAdFinishedMetrics(status.ToString());
                    
                    _OnCompleteCallback.AttemptInvoke(status == AdPlaybackStatus.AdCompleted);
                    
                    // Starting the timer here is what spaces interstitials after any ad that ends
                    // while the app is Live.
                    if (_PlayInterstitialTimerCoroutine == null && _SkippableConfig.Enabled && _AppState == Main.eAppState.Live)
                    {
                        _PlayInterstitialTimerCoroutine = StartCoroutine(StartInterstitialTimer());
                    }
                    
                    // Close comes last because the metrics and the callback read state that
                    // ClosePanel clears.
                    ClosePanel();
                    break;
            }

            OnAdRequestCompletedEvent.AttemptInvoke(status);
        }

        void OnAdFailed(string adUnitId, AdFailureReason adFailureReason)
        {
            LogService.LogError(AUDIOMOB_LOG_TAG, ZString.Format("OnAdFailed ==> AdUnitId: '{0}' Reason: '{1}'", adUnitId, adFailureReason));
            
            // Only NoAdAvailable clears the cached fill flag; other failure reasons leave it as it
            // was.
            if (adFailureReason == global::Audiomob.AdFailureReason.NoAdAvailable)
            {
                _AdFillAvailableOnLastCheck = false;
            }
            // The callback gets false, the finished metric records the failure reason, and only
            // then is the panel closed, since the metric reads _CurrentAdData.
            _OnCompleteCallback.AttemptInvoke(false);
            ProcessAdFinishedMetrics(adFailureReason.ToString());
            ClosePanel();
        }

        static void OnAdPaused(AdPauseReason reason)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("OnAdPaused ==> Reason: '{0}'", reason));
        }

        void OnAdPaid(IAudioAd audioAd)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("OnAdPaid ==> Id: '{0}' Ecpm: `{1}` AdUnitId: `{2}`", audioAd.Id, audioAd.Ecpm, audioAd.AdUnitId));
            // Reports with zero or negative eCPM are dropped, so they never replace the estimate
            // in the finished metric.
            if (audioAd.Ecpm > 0)
            {
                PaidEvent.Add(audioAd);
            }
        }

        /// <summary>
        /// Both the about-to-start and started signals set the flag and pause, so a capture
        /// reported through either path pauses the ad and queues new requests.
        /// </summary>
        private void OnVideoCaptureAboutToStart()
        {
            m_VideoCaptureRunning = true;
            PauseAd();
        }
        
        private void OnVideoCaptureStarted()
        {
            m_VideoCaptureRunning = true;
            PauseAd();
        }

        /// <summary>
        /// Stop and abort both clear the flag; ResumeAd then resumes the ad or plays a request
        /// queued during capture.
        /// </summary>
        private void OnVideoCaptureStopped()
        {
            m_VideoCaptureRunning = false;
            ResumeAd();
        }
        
        private void Update()
        {
            // Polls the plugin every frame after initialisation and acts only when the status
            // differs from the previous frame.
            if (!m_IsInitialised)
                return;
            
            AdStatus state = AudiomobPlugin.Instance.GetAdStatus(CurrentAdUnitType);
            if(state != m_CurrentAdStatus)
            {
                //Check if we playing the ad
                if(state == AdStatus.Playing)
                {
                    //Check if pause is pending
                    if(m_PausePending)
                    {
                        // A pause requested while the ad was still loading is applied again as
                        // soon as playback begins.
                        PauseAd();
                    }
                    
                    // Capture, suspended in PlayAdInternal, is allowed again once the ad is
                    // actually playing.
                    Services.VideoCaptureManager.SuspendCapture = false;
                }
                
                if(state == AdStatus.Paused)
                {
                    // Reaching Paused settles any pending pause, so a later Playing transition
                    // does not pause again.
                    m_PausePending = false;
                }
            }

            m_CurrentAdStatus = state;
        }

        private static string GetAdUnitType(AdType type)
        {
            // Example: VacuumGems is not in the skippable table, so it maps to the rewarded
            // rectangle; Skippable maps to the skippable rectangle.
            return _SkippableAdTypes.ContainsKey(type) ? 
                       AudiomobPlugin.AdUnits.SkippableRectangle : 
                       AudiomobPlugin.AdUnits.RewardedRectangle;
        }

        /// <summary>
        /// Record for one request. The type, callback and extra data are fixed; the eCPM can be
        /// replaced while the ad runs.
        /// </summary>
        private class AdData
        {
            public AdType Type { get; }
            public AdEcpm Ecpm { get; private set; }
            public System.Action<bool> OnCompleteCallback { get; }
            public Dictionary<string, object> ExtraData { get; }

            /// <summary>
            /// Used for queued requests before any fill check, so the eCPM starts at zero with an
            /// empty currency; the replay builds a fresh record after its own fill check.
            /// </summary>
            public AdData(AdType type, System.Action<bool> onCompleteCallback = null, Dictionary<string, object> extraData = null)
            {
                Type = type;
                OnCompleteCallback = onCompleteCallback;
                ExtraData = extraData;
                Ecpm = new AdEcpm(0f, string.Empty);
            }
            
            /// <summary>
            /// Used once fill is confirmed, carrying the plugin's estimate from that check.
            /// </summary>
            public AdData(AdType type, AdEcpm ecpm, System.Action<bool> onCompleteCallback = null, Dictionary<string, object> extraData = null)
            {
                Type = type;
                OnCompleteCallback = onCompleteCallback;
                ExtraData = extraData;
                Ecpm = ecpm;
            }

            public void SetEcpm(IAudioAd audioAd)
            {
                // A null ad is logged and ignored, leaving the previous eCPM in place.
                if (audioAd == null)
                {
                    LogService.LogError(AUDIOMOB_LOG_TAG, "Cannot set eCPM. audioAd is null.");
                    return;
                }
                // The value comes from the paid event and is labelled USD.
                Ecpm = new AdEcpm(audioAd.Ecpm, "USD");

                LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Set eCPM. AdType: `{0}` Ecpm.Currency: `{1}`, Ecpm.Value: `{2}`", Type, Ecpm.Currency, Ecpm.Value));
            }

            public void UpdateEcpm(string adUnitId)
            {
                // An empty unit id leaves the old value; otherwise the plugin's current estimate
                // for the unit replaces it.
                if (string.IsNullOrEmpty(adUnitId))
                {
                    LogService.LogError(AUDIOMOB_LOG_TAG, "Cannot update eCPM. adUnitId is null or empty.");
                    return;
                }

                Ecpm = AudiomobPlugin.Instance.GetAdEcpm(adUnitId);
                LogService.Log(AUDIOMOB_LOG_TAG, ZString.Format("Updated eCPM. AdUnitId: `{0}`, AdType: `{1}` Ecpm.Currency: `{2}`, Ecpm.Value: `{3}`", adUnitId, Type, Ecpm.Currency, Ecpm.Value));
            }
        }
        
        // METRICS
        static Dictionary<string, object> GetCommonPayload(AdType type)
        {
            // A fresh dictionary on each call, so callers can add fields freely. Example:
            // FreeCoins gives ad_type rewarded and rewarded_type Coins, while Skippable gives
            // non_rewarded and N/A.
            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload.Add("user_id",     Services.User.UserID);
            payload.Add("session_id",  GARRAREX.WebService.Session.SessionData.GameSessionID);
            // UTC milliseconds at the moment the metric is built.
            payload.Add("timestamp",   UnixTime.DateTimeUTCToMilliSeconds(DateTime.UtcNow));
            payload.Add("ad_type",     _SkippableAdTypes.ContainsKey(type) ? "non_rewarded" : "rewarded");
            payload.Add("name",        type.ToString());
            payload.Add("provider",    "AudioMob");
            payload.Add("rewarded_type", _ReceiveRewardTypes.ContainsKey(type) ? _ReceiveRewardTypes[type] : "N/A");
            return payload;
        }

        static void SubmitAvailableMetric(AdType type, bool available, AdEcpm ecpm)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, "SubmitAvailableMetric");
            Dictionary<string, object> payload = GetCommonPayload(type);
            payload.Add("estimated_cpm",   ecpm.Value);
            // Revenue is the eCPM divided by 1000, the value of a single impression: an eCPM of
            // 4.5 gives 0.0045.
            payload.Add("estimated_revenue", ecpm.Value/1000f);
            
            if (!available)
            {
                // A miss overwrites the reward label so that no-fill rows can be told apart.
                payload["rewarded_type"] = "NO FILL";
            }

            MetricsManager.Lockwood(AD_AVAILABLE_METRIC, payload);
        }
        
        static void SubmitStartedMetric(AdType type)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, "SubmitStartedMetric");
            // The started metric carries only the common fields, with no eCPM.
            MetricsManager.Lockwood(AD_STARTED_METRIC, GetCommonPayload(type));
        }
        
        static void SubmitFinishedMetric(AdData adData, string reason)
        {
           LogService.Log(AUDIOMOB_LOG_TAG, "SubmitFinishedMetric");
            Dictionary<string, object> payload = GetCommonPayload(adData.Type);
            // The reason is the name of the ending playback status or the failure reason.
            payload.Add("reason", reason);
            payload.Add("estimated_cpm", adData.Ecpm.Value);
            payload.Add("estimated_revenue", adData.Ecpm.Value/1000f);
            MetricsManager.Lockwood(AD_FINISHED_METRIC, payload);
        }
        
        /// <summary>
        /// Public so that code granting rewards can record the amount; this manager never calls it
        /// itself.
        /// </summary>
        public static void SubmitRewardedMetric(AdType type, int rewardAmount)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, "SubmitRewardedMetric");
            Dictionary<string, object> payload = GetCommonPayload(type);
            payload.Add("rewarded_amount", rewardAmount);
            MetricsManager.Lockwood(AD_REWARDED_METRIC, payload);
        }

        private bool IsAppInValidStateGlobal
        {
            // Global ads may start in Live or on the Frontend; local ones only in Live. Both need
            // no top bar open, and since the two rules split on _CurrentIsGlobal, at most one can
            // be true.
            get { return _CurrentIsGlobal && _TopBarState == TopBarManager.Type.None && (_AppState == Main.eAppState.Live || _AppState == Main.eAppState.Frontend); }
        }
        
        private bool IsAppInValidStateLocal
        {
            get { return !_CurrentIsGlobal && _TopBarState == TopBarManager.Type.None && _AppState == Main.eAppState.Live; }
        }

        private bool IsAppInValidState
        {
            get { return IsAppInValidStateGlobal || IsAppInValidStateLocal; }
        }
    }
}
