/*
 * Runs the welcome screen that starts the login flow and sends a landing metric. OnEnter plays
 * music and runs the age gate. If the gate handles entry, only the loading screen is popped and no
 * panel is shown. Otherwise it pushes the welcome panel and starts a timeline event, which OnExit
 * disposes. After an auto-login attempt it pushes login choice at once; in other cases it sends
 * the landing metric. The existing-user button leads to login choice, or to maintenance when login
 * is unavailable. The new-user button may warn first that a guest account will be overwritten. The
 * landing metric waits for a location lookup when the user is not yet located.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Telemetry;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;

public class State_LoginWelcome : State_LoginBase
{
    private const string IdKey = "State_LoginWelcome";

    /// <summary>
    /// Static, so every instance of this state records into the same "WelcomeScreen" timeline.
    /// </summary>
    private static readonly Timeline m_Timeline = TelemetrySystem.Timeline("WelcomeScreen");

    private Panel_LoginWelcome m_Panel;
    /// <summary>
    /// Handle to the open timeline event; disposing it in OnExit ends the event.
    /// </summary>
    private IDisposable m_EnabledTimer;

    public State_LoginWelcome()
    {
        Id = IdKey;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        State_Login.PlayMusic();

        // When this returns true, m_Panel stays null and no timer starts, so the null checks in
        // OnSuspend, OnResume and OnExit skip them.
        if (State_Login.ProcessAgeGate() == true)
        {
            GARRAREX.Services.UIManager.Pop<Panel_LoadingScreen>(true);
            return;
        }


        m_Panel = GARRAREX.Services.UIManager.Push<Panel_LoginWelcome>();
        m_Panel.Initialise();
        m_Panel.OnNewUserPressed = OnNewUserPressed;
        m_Panel.OnLoginChoicePressed = OnLoginChoicePressed;

        m_EnabledTimer = m_Timeline.NewEvent("Panel_SignupWelcome.UserInput");

        if (m_LoginData.AutoLoginAttempted == true)
        {
            // Force them into login choice as quick as possible!
            m_LoginData.AutoLoginAttempted = false;
            m_OwningManager.Push<State_LoginChoice>(m_LaunchData);
        }
        else
        {
            SendLoginLandingMetric();
        }

        GARRAREX.Services.UIManager.Pop<Panel_LoadingScreen>(true);
    }

    protected override void OnExit()
    {
        // Pops by type rather than through m_Panel, so it also runs when the age gate left m_Panel
        // null.
        GARRAREX.Services.UIManager.Pop<Panel_LoginWelcome>(true);
        m_EnabledTimer?.Dispose();
        m_EnabledTimer = null;
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();

        if (m_Panel != null)
        {
            m_Panel.OnPolaroidPaused(true);
        }
    }

    protected override void OnResume()
    {
        base.OnResume();

        if (m_Panel != null)
        {
            m_Panel.OnPolaroidPaused(false);
        }

        // Sent on every resume, so each return to the welcome screen records another landing.
        SendLoginLandingMetric();
    }

    //-------------------------------------------------------------------------------------------- USER CREATION
    private void CreateNewUser()
    {
        m_LoginData.NextState = State_Login.LoginData.eLoginState.NewUser;

        // Hands the shared m_LoginData, with NextState set to NewUser, to the launch callback.
        m_LaunchData.TriggerCallback(m_LoginData);
    }

    //-------------------------------------------------------------------------------------------- LOGIN CHOICE
    private void OnLoginChoicePressed()
    {
        new LoginLandingSelect("Existing").Send();

        if (m_LoginData.AvailabilityData.IsLoginAvailable == true)
        {
            // Go to the login choice
            m_OwningManager.Push<State_LoginChoice>(m_LaunchData);
        }
        else
        {
            m_LoginData.MaintenanceType = State_Login.LoginData.eMaintenanceType.Login;
            m_LoginData.NextState = State_Login.LoginData.eLoginState.Maintenance;
            // Setting the action to this method means invoking it re-runs the availability check.
            m_LoginData.MaintenanceAction = OnLoginChoicePressed;

            // The maintenance fields travel on the shared m_LoginData; the callback itself is
            // given null.
            m_LaunchData.TriggerCallback(null);
        }
    }

    private void OnNewUserPressed()
    {
        // The overwrite warning appears only when both flags hold; CreateNewUser then runs as the
        // popup's confirm action.
        if (GARRAREX.Services.LoginHandler.HasValidGARRAREXData && GARRAREX.Services.LoginHandler.HasUnlinkedGuestAccount)
        {
            PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, Localisation.GetText("Attention"), Localisation.GetText("CreationOverwrite"), CreateNewUser);
            popup.VisualStyle = PopupData.Style.eTheme.White;
            popup.AutoDismiss = true;
            popup.SetSizeToSmall();
            PopupController.Show(popup);
        }
        else
        {
            CreateNewUser();
        }
    }

    //-------------------------------------------------------------------------------------------- TRACKING LOCATION
    public static void SendLoginLandingMetric()
    {
        if (Location.UserLocated() == true)
        {
            new LoginLanding(GARRAREX.WebService.Session.SessionData.GameSessionID, HostPlatform.GetPlatform().ToString(), Location.CountryCode, BuildData.BuildVersion).Send();
        }
        else
        {
            // Removing before adding keeps at most one subscription per handler if this runs again
            // while a lookup is pending. One location result then sends one metric.
            Location.UserLocatedEventHandler -= UserLocatedEventHandler;
            Location.UserLocationFailedEventHandler -= UserLocationFailedEventHandler;
            Location.UserLocatedEventHandler += UserLocatedEventHandler;
            Location.UserLocationFailedEventHandler += UserLocationFailedEventHandler;
            Location.LocateUser();
        }
    }

    private static void UserLocatedEventHandler(object sender, Location.LocationEventAgs locationEventAgs)
    {
        // Each handler removes both handlers, so a later location event does not send the metric
        // again.
        Location.UserLocatedEventHandler -= UserLocatedEventHandler;
        Location.UserLocationFailedEventHandler -= UserLocationFailedEventHandler;
        new LoginLanding(GARRAREX.WebService.Session.SessionData.GameSessionID, HostPlatform.GetPlatform().ToString(), Location.CountryCode, BuildData.BuildVersion).Send();
    }
    
    private static void UserLocationFailedEventHandler(object sender, EventArgs locationEventAgs)
    {
        Location.UserLocationFailedEventHandler -= UserLocationFailedEventHandler;
        Location.UserLocatedEventHandler -= UserLocatedEventHandler;
        // A failed lookup still sends the landing metric, with "Error" in place of the country
        // code.
        new LoginLanding(GARRAREX.WebService.Session.SessionData.GameSessionID, HostPlatform.GetPlatform().ToString(), "Error", BuildData.BuildVersion).Send();
    }
}
