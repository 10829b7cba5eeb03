/*
 * Runs the login flow as a nested state machine. On entry it builds a fresh LoginData, starts load
 * timing, locks notifications and pushes the maintenance check. PushState is the single
 * dispatcher: it records the requested state in LoginData.LoginState, then either pushes a
 * sub-state that carries a LaunchStepData or acts directly, for example by loading a scene,
 * running consent or routing a new user. Sub-states share one LoginData instance and report back
 * through their callback. Maintenance lands in OnMaintenanceComplete and every other step lands in
 * OnComplete, which pushes whatever NextState the sub-state wrote. Exiting stops the timers and
 * unlocks notifications.
 */
using System;
using Cysharp.Threading.Tasks;
using Google.Protobuf;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Telemetry = GARRAREX.Telemetry;
using WebService = GARRAREX.WebService;
using Metrics = GARRAREX.Metrics;

public class State_Login : StateWithStateMachine
{
    /// <summary>
    /// Mutable login context shared by reference between this state and every sub-state it pushes.
    /// LoginState is the state PushState last accepted, NextState is what OnComplete will push, and
    /// MaintenanceType tells OnMaintenanceComplete where to go after a maintenance pass.
    /// </summary>
    public class LoginData
    {
        public eLoginState LoginState { get; set; }
        public eLoginState NextState { get; set; }
        public eMaintenanceType MaintenanceType { get; set; }
        /// <summary>
        /// When set, the next push of Idle runs this action once and clears it instead of showing
        /// the welcome screen.
        /// </summary>
        public Action MaintenanceAction { get; set; }
        public LoginDetails LoginDetails { get; set; }
        public WebService.IWebRequest LoginRequest { get; set; }
        public State_LoginMaintenance.AvailabilityData AvailabilityData { get; } = new();
        public bool AutoLoginAttempted { get; set; }
        public bool AskedPermissionThisSession { get; set; }
        public bool PermissionExplainShown { get; set; }

        public enum eLoginState
        {
            None = 0,
            Idle,
            AutoLogin,
            Login,
            NewUser,
            NewUserAgeGate,
            Consent,
            Permission,
            Maintenance,
            Banned,
            GDPR,
            Loaded,
        }

        public enum eMaintenanceType
        {
            None = 0,
            AutoLogin,
            Login,
            SignUp,
            SignUpAgeGate,
        }

        /// <summary>
        /// Drops the request and details of the current attempt, so the GDPR completion path
        /// chooses Idle rather than Login.
        /// </summary>
        public void ClearLogin()
        {
            LoginRequest = null;
            LoginDetails = null;
        }
    }

    /// <summary>
    /// Handed to each sub-state: it carries the shared LoginData and the State_Login method that
    /// resumes the flow when the sub-state calls TriggerCallback.
    /// </summary>
    public class LaunchStepData
    {
        public LoginData LoginData { get; }
        private readonly Action<object> m_OnComplete;

        public LaunchStepData(Action<object> onComplete, LoginData extraData = null)
        {
            m_OnComplete = onComplete;
            LoginData = extraData;
        }

        public void TriggerCallback(LoginData obj = null)
        {
            m_OnComplete.AttemptInvoke(obj);
        }
    }

    private const string IdKey = "State_Login";
    private const string MainScene = "Main";
    private const string NewUserScene = "SignupNew";
    private static readonly Telemetry.Timeline s_Timeline = Telemetry.TelemetrySystem.Timeline("State_Login");
    private LoginData m_LoginData;
    private ProcessTime m_ProcessTime;
    private IDisposable m_TotalTime;
    private bool m_ForceNewUser;
    /// <summary>
    /// Starts true so the first maintenance pass with no pending type tries auto-login; AttachData
    /// can override it.
    /// </summary>
    private bool m_FirstTime = true;

    public State_Login()
    {
        Id = IdKey;
    }

    /// <summary>
    /// An attached bool sets m_FirstTime, which decides whether the first maintenance completion
    /// tries auto-login; other data types are ignored.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is bool forceNewUser)
        {
            m_FirstTime = forceNewUser;
        }
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        Services.Configuration.TryToRevertFrameRate();

        // The configuration flag skips auto-login and sends Idle straight to the welcome screen.
        if (Services.Configuration.GetValue("auto_login.force_new_user", out bool forceNewUser))
        {
            m_ForceNewUser = forceNewUser;
        }

