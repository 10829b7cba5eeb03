/*
 * Runs one pass of user login inside the login state machine. On entry or reset it reads the
 * pending login state and takes one of two routes: auto-login builds login details from
 * configuration or saved tokens, while the login route uses the details the user chose. Either way
 * it then runs an asynchronous login request, retrying once when no response came back. A
 * successful response stores the token, processes consents, loads the profile and sends login
 * metrics. A failure maps the HTTP status code to a banned, GDPR, age-gate or idle state, usually
 * behind a popup. The shared field m_NextState is written along the way and copied into the login
 * data by ExitLoginState, which also pops the spinner and pops this state off its owning manager;
 * most paths end there, directly or through a popup's dismiss callback.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using FSG.iOSKeychain;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using Brivator.Metrics;
using UnityEngine;

public class State_LoginUser : State_LoginBase
{
    /// <summary>
    /// Also the owner key for every spinner this state pushes and pops, so PushSpinner and
    /// PopSpinner calls pair up, and the id passed to the consent handler after login.
    /// </summary>
    public const string IdKey = "State_LoginUser";

    /// <summary>
    /// Counts retries, not attempts. The loop runs for i = 0..MaxRetryLoginAttempts, so a value of
    /// 1 gives at most two login requests, the second only when the first had no response.
    /// </summary>
    private const int MaxRetryLoginAttempts = 1;

    /// <summary>
    /// Kept as a field because HandleSuccessResponse, HandleFailedResponse and ProcessLoginConsent
    /// read its status and response data after AttemptLogin hands over; each retry overwrites it
    /// with the newest request.
    /// </summary>
    private IWebRequest m_LoginRequest;
    /// <summary>
    /// Holds the state chosen during this pass; None means nothing was chosen, and ExitLoginState
    /// turns that into Idle.
    /// </summary>
    private State_Login.LoginData.eLoginState m_NextState;
    
    public State_LoginUser()
    {
        Id = IdKey;
    }

    protected override void OnEnter()
    {
        // The base entry runs first, and only then does ProcessPendingLoginState branch on
        // m_LoginData.LoginState.
        base.OnEnter();

        ProcessPendingLoginState();
    }

    protected override void OnReset()
    {
        base.OnReset();
        LogService.Log(ZString.Format("OnReset triggered - HandleLogin! LoginState: {0}", m_LoginData.LoginState, Color.magenta));
        //in case we are called within a yield we should trigger the state if required
        ProcessPendingLoginState();
    }
    
    /// <summary>
    /// Returns true only when login details are ready to send, or when
    /// Valmetix.BootstrapLogin.Resume() returns true. It tries configuration email and password,
    /// then a configuration token, then saved tokens through LoginHandler, filling
    /// Services.User.m_CurrentLoginDetails. On a false return it may still have set m_NextState to
    /// Permission or Maintenance, which the caller's ExitLoginState then applies.
    /// </summary>
    bool HandleAutoLogin()
    {
        // This early return leaves m_CurrentLoginDetails untouched, so the caller copies whatever
        // it already holds into the login data.
        if (Valmetix.BootstrapLogin.Resume())
        {
            return true;
        }
        GARRAREX.LogService.Log("HandleAutoLogin", color: UnityEngine.Color.magenta);
        
        // this is purely a debug mode where we assume the user has filled in the auto_login.enabled, auto_login.user and auto_login.pass keys and we just login from these details
        // the world select processor will then handle jumping to world you were logged into
        
        LogService.Log("try auto login via config", color: Color.magenta);
        
        var config = Services.Configuration;
        // Auto-login defaults to on: a missing auto_login.enabled key leaves it enabled, and only
        // an explicit false returns false here.
        var autoLoginEnabled = true;
        if (config.GetValue<bool>("auto_login.enabled", out var enabled))
        {
            autoLoginEnabled = enabled;
        }
        
        if(autoLoginEnabled == false)
        {
            return false;
        }

        // Both keys must be present; if only one is, the code falls through to the token check
        // below.
        if ( config.GetValue("auto_login.user", out string user) && config.GetValue("auto_login.pass", out string pass))
        {
            Services.User.m_CurrentLoginDetails = new LoginDetails
            {
                LoginType = LoginHandler.eLoginType.Standard,
                Email = user,
                Password = pass
            };
            LogService.Log("auto login via config: success", color: Color.magenta);
            return true;
        }
        
        LogService.Log("try auto login token", color: Color.magenta);
        
        // A configured token is sent as a ValidateToken login, with no email or password.
        if (config.GetValue<string>("auto_login.token", out string token))
        {
            Services.User.m_CurrentLoginDetails = new LoginDetails
            {
                LoginType = LoginHandler.eLoginType.ValidateToken,
                AccessToken = token
            };
            LogService.Log("auto login token: success", color: Color.magenta);
            return true;
        }
        
        //no view of these while in editor
        if (!Services.Ref.LoginHandler.Exists) return false;
        
        LogService.Log("Services.LoginHandler.LoadData", color: Color.magenta);
        // Both loads must run before the HasAutoLoginData, HasValidateData, LoggedInGARRAREXToken
        // and Token reads below, which depend on the loaded data.
        Services.LoginHandler.LoadData();
        LogService.Log("Services.LoginHandler.LoadGARRAREXTokenDatan", color: Color.magenta);
        Services.LoginHandler.LoadGARRAREXTokenData();

        // Order of preference: saved GARRAREX token, then legacy token, then the Android backup
        // permission prompt.
        if (m_LoginData.AvailabilityData.IsLoginAvailable)
        {
            LogService.Log("m_LoginData.AvailabilityData.IsLoginAvailable: true", color: Color.magenta);
            //There is a token saved which we can use as auto login.
            if (Services.LoginHandler.HasAutoLoginData)
            {
                LogService.Log("Services.LoginHandler.HasAutoLoginData: true", color: Color.magenta);
                // A saved token is sent as ValidateToken, the same type used for a configured
                // token.
                Services.User.m_CurrentLoginDetails = new LoginDetails
                {
                    LoginType = LoginHandler.eLoginType.ValidateToken,
                    AccessToken = Services.LoginHandler.LoggedInGARRAREXToken
                };
                return true;
            }

            LogService.Log($"try via the old token", color: Color.magenta);
            //Try and login with the old token.
            if (Services.LoginHandler.HasValidateData)
            {
                // The legacy path sends LoginHandler.Token with LegacyToken, which AttemptLogin
                // validates only as non-blank.
                Services.User.m_CurrentLoginDetails = new LoginDetails
                {
                    LoginType = LoginHandler.eLoginType.LegacyToken,
                    AccessToken = Services.LoginHandler.Token
                };
                
                LogService.Log("via the old token: success", color: Color.magenta);
                
                return true;
            }

            // Android only. The prompt is chosen at most once per session, since
            // AskedPermissionThisSession is set here, and only when there is no valid saved data
            // and external storage is available. The method still returns false, so ExitLoginState
            // moves to the Permission state.
            if (Application.platform == RuntimePlatform.Android)
            {
                LogService.Log($"try Android ask for permissions to get the backup data", color: Color.magenta);
                //Check if Android and ask for permissions to get the backup data.
                if (!Services.LoginHandler.HasValidGARRAREXData && !m_LoginData.AskedPermissionThisSession && Keychain.IsExternalStorageAvailable())
                {
                    m_LoginData.AskedPermissionThisSession = true;
                    m_NextState = State_Login.LoginData.eLoginState.Permission;
                    
                    LogService.Log($"Android ask for permissions to get the backup data: success", color: Color.magenta);
                }
            }
        }
        else if (Services.LoginHandler.HasAutoLoginData)
        {
            //An autologin has taken place - This normally means we have forced logouts or a failure.
            m_NextState = State_Login.LoginData.eLoginState.Maintenance;
            // Taken when login is unavailable but auto-login data exists; the method returns false
            // and the caller's ExitLoginState enters Maintenance with the AutoLogin maintenance
            // type.
            m_LoginData.MaintenanceType = State_Login.LoginData.eMaintenanceType.AutoLogin;
        }

        return false;
    }

    /// <summary>
    /// Handles a login the user chose. With no details it exits at once (to Idle unless m_NextState
    /// was set). Otherwise it reports the chosen method, and for the seven supported types it
    /// copies the details, shows a spinner and starts AttemptLogin without awaiting it.
    /// </summary>
    private void HandleLogin()
    {
        LogService.Log($"State_LoginUser::HandleLogin", color: Color.magenta);
        
        if (m_LoginData.LoginDetails == null)
        {
            ExitLoginState();

            return;
        }
        
        // The method string is sent before the type is checked below, so an unsupported type still
        // reports "unknown" before exiting.
        new LoginSelect(GARRAREX.WebService.Session.SessionData.GameSessionID, GetLoginMethodString(m_LoginData.LoginDetails.LoginType)).Send();
        
        LogService.Log($"m_LoginData.LoginDetails.LoginType: {m_LoginData.LoginDetails.LoginType}", color: Color.magenta);
        
        switch (m_LoginData.LoginDetails.LoginType)
        {
            case LoginHandler.eLoginType.Standard:
            case LoginHandler.eLoginType.ValidateToken:
            case LoginHandler.eLoginType.LegacyToken:
            case LoginHandler.eLoginType.SignInApple:
            case LoginHandler.eLoginType.SignInGoogle:
            case LoginHandler.eLoginType.SignInIOS:
            case LoginHandler.eLoginType.SignInSteam:
                // AttemptLogin reads Services.User.m_CurrentLoginDetails rather than m_LoginData,
                // so this copy must happen before it starts.
                Services.User.m_CurrentLoginDetails = m_LoginData.LoginDetails;

                LogService.Log($"Services.UIManager.PushSpinner", color: Color.magenta);
                // The spinner is keyed by IdKey and is removed by HandleFailedResponse, the
                // profile-load failure branch or ExitLoginState.
                Services.UIManager.PushSpinner(IdKey, Localisation.GetText("Loading"));
                
                LogService.Log($"AttemptLogin().Forget()", color: Color.magenta);
                // Fire-and-forget, so HandleLogin returns at once and the rest of the flow
                // continues on the async task.
                AttemptLogin().Forget();
                break;
            
            default:
                ExitLoginState();
                break;
        }
    }

    /// <summary>
    /// Each loop pass first validates or acquires credentials for the current type, then sends the
    /// request. With MaxRetryLoginAttempts = 1: if pass 0 gets no response (StatusCode NULL), pass
    /// 1 repeats the credential step and resends; if pass 1 also fails, the failure handler runs. A
    /// real status such as 401 on pass 0 fails at once. Every path through the last pass returns.
    /// </summary>
    private async UniTask AttemptLogin()
    {
        LogService.Log($"State_LoginUser::AttemptLogin - LoginType:{Services.User.m_CurrentLoginDetails.LoginType}", color: Color.magenta);
        
        // Marks 84% progress on the loading screen before any credential step runs.
        State_Login.SetLoadingPercentage(84, "Attempt Login");
        
        // We realised that the timeout period for all steps within the Login flow was very aggressive and generic.
        // we would easily timeout at 30s with very little feedback other than a single error
        // so we're allowing 2 steps to happen.
        // this was causing issues with things that genuinely took over 30s to complete,
        // so instead of increasing timeouts we've decided to only actually launch subsequent login attempts if we fail to receive a response
        for (var i = 0; i <= MaxRetryLoginAttempts; i++)
        {
            switch (Services.User.m_CurrentLoginDetails.LoginType)
            {
                case LoginHandler.eLoginType.Standard:
                    // A Standard login needs both a non-blank email and a non-blank password;
                    // otherwise it exits without sending a request.
                    if (Services.User.m_CurrentLoginDetails.Email.IsNullOrWhiteSpace() || Services.User.m_CurrentLoginDetails.Password.IsNullOrWhiteSpace())
                    {
                        LogService.LogError("Do not have both email and password.");
                        ExitLoginState();

                        return;
                    }

                    break;
                
                case LoginHandler.eLoginType.ValidateToken:
                case LoginHandler.eLoginType.LegacyToken:
                    // Both token types need a non-blank access token; otherwise the state exits
                    // without a request.
                    if (Services.User.m_CurrentLoginDetails.AccessToken.IsNullOrWhiteSpace())
                    {
                        LogService.LogError($"{Services.User.m_CurrentLoginDetails.LoginType} not found.");
                        ExitLoginState();

                        return;
                    }

                    break;
                
                case LoginHandler.eLoginType.SignInGoogle:
                    LogService.Log($"Attempt Login - SignInGoogle", color: Color.magenta);
                    // Google authentication is awaited before the details are read.
                    await GoogleAccess.GoogleAuthenticationCoroutine();

                    // Passing the user service field as the out argument replaces the current
                    // login details with the provider's, so the auth code fetch and the request
                    // below use the Google details. The iOS, Apple and Steam branches overwrite
                    // the field the same way.
                    if (GoogleAccess.TryGetLoginDetails(out Services.User.m_CurrentLoginDetails) == false)
                    {
                        LogService.LogError("Unable to obtain Google login details.");
                        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("FailedSignInAccountTitle"), Localisation.GetText("FailedSignInAccountMessage"));
                        ExitLoginState();

                        return;
                    }

                    LogService.Log("await GoogleAccess.GetAuthCodeCoroutine( ... )", color: Color.magenta);
                    
                    await GoogleAccess.GetAuthCodeCoroutine(Services.User.m_CurrentLoginDetails);
                    break;
                
                case LoginHandler.eLoginType.SignInIOS:
                    // Unity's Social.localUser must already be signed in to the platform;
                    // otherwise a popup asks the user to sign in and the state exits.
                    if (!Social.localUser.authenticated)
                    {
                        LogService.LogError("Unable to obtain Google login details.");
                        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.FailedSignInAccountTitle, LocalisationKeys.SignInToSocialPlatform.LocaliseWithReplacement("<SOCIAL>", LocalisationKeys.GameCenter));
                        ExitLoginState();

                        return;
                    }

                    if (iOSAccess.IsAuthenticated == false)
                    {
                        // A temporary GameObject is passed to the authentication call and
                        // destroyed once it completes; the Apple branch below uses the same
                        // pattern.
                        var loginHelper = new GameObject("loginHelper");
                        await iOSAccess.iOSAuthenticationCoroutine(loginHelper);
                        UnityEngine.Object.Destroy(loginHelper);
                    }

                    if (iOSAccess.TryGetLoginDetails(out Services.User.m_CurrentLoginDetails) == false)
                    {
                        LogService.LogError("Unable to obtain login details.");
                        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.FailedSignInAccountTitle, LocalisationKeys.InvalidAccessToken.LocaliseWithReplacement("<SOCIAL>", LocalisationKeys.GameCenter));
                        ExitLoginState();

                        return;
                    }

                    break;
                case LoginHandler.eLoginType.SignInApple:
                {
                    if (Services.AppleAccess.IsAuthenticated == false)
                    {
                        var loginHelper = new GameObject("loginHelper");
                        await Services.AppleAccess.AppleAuthenticationCoroutine(loginHelper);
                        UnityEngine.Object.Destroy(loginHelper);
                    }

                    if (Services.AppleAccess.TryGetLoginDetails(out Services.User.m_CurrentLoginDetails) == false)
                    {
                        LogService.LogError("Unable to obtain Apple Sign In Details");
                        PopupController.ShowMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.FailedSignInAccountTitle, LocalisationKeys.InvalidAccessToken.LocaliseWithReplacement("<SOCIAL>", LocalisationKeys.Apple));
                        ExitLoginState();

                        return;
                    }
                }
                    break;
                
                case LoginHandler.eLoginType.SignInSteam:
                    LogService.Log($"Attempt Login - SignInSteam", color: Color.magenta);
                    // Steam authentication is awaited, and failing to get details shows the
                    // generic sign-in failure popup before exiting.
                    await Services.SteamAccess.SteamAuthenticationCoroutine();
                    
                    if (Services.SteamAccess.TryGetLoginDetails(out Services.User.m_CurrentLoginDetails) == false)
                    {
                        LogService.LogError("Failed to get Steam session ticket");
                        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("FailedSignInAccountTitle"), Localisation.GetText("FailedSignInAccountMessage"));
                        ExitLoginState();

                        return;
                    }

                    break;
                                        
                default:
                    // Any other login type asserts and exits without sending a request.
                    DebugAssert.Message($"Error: unhandled LoginType : {Services.User.m_CurrentLoginDetails.LoginType}");
                    ExitLoginState();
                    return;
            }

            // Each attempt is a separate timeline event numbered from 1, e.g. "Attempt Login: 2"
            // for the retry. The session JWT token is cleared and the request awaited inside the
            // block, so the event spans the whole request.
            using (State_Login.NewEvent($"Attempt Login: {i + 1}"))
            {
                LogService.Log($"State_LoginUser::Attempt Services.LoginHandler.Login", color: Color.magenta);
                
                WebServices.Session.JWTSessionToken = null;
                m_LoginRequest = LoginHandler.Login(Services.User.m_CurrentLoginDetails);
                await m_LoginRequest.WaitForCompletionEnumerator();
            }
            
            LogService.Log($"State_LoginUser::Services.LoginHandler.Login - completed", color: Color.magenta);

            if (m_LoginRequest.ResponseStatus == eResponseStatus.Successful)
            {
                LogService.Log($"State_LoginUser::ResponseStatus: eResponseStatus.Successful", color: Color.magenta);
                
                // Even a successful response is handled as a failure when PerfMetrics is not
                // ready: progress is set to 100 and HandleFailedResponse runs with this request's
                // status code.
                if (!PerfMetrics.IsReady)
                {
                    State_Login.SetLoadingPercentage(100, "Failed to Login");
                    LogService.LogError($"State_LoginUser::ResponseStatus: CC Failure");
                    HandleFailedResponse();
                }
                else
                {
                    await HandleSuccessResponse();
                }
                // Either outcome of a successful response ends the loop, so no retry follows a
                // response the server accepted.
                return;
            }
            
            // The logged attempt index is 0-based, unlike the event name above.
            // HTTPStatusCode.NULL means no status came back; only that case, on a pass before the
            // last, loops round for another request.
            LogService.LogError($"State_LoginUser::ResponseStatus: {m_LoginRequest.ResponseStatus.ToString()} Attempt {i.ToString()}");
            // if this is the last attempt, or the server sent a response
            if (i >= MaxRetryLoginAttempts || m_LoginRequest.StatusCode != HTTPStatusCode.NULL)
            {
                LogService.LogError($"State_LoginUser::ResponseStatus: {m_LoginRequest.ResponseStatus.ToString()} - FAILURE!");
                State_Login.SetLoadingPercentage(100, "Failed To Login");
                HandleFailedResponse();
                return;
            }
        }
    }

    /// <summary>
    /// Stores the token and username and saves the token data. It then awaits consent processing
    /// before the profile load, updates preregister data and sends login metrics. On success
    /// LoadProfileData has already called ExitLoginState before the metrics are sent.
    /// </summary>
    private async UniTask HandleSuccessResponse()
    {
        LogService.Log($"State_LoginUser::HandleSuccessResponse", color: Color.magenta);
        
        LogService.Log($"State_LoginUser::HandleSuccessResponse - SetGARRAREXToken", color: Color.magenta);
        
        Services.LoginHandler.SetGARRAREXToken(m_LoginRequest.ResponseData.GetValidEntry("login_token", out string token, string.Empty) 
            ? token  //Standard Login, will contain "login_token" in m_LoginRequest.ResponseData
            : Services.User.m_CurrentLoginDetails.AccessToken); //Token Login, will contain "login_token" directly in m_CurrentLoginDetails.AccessToken
        
        LogService.Log($"State_LoginUser::HandleSuccessResponse - get x-norravik-chat-tagn", color: Color.magenta);
        
        LogService.Log($"State_LoginUser::HandleSuccessResponse - SetLoggedInUsername", color: Color.magenta);
        
        Services.LoginHandler.SetLoggedInUsername(null);
        
        LogService.Log($"State_LoginUser::HandleSuccessResponse - SaveGARRAREXTokenData", color: Color.magenta);
        
        // Saving runs after the token and username have been set above.
        Services.LoginHandler.SaveGARRAREXTokenData();

        using (State_Login.NewEvent("Process Login Consent"))
        {
            LogService.Log($"State_LoginUser::HandleSuccessResponse - ProcessLoginConsent", color: Color.magenta);
            
            await ProcessLoginConsent();
        }

        using (State_Login.NewEvent("LoadProfileData"))
        {
            LogService.Log($"State_LoginUser::HandleSuccessResponse - LoadProfileData", color: Color.magenta);
            
            await LoadProfileData();
        }

        // Runs whether or not the profile loaded, because LoadProfileData returns normally in both
        // cases.
        GARRAREX.WebService.Session.SessionData.UpdatePreregisterData();
        
        LogService.Log($"State_LoginUser::HandleSuccessResponse - FINISHED!", color: Color.magenta);
        
        // Metrics are sent even when the profile load failed and the error panel is showing.
        ProcessLoginEvents();
    }

    /// <summary>
    /// Pops the spinner, extracts the first response error and branches on the HTTP status: a 423
    /// with locked-account data goes to Banned, 451 to GDPR, and 412 to the age gate for Apple on
    /// iPhone or to an account-not-created popup for Google and Steam. Everything else falls
    /// through to a generic failure popup whose dismissal calls ExitLoginState with Idle.
    /// </summary>
    private void HandleFailedResponse()
    {
        LogService.Log($"State_LoginUser::HandleFailedResponse", color: Color.magenta);
        LogService.Log($"State_LoginUser::HandleFailedResponse Status Code == {m_LoginRequest.StatusCode}", color: Color.magenta);
        
        Services.UIManager.PopSpinner(IdKey);

        // This error feeds both the log line and GetLoginFailedMessageKey below; the 423 branch
        // may replace it.
        var error = m_LoginRequest.ExtractFirstResponseError();
        LogService.LogError($"State_LoginUser::Login Failed: {m_LoginRequest.StatusCode} - {(string.IsNullOrEmpty(error) ? "(no error)" : error)}");

        switch (m_LoginRequest.StatusCode)
        {
            case 423:
            {
                // Cleared for every 423, even when the lock check below fails and the generic
                // popup follows.
                GDPRDataHandler.ExtraData?.Clear();
                // Banned needs an error entry containing "account locked" and a "lock" key; any
                // other 423 falls through to the generic popup. A successful lookup replaces error
                // with the response's error entry.
                if (m_LoginRequest.ResponseData.GetValidEntry("error", out error) &&
                    error.Contains("account locked") &&
                    m_LoginRequest.ResponseData.ContainsKey("lock"))
                {
                    // The request is handed to the shared login data before exiting into Banned.
                    m_LoginData.LoginRequest = m_LoginRequest;
                    m_NextState = State_Login.LoginData.eLoginState.Banned;
    
                    ExitLoginState();
                    return;
                }
            }
                break;
            case 451:
            {
                // Every 451 goes straight to the GDPR state with the request attached and no
                // popup.
                m_LoginData.LoginRequest = m_LoginRequest;
                m_NextState = State_Login.LoginData.eLoginState.GDPR;
                
                ExitLoginState();
                return;
            }
            case 412:
                // Only on iPhone does an Apple 412 save the Apple details and go to the new-user
                // age gate; elsewhere an Apple 412 reaches the generic popup.
                if (Application.platform == RuntimePlatform.IPhonePlayer )
                {
                    if (Services.User.m_CurrentLoginDetails.LoginType == LoginHandler.eLoginType.SignInApple)
                    {
                        Services.AppleAccess.SetAppleLoginDetails(Services.User.m_CurrentLoginDetails); 
                        m_NextState = State_Login.LoginData.eLoginState.NewUserAgeGate;

                        ExitLoginState();
                        return;
                    }
                }
                
                if (Services.User.m_CurrentLoginDetails.LoginType == LoginHandler.eLoginType.SignInGoogle)
                {
                    // A Google 412 marks the account as not found, signs out of Google and shows
                    // the account-not-created popup, whose dismissal exits to Idle.
                    m_NextState = State_Login.LoginData.eLoginState.Idle;
                    GoogleAccess.GoogleAccountNotFound = true;
                    GoogleAccess.Unauthenticate();
                    ShowAccountNotCreatedPopup();
                    return;
                }
                else if (Services.User.m_CurrentLoginDetails.LoginType == LoginHandler.eLoginType.SignInSteam)
                {
                    // A Steam 412 shows the same popup without any sign-out step.
                    m_NextState = State_Login.LoginData.eLoginState.Idle;
                    ShowAccountNotCreatedPopup();
                    return;
                }

                break;
        }

        if (Services.User.m_CurrentLoginDetails.LoginType == LoginHandler.eLoginType.SignInGoogle)
        {
            // Google is signed out after every other failure as well.
            GoogleAccess.Unauthenticate();
        }

        State_LoginStart.HideLoadingScreen(false);

        // "server busy" should output "server busy" rather than a generic error
        var messageKey = m_LoginRequest.StatusCode == 404 ? "WebServices_Login_ServerBusy" : GetLoginFailedMessageKey(Services.User.m_CurrentLoginDetails.LoginType, error);
        string message;

        // An empty key, from a non-Standard, non-Google type with an unrecognised error, falls
        // back to the InvalidAccessToken text after adding its <SOCIAL> replacement.
        if (messageKey.IsNullOrWhiteSpace())
        {
            Localisation.AddReplacement("<SOCIAL>", "Avakin Life");
            message = Localisation.GetText("InvalidAccessToken");
        }
        else
        {
            message = Localisation.GetText(messageKey);
        }

        // Overwrites any earlier choice such as Permission, so dismissing the popup always exits
        // to Idle.
        m_NextState = State_Login.LoginData.eLoginState.Idle;

        var popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("LoginFailedTitle"), message);
        // The state stays on the stack until the popup is dismissed.
        popupData.OnDismissEvent = ExitLoginState;
        PopupController.Show(popupData);
    }

    /// <summary>
    /// Fetches the profile using the login timeline. On success it stores the profile, updates the
    /// loading UI, loads the ads age-gate entry, awaits the play-time autosaver, adds metric timers
    /// and exits to Loaded. A null profile instead shows an error panel with a retry and leaves the
    /// state in place.
    /// </summary>
    private async UniTask LoadProfileData()
    {
        var timeline = State_Login.GetTimeline();
        var profileData = await Services.LoginHandler.GetProfileData(timeline);
        if (profileData != null)
        {
            using (State_Login.NewEvent("LoadProfileData.Post"))
            {
                Services.User.m_ProfileData = profileData;
                // With no loading screen a spinner is shown; with one, progress moves to 99%.
                if (Services.UIManager.Get<Panel_LoadingScreen>() == null)
                {
                    Services.UIManager.PushSpinner(IdKey, LocalisationKeys.PleaseWait.Localise());
                }
                else
                {
                    State_Login.SetLoadingPercentage(99, "Profile Loaded");
                }
                
                Services.User.LoadAdsAgeGateEntry();

                // Awaited, so the state exits only after the autosaver run completes.
                await Services.PlayTimeAutosaver.Run();

                SetupGameSessionMetricTimers();

                m_NextState = State_Login.LoginData.eLoginState.Loaded;

                ExitLoginState();
            }
        }
        else    //Probably 401 - token no longer valid
        {
            Services.UIManager.PopSpinner(IdKey);

            Localisation.AddReplacement("<SOCIAL>", "Avakin Life");
            
            PanelRelationships relationships = null;
            float? progress = null;
            // When a loading screen is up, the error panel is tied to it and shows its slider
            // value as the error code; "n0" rounds to a whole number, so 99.4 shows as "99".
            var loadingScreen = Services.UIManager.Get<Panel_LoadingScreen>();
            if (loadingScreen != null )
            {
                relationships = new PanelRelationships(loadingScreen);
                progress = loadingScreen.CurrentSliderValue;
            }
            
            var errorPanel = Services.UIManager.Push<Panel_InitialisationError>(relationships);

            // RetryProfileLoad is the retry callback.
            errorPanel.Initialise("InvalidAccessToken", RetryProfileLoad);
            if (progress != null)
            {
                errorPanel.SetErrorCode(progress.Value.ToString("n0"));
            }
        }
    }

    /// <summary>
    /// Adds two play-time triggers, at 1800 and 3600 seconds (30 minutes and 1 hour), each sending
    /// one event to the AppsFlyer and Firebase platforms.
    /// </summary>
    private void SetupGameSessionMetricTimers()
    {
        Services.PlayTimeTriggers.Add(1800, () =>
        {
            LogService.Log("Triggered at 30 minutes ");
            
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_total_gametime_30m");
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("fb_total_gametime_30m");
        });
        
        Services.PlayTimeTriggers.Add(3600, () =>
        {
            LogService.Log("Triggered at 1 hour");
            
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_total_gametime_1hr");
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("fb_total_gametime_1hr");
        });
    }

    /// <summary>
    /// Shows a spinner only when no loading screen is active, then reruns LoadProfileData without
    /// awaiting it. The spinner is popped by ExitLoginState on success or at the start of the
    /// failure branch.
    /// </summary>
    private void RetryProfileLoad()
    {
        //Using loadingScreen instead of Spinner now, the 401 error on profile load spawns a spinner
        if (!Services.UIManager.IsActive<Panel_LoadingScreen>())
        {
            Services.UIManager.PushSpinner(IdKey);
        }

        LoadProfileData().Forget();
    }

    /// <summary>
    /// Copies m_NextState into the shared login data (None becomes Idle), pops the IdKey spinner
    /// and pops this state. It should be the last step of any path, since the state is gone
    /// afterwards.
    /// </summary>
    private void ExitLoginState()
    {
        m_LoginData.NextState = m_NextState == State_Login.LoginData.eLoginState.None ? State_Login.LoginData.eLoginState.Idle : m_NextState;

        Services.UIManager.PopSpinner(IdKey);
        m_OwningManager.Pop();
    }

    /// <summary>
    /// Standard always maps to LoginUnautorisedMessage and Google always to AccountNotCreated.
    /// Other types match substrings of the error with a case-sensitive Contains; an empty return
    /// tells the caller to use the generic InvalidAccessToken text.
    /// </summary>
    private static string GetLoginFailedMessageKey(LoginHandler.eLoginType loginType, string error)
    {
        switch (loginType)
        {
            case LoginHandler.eLoginType.Standard:
                return "LoginUnautorisedMessage";

            case LoginHandler.eLoginType.SignInGoogle:
                return "AccountNotCreated";

            default:
                if (!string.IsNullOrEmpty(error) && error.Contains("invalid password"))
                {
                    return "LoginUnautorisedMessage";
                }

                if (!string.IsNullOrEmpty(error) && error.Contains("user not found"))
                {
                    return "AccountNotCreated";
                }

                return string.Empty;
        }
    }

    /// <summary>
    /// Maps the login type to the method string sent with LoginSelect. LegacyToken has no case, so
    /// it reports "unknown".
    /// </summary>
    private static string GetLoginMethodString(LoginHandler.eLoginType type)
    {
        string loginType;
        
        switch (type)
        {
            case LoginHandler.eLoginType.SignInApple:
                loginType = "apple";
                break;
            case LoginHandler.eLoginType.SignInGoogle:
                loginType = "googleplay";
                break;
            case LoginHandler.eLoginType.SignInIOS:
                loginType = "gamecenter";
                break;
            case LoginHandler.eLoginType.SignInSteam:
                loginType = "steam";
                break;
            case LoginHandler.eLoginType.Standard:
                loginType = "email";
                break;
            case LoginHandler.eLoginType.ValidateToken:
                loginType = "guest";
                break;
            default:
                loginType = "unknown";
                break;
        }

        return loginType;
    }
    
    /// <summary>
    /// Only the AutoLogin and Login states act; any other state does nothing and leaves this state
    /// on the stack.
    /// </summary>
    private void ProcessPendingLoginState()
    {
        // if we we are mid login, unlikely/impossible to have arrived at a new login state, we can simply exit
        switch (m_LoginData.LoginState)
        {
            case State_Login.LoginData.eLoginState.AutoLogin:
                if (HandleAutoLogin())
                {
                    // The details are copied and the attempt flagged before the async attempt
                    // starts. Unlike HandleLogin, this path sends no LoginSelect and pushes no
                    // spinner.
                    m_LoginData.LoginDetails = Services.User.m_CurrentLoginDetails;
                    m_LoginData.AutoLoginAttempted = true;

                    AttemptLogin().Forget();
                }
                else
                {
                    // A false result exits with whatever m_NextState HandleAutoLogin set
                    // (Permission, Maintenance or, by default, Idle).
                    ExitLoginState();
                }
                break;

            case State_Login.LoginData.eLoginState.Login:
                HandleLogin();
                break;
        }
    }
    
    /// <summary>
    /// Dismissing the popup calls ExitLoginState, so the m_NextState set before showing it is what
    /// gets applied.
    /// </summary>
    private void ShowAccountNotCreatedPopup()
    {
        var popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("LoginFailedTitle"), LocalisationKeys.AccountNotCreated.Localise());
        popupData.OnDismissEvent = ExitLoginState;
        PopupController.Show(popupData);
    }

    /// <summary>
    /// Collects rejected consents keyed by uuid, marks backend consent data as present and reads
    /// user_id. It then awaits the consent handler's setup, starts AppsFlyer initialisation when
    /// the id is positive, and finally awaits the app-wide consents.
    /// </summary>
    private async UniTask ProcessLoginConsent()
    {
        LogService.Log($"State_LoginUser::HandleSuccessResponse - Check for rejected Constent", color: Color.magenta);
        
        //The LoginHandler checks the "status" field to ensure there are no failures before calling HandleSuccessResponse().
        //A consent rejection returns a "success" status, so we must check the response data for rejections.
        var responseData = m_LoginRequest.ResponseData;
        if (responseData != null && responseData.GetValidEntry("consents", out Dictionary<string, object>[] consentRejects, null) && consentRejects?.Length > 0)
        {
            LogService.Log($"State_LoginUser::HandleSuccessResponse - Process rejected Constent", color: Color.magenta);
            
            // The dictionary is replaced only when rejections are present. Entries without a uuid
            // are skipped, and a repeated uuid makes Dictionary.Add throw.
            GDPRDataHandler.ConsentsRejectedDict = new Dictionary<string, object>();
            foreach (var cData in consentRejects)
            {
                if (cData.GetValidEntry("uuid", out string cuuid))
                {
                    GDPRDataHandler.ConsentsRejectedDict.Add(cuuid, cData);
                }
            }
        }
        // Set even when there were no rejections.
        GDPRDataHandler.HasBackendConsentData = true;

        // A missing user_id leaves userId at -1, which skips the AppsFlyer initialisation below.
        if (!responseData.GetValidEntry("user_id", out long userId, -1))
        {
            DebugAssert.Message("\"user_id\" not found in login response data");
        }

        // Initialise the ConsentHandler and obtain the user's consent as soon as possible
        await Services.ConsentHandler.InitialiseAfterLogin(IdKey);

        // AppsFlyer starts only after the consent handler has been awaited, and its own
        // initialisation is not awaited.
        if (userId > 0)
        {
            // Wait for Services.AppsFlyer to initialise after consents are obtained
            Services.AppsFlyer.Initialise(userId.ToString(), true).Forget();
        }

        // Obtain app wide consents
        await GDPRDataHandler.GetConsents();
    }

    /// <summary>
    /// Sends the login metric events and skips all of them when the metrics service is absent.
    /// </summary>
    private static void ProcessLoginEvents()
    {
        LogService.Log($"State_LoginUser::ProcessLoginEvents----------------------START");
        
        if (!Services.Ref.GARRAREXMetrics.Exists)
        {
            DebugAssert.Message($"GARRAREXMetrics service doesn't exist");
            return;
        }
        
        //If we do not have a stored clientVersion, this user has reinstalled the game.
        var currentCachedClientVersion = Services.Client.CurrentCachedClientVersion();

        LogService.Log($"currentCachedClientVersion is {currentCachedClientVersion}", color: Color.magenta);

        // A blank cached client version sends reinstall events with fixed values, such as session
        // number 1, to both platforms.
        if (currentCachedClientVersion.IsNullOrWhiteSpace()) //Found no client version.
        {
            //This user could be a faster logger - first time logging in this session.
            //This metric needs to be recorded asap in the event that they logout.
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_existing_user_reinstall_login",
                new Dictionary<string, string>
                {
                    { "login_type", "existing_account" },
                    { "session_number", "1" },
                    { "account_creation_flag", "false" },
                    { "user_id", Services.User.SouqaID },
                    { "platform", $"{HostPlatform.GetPlatform()}" }
                });

            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("existing_user_reinstall_login",
                new Dictionary<string, string>
                {
                    { "login_type", "existing_account" },
                    { "first_session", "true" },
                    { "account_created", "false" },
                    { "user_id", Services.User.SouqaID },
                    { "platform", $"{HostPlatform.GetPlatform()}" }
                });
        }

        // Sent on every login that reaches this point.
        Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_login");
        Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("login");
        
        // The 14-day and 30-day checks are independent, so both sets of events can fire in one
        // login.
        if (Services.User.CheckLastAccessed(14))
        {
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_re_engage");
            Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("returning_user_14");
        }

        if (Services.User.CheckLastAccessed(30))
        {
            Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("lapsed_returning_user_30");
        }
        
        LogService.Log($"State_LoginUser::ProcessLoginEvents----------------------END");
    }
}
