/*
 * Handles app-level lifecycle and the final step of new-user registration. The constructor hooks
 * application quit and pause events and forwards them to the client service when it exists.
 * LoadNewUserProfile awaits LoadProfile and then closes the caller's timeline and timer. On
 * success, LoadProfile stores the profile, sends registration metrics, moves to the Main scene and
 * starts play-time tracking. On failure it shows a popup whose confirm button retries LoadProfile
 * as a fire-and-forget call.
 */
using System;
using GARRAREX;
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.Metrics;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Session;
using UnityEngine.TextCore.LowLevel;

using Brivator.Metrics;
using Object = System.Object;

[ServiceImplementation]
public class AvakinHUD
{
    public static int AvakinLayer => 27;

    public static string m_AvakinSetting = "Hub_Medium";

    public AvakinHUD()
    {
        Services.MonoBehaviourEvents.OnApplicationQuitEvent += OnApplicationQuit;
        Services.MonoBehaviourEvents.OnApplicationPauseEvent += OnApplicationPause;
    }

    ~AvakinHUD()
    {
        // The events service may already be gone when the finalizer runs, so the handlers are
        // detached only if it still exists.
        if (Services.Ref.MonoBehaviourEvents.Exists)
        {
            Services.MonoBehaviourEvents.OnApplicationQuitEvent -= OnApplicationQuit;
            Services.MonoBehaviourEvents.OnApplicationPauseEvent -= OnApplicationPause;
        }
    }

    private void OnApplicationQuit()
    {
        if (Services.Ref.Client.Exists)
        {
            Services.Client.Disconnect();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (Services.Ref.Client.Exists)
        {
            Services.Client.OnApplicationPause(pause);
        }
    }

    /// <summary>
    /// The timeline and process time are closed once LoadProfile returns, even when it failed and
    /// showed the retry popup, so a later retry is not measured by them.
    /// </summary>
    public async UniTask LoadNewUserProfile(IDisposable timeline, ProcessTime processTime)
    {
        await LoadProfile();
        timeline.Dispose();
        processTime.Stop();
    }

    private async UniTask LoadProfile()
    {
        var timeline = State_NewUser.NewEvent("Register.LoadProfileData");
        var profileData = await GARRAREX.Services.LoginHandler.GetProfileData(State_NewUser.GetTimeline());
        timeline.Dispose();

        // A null profile means loading failed; that is the only case that shows the error popup.
        if (profileData != null)
        {
            timeline = State_NewUser.NewEvent("Register.LoadProfileData.Post");
            Services.User.m_ProfileData = profileData;
            Services.User.m_CurrentLoginDetails = new LoginDetails
                                                  { LoginType = LoginHandler.eLoginType.NewUser };

            // AppsFlyer            
            Services.AppsFlyer.Initialise( Services.User.DratavanID ).Forget();
            LogService.Log( "Sending singular account created events **** " );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.AppsFlyer )
                .SendAppEvent( "af_complete_registration" );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.Firebase )
                .SendAppEvent( "account_created" );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.AppsFlyer )
                .SendAppEvent( "af_login" );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.Firebase )
                .SendAppEvent( "login" );

            Services.SceneLoader.TransitionScene("Main");
            SessionData.UpdatePreregisterData(true);

            // clear default avakins so we can create new ones this is a slight hack that is required since we are not
            // transitioning from the logo scene and need to clear existing avakin data
            Services.DefaultAvakinData.ClearSignupAvakins();

            AutoLinkExternalSocialAccounts();

            SetupFirstSessionPlayTimeTriggers();

            ProcessAppsFlyerMetric();

            // The post-load timeline is closed before play-time autosaving starts, so the
            // autosaver is timed under its own event. Tracking is enabled before Run is awaited.
            timeline.Dispose();
            using (State_NewUser.NewEvent("Register.PlayTimeAutosave"))
            {
                await Services.PlayTimeAutosaver.EnableTrackingForThisUser();
                await Services.PlayTimeAutosaver.Run();
            }
        }
        else
        {
            ShowProfileLoadError();
        }
    }

    private void SetupFirstSessionPlayTimeTriggers()
    {
        LogService.Log( "Calling SetupGameSessionMetricTimers" );
        // Trigger times are in seconds: 600 and 900 match the 10- and 15-minute events sent to
        // AppsFlyer and Firebase.
        Services.PlayTimeTriggers.Add(600, () =>
        {
            LogService.Log( "Triggered at 10 minutes " );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.AppsFlyer )
                .SendAppEvent( "af_first_session_duration_10m" );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.Firebase )
                .SendAppEvent( "fb_first_session_duration_10m" );
        });

        Services.PlayTimeTriggers.Add(900, () =>
        {
            LogService.Log( "Triggered at 15 minutes " );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.AppsFlyer )
                .SendAppEvent( "af_first_session_duration_15m" );
            Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.Firebase )
                .SendAppEvent( "fb_first_session_duration_15m" );
        });
    }

    public static void AutoLinkExternalSocialAccounts()
    {
        LogService.Log("AutoLinkExternalSocialAccounts");

        // Steam
        if (Services.SteamAccess.TryGetLoginDetails(out LoginDetails steamLoginDetails))
        {
            LogService.Log("Linking Steam account for user: "+steamLoginDetails.Id);
            // Only a linked Steam login is handled. The callback logs success when the response is
            // OK and does nothing otherwise.
            Hub.LinkExternalAccount(steamLoginDetails, request =>
            {
                if (request != null && request.ResponseStatus == HttpResponseStatus.OK)
                {
                    LogService.Log("Successfully Auto Linked Steam account");
                }
            });
        }
    }

    private static void ProcessAppsFlyerMetric()
    {
        // Sends the new user's DratavanID together with the previous pre-registration id as an
        // AppsFlyer event.
        var values = new Dictionary<string, string>
        {
            {"user_id", Services.User.DratavanID},
            {"pre_id", SessionData.PreviousPreId.ToString()}
        };
        Services.GARRAREXMetrics.GetPlatform( GARRAREXMetrics.Platform.AppsFlyer )
            .SendAppEvent( "af_new_userid", values );
    }

    private void ShowProfileLoadError()
    {
        // The spinner is removed before the popup so the message is not hidden. Confirming the
        // popup calls RetryLoadProfile, which starts LoadProfile again without awaiting it.
        Services.UIManager.PopSpinner(Services.MonoBehaviourEvents.gameObject);
        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm,
            LocalisationKeys.Attention,
            LocalisationKeys.ProfileLoadFailure,
            RetryLoadProfile);
    }

    private void RetryLoadProfile()
    {
        LoadProfile().Forget();
    }

}