        // A new LoginData on every entry, so flags such as AutoLoginAttempted never carry over
        // from an earlier visit.
        m_LoginData = new LoginData();
        m_ProcessTime = new ProcessTime(IdKey);
        m_TotalTime = s_Timeline.NewEvent("LoadCompleted");

        SetLoadingPercentage(82.0f, "auto login", null);

        // Paired with Unlock in OnExit; both use this instance as the lock owner.
        Services.UIManager.NotificationManager.Lock(this);

        // Every login run starts with the maintenance and availability check; its result arrives
        // in OnMaintenanceComplete.
        PushState(LoginData.eLoginState.Maintenance);
    }

    protected override void OnExit()
    {
        base.OnExit();

        m_ProcessTime.Stop();
        m_TotalTime.Dispose();

        Services.UIManager.NotificationManager.Unlock(this);
    }

    /// <summary>
    /// Falls back to the loading screen registered with the UI manager. If there is none, it
    /// asserts only when no spinner is showing either, so a spinner-only screen is accepted
    /// silently.
    /// </summary>
    public static void SetLoadingPercentage(float percent, string reason, Panel_LoadingScreen loadingScreen = null)
    {
        if (loadingScreen == null)
        {
            loadingScreen = Services.UIManager.Get<Panel_LoadingScreen>();
        }

        LogService.Log($"Login: Loading screen updated to {percent}% due to {reason}");

        if (loadingScreen == null)
        {
            if (Services.UIManager.Get<Panel_Spinner>() == null)
            {
                DebugAssert.Message("No loading screen or spinner found to set loading percentage.");
            }
        }
        else
        {
            loadingScreen.UpdatePercent(percent);
        }
    }

    public static IDisposable NewEvent(string eventName)
    {
        return s_Timeline.NewEvent(eventName);
    }

    public static Telemetry.Timeline GetTimeline()
    {
        return s_Timeline;
    }

    /// <summary>
    /// LoginState is written before the switch, so callbacks that re-enter PushState see the new
    /// value. A repeat of the current state is logged and ignored; for example, an Idle push while
    /// already Idle does nothing.
    /// </summary>
    private void PushState(LoginData.eLoginState state)
    {
        if (m_LoginData == null)
        {
            LogService.LogError($"Error: PushState: - login data not found");
            return;
        }

        if (m_LoginData.LoginState == state)
        {
            LogService.LogError($"Error: PushState: pushed the same state twice  New State: {state.ToString()}");
            return;
        }

        LogService.Log($"PushState: Current State: {m_LoginData.LoginState} New State: {state}");

        m_LoginData.LoginState = state;

        switch (state)
        {
            case LoginData.eLoginState.Idle:
                // A pending maintenance action outranks both the forced new-user path and
                // auto-login.
                if (m_LoginData.MaintenanceAction != null)
                {
                    m_LoginData.MaintenanceAction.AttemptInvoke();
                    m_LoginData.MaintenanceAction = null;
                }
                else if (m_ForceNewUser)
                {
                    PushWelcomeState();
                }
                else if (!ProcessGooglePlayServicesAutoLogin())
                {
                    PushWelcomeState();
                }
                break;
            case LoginData.eLoginState.Maintenance:
                // Maintenance is the only step whose completion goes to OnMaintenanceComplete
                // instead of OnComplete.
                m_StateMachine.Push<State_LoginMaintenance>(new LaunchStepData(OnMaintenanceComplete, m_LoginData));
                break;
            case LoginData.eLoginState.AutoLogin:
            case LoginData.eLoginState.Login:
                LogService.Log($"Push<State_LoginUser>");
                // Drops any custom loading screen before login, such as the new-user one set by
                // SetupNewUserLoadingData.
                Services.ThemeManager.ClearCustomLoadingScreen();
                m_StateMachine.Push<State_LoginUser>(new LaunchStepData(OnComplete, m_LoginData));
                break;
            case LoginData.eLoginState.Permission:
                m_StateMachine.Push<State_LoginPermission>(new LaunchStepData(OnComplete, m_LoginData));
                break;
            case LoginData.eLoginState.Loaded:
                // Pops this game state before moving to the main scene; login music plays only if
                // the LoginMusic preference key has been saved.
                Services.GameStateManager.Pop();
                if (PlayerPrefManager.HasKey(PlayerPrefKeys.LoginMusic))
                {
                    PlayMusic();
                }
                Services.SceneLoader.TransitionScene(MainScene);
                break;
            case LoginData.eLoginState.NewUser:
                // If registration is closed, the flow detours through maintenance. NextState
                // becomes Maintenance, OnComplete pushes it, and MaintenanceType SignUp then maps
                // back to NewUser in OnMaintenanceComplete.
                if (m_LoginData.AvailabilityData.IsRegisterAvailable)
                {
                    OnNewUserAccount().Forget();
                }
                else
                {
                    m_LoginData.MaintenanceType = LoginData.eMaintenanceType.SignUp;
                    m_LoginData.NextState = LoginData.eLoginState.Maintenance;
                    OnComplete(m_LoginData);
                }
                break;
            case LoginData.eLoginState.NewUserAgeGate:
                if (m_LoginData.AvailabilityData.IsRegisterAvailable)
                {
                    OnNewUserAgeGate();
                }
                else
                {
                    // Same detour as NewUser, but SignUpAgeGate returns the flow to
                    // NewUserAgeGate.
                    m_LoginData.MaintenanceType = LoginData.eMaintenanceType.SignUpAgeGate;
                    m_LoginData.NextState = LoginData.eLoginState.Maintenance;
                    OnComplete(m_LoginData);
                }
                break;
            case LoginData.eLoginState.Consent:
                OnNewUserConsent().Forget();
                break;
            case LoginData.eLoginState.Banned:
                m_StateMachine.Push<State_LoginBanned>(new LaunchStepData(OnComplete, m_LoginData));
                break;
            case LoginData.eLoginState.GDPR:
                // On consent the flow goes to Login when LoginDetails are still present and to
                // Idle when they are not; on cancel it always goes to Idle.
                State_LoginGDPR.ConsentAttachData consentData = new State_LoginGDPR.ConsentAttachData
                {
                    OnComplete = () =>
                    {
#pragma warning disable CS8625
                        // The pending request is cleared before the login is retried.
                        m_LoginData.LoginRequest = null;
#pragma warning restore CS8625
                        m_LoginData.NextState = m_LoginData.LoginDetails == null ? LoginData.eLoginState.Idle : LoginData.eLoginState.Login;
                        PushState(m_LoginData.NextState);
                    },
                    OnCancel = () =>
                    {
                        m_LoginData.NextState = LoginData.eLoginState.Idle;
                        PushState(m_LoginData.NextState);
                    },
                    LoginRequest = m_LoginData.LoginRequest
                };
                m_StateMachine.Push<State_LoginGDPR>(consentData);
                break;
            default:
                // Reached only for None, which no case handles; LoginState has already been set to
                // None when this throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Existing accounts reset and re-fetch pre-registration data behind a spinner before sign-up.
    /// Both paths then send the metric, apply the new-user loading theme, show the loading screen,
    /// pop this game state and load the sign-up scene.
    /// </summary>
    private static async UniTask OnNewUserAccount()
    {
        LogService.Log("OnNewUserAccount");

        if (WebService.Session.SessionData.NewAccount == false)
        {
            WebService.Session.SessionData.ResetPreregisterData();

            Services.UIManager.PushSpinner("pre-session");
            await WebService.Session.SessionData.RequestPreregisterData();
            Services.UIManager.PopSpinner("pre-session");
        }

        new Metrics.LoginLandingSelect("New").Send();

        SetupNewUserLoadingData();

        Panel_LoadingScreen.GetOrPush(false, Metrics.LoadProgress.LoadingType.new_user);

        Services.GameStateManager.Pop();
        Services.SceneLoader.TransitionScene(NewUserScene);
    }

    /// <summary>
    /// Turns the pending MaintenanceType into the next login state and resets it to None, so a
    /// later maintenance pass with no new request falls into the None branch.
    /// </summary>
    private void OnMaintenanceComplete(object loginData)
    {
        LogService.Log($"OnMaintenanceComplete - MaintenanceType: {m_LoginData.MaintenanceType}");

        LoginData.eLoginState state;

        switch (m_LoginData.MaintenanceType)
        {
            case LoginData.eMaintenanceType.AutoLogin:
                state = LoginData.eLoginState.AutoLogin;
                break;
            case LoginData.eMaintenanceType.Login:
                state = LoginData.eLoginState.Idle;
                break;
            case LoginData.eMaintenanceType.SignUp:
                state = LoginData.eLoginState.NewUser;
                break;
            case LoginData.eMaintenanceType.SignUpAgeGate:
                state = LoginData.eLoginState.NewUserAgeGate;
                break;
            // With no pending type, only the first completion tries AutoLogin, and only when new
            // users are not forced; m_FirstTime is cleared so later passes go to Idle.
            case LoginData.eMaintenanceType.None:
                state = LoginData.eLoginState.Idle;
                if (m_FirstTime)
                {
                    if (m_ForceNewUser == false)
                    {
                        state = LoginData.eLoginState.AutoLogin;
                    }
                    m_FirstTime = false;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        m_LoginData.MaintenanceType = LoginData.eMaintenanceType.None;

        LogService.Log($"OnMaintenanceComplete Exit - PushState: {state}");

        PushState(state);
    }

    /// <summary>
    /// The argument is ignored; the target comes from the shared m_LoginData.NextState written by
    /// the sub-state.
    /// </summary>
    private void OnComplete(object loginData)
    {
        LogService.Log($"OnComplete");

        PushState(m_LoginData.NextState);
    }

    public static void PlayMusic()
    {
        LogService.Log($"PlayMusic");

        var music = Services.StreamingMusic;
        // Does nothing when music is already playing, so repeated Loaded transitions do not
        // restart the track.
        if (music != null && music.IsPlaying == false)
        {
            music.MaxVolume = 0.7f;
            music.MusicRemoteStreamURL = string.Empty;
            music.MusicLocalStreamURL = "Music/MainMenu.mp3";

            MusicManager.PlayStreamingMusicWithOutInfo();
        }
    }

    /// <summary>
    /// The LoginFlow config picks the new start screen or the old welcome screen; each is pushed
    /// only when it is not already in the state machine.
    /// </summary>
    private void PushWelcomeState()
    {
        // We need to push the new login or old welcome state
        if (GARRAREX.ConfigurationClasses.LoginFlow.GetConfig().ShowNewLogin)
        {
            if (m_StateMachine.GetState<State_LoginStart>() == null)
            {
                m_StateMachine.Push<State_LoginStart>(new LaunchStepData(OnComplete, m_LoginData));
            }
        }
        else
        {
            if (m_StateMachine.GetState<State_LoginWelcome>() == null)
            {
                m_StateMachine.Push<State_LoginWelcome>(new LaunchStepData(OnComplete, m_LoginData));
            }
        }
    }

    private bool ProcessGooglePlayServicesAutoLogin()
    {
        return false;
    }

    /// <summary>
    /// Shows the GDPR consent state without a login request. Completion pushes NewUser unless the
    /// flow is already there, which avoids PushState's duplicate-state error; cancel returns to
    /// Idle.
    /// </summary>
    private void OnNewUserAgeGate()
    {
        LogService.Log("OnNewUserConsent");

        State_LoginGDPR.ConsentAttachData consentData = new State_LoginGDPR.ConsentAttachData
        {
            OnComplete = () =>
            {
                if (m_LoginData.LoginState != LoginData.eLoginState.NewUser)
                {
                    PushState(LoginData.eLoginState.NewUser);
                }
            },
            OnCancel = () => { PushState(LoginData.eLoginState.Idle); },
        };
        m_StateMachine.Push<State_LoginGDPR>(consentData);
    }

    /// <summary>
    /// Waits for the consent handler to initialise on this state machine behind a loading screen,
    /// then continues to the new-user step.
    /// </summary>
    private async UniTask OnNewUserConsent()
    {
        Panel_LoadingScreen.GetOrPush();
        await Services.ConsentHandler.Initialise(m_StateMachine, true);

        PushState(LoginData.eLoginState.NewUser);
    }


    /// <summary>
    /// Returns true, after showing the age-locked popup, when the player is age-locked; callers use
    /// the result to stop their flow.
    /// </summary>
    public static bool ProcessAgeGate()
    {
        if (State_AgeGating.GetIsAgeLocked())
        {
            State_AgeGating.DisplayAgeLockedPopUp();
            return true;
        }

        return false;
    }

    private static void SetupNewUserLoadingData()
    {
        GARRAREX.ConfigurationClasses.SignUpFlow signUpFlow = GARRAREX.ConfigurationClasses.SignUpFlow.GetConfig();

        // Config data, when present, replaces the theme's new-user loading content; the custom
        // loading screen is set up either way.
        if (signUpFlow.NewUserLoadingData != null)
        {
            Services.ThemeManager.NewUserLoading.Deserialize(signUpFlow.NewUserLoadingData);
        }

        Services.ThemeManager.SetupCustomLoadingScreen(Services.ThemeManager.NewUserLoading);
    }
}
