/*
 * Runs the login landing screen. On entry it reads the launch data attached earlier, works out an
 * initial date of birth, pushes the landing panel and wires its buttons. If an auto-login was
 * attempted it passes straight to the login-choice state. Otherwise it either fetches actionable
 * consents (registration open) or shows a maintenance message and counts down on each active
 * update, re-querying availability on a timer. A new-user press stores the chosen age or date of
 * birth, asks the guest-account question, checks the age against the "age" consent's required age,
 * records accepted consents and GDPR extra data, then fires the launch callback with a NewUser
 * next state.
 */
using System;
using System.Collections.Generic;
using AppsFlyerSDK;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;
using LocalisationKeys = GARRAREX.LocalisationKeys;
using Main = GARRAREX.Main;

public class State_LoginStart : StateWithStateMachine
{
    /// <summary>
    /// Holds the new user's age as either a claimed whole-number age or a date of birth, not both:
    /// each setter clears the other, and -1 means no claimed age.
    /// </summary>
    public class AgeData
    {
        public int UserAge { get; private set; } = -1;
        public DateTime? Dob { get; private set; }

        public void SetAge(int age)
        {
            UserAge = age;
            Dob = null;
        }

        public void SetDob(DateTime? dob)
        {
            // The date is normalised to the last day of its own month, so 2001-02-10 is stored as
            // 2001-02-28.
            Dob = dob.HasValue ? ForceDateToLastDayOfLastMonth(dob.Value) : null;
            UserAge = -1;
        }

        internal int GetUsersAge()
        {
            // A date of birth wins over a claimed age; with neither set the result is -1, which
            // fails any positive required age.
            return Dob.HasValue ? State_AgeGating.CalculateUserAge(Dob.Value) : UserAge;
        }

        internal void SetGDPRExtraData()
        {
            if (Dob.HasValue)
            {
                // Only one of the two keys is written per call, and a key written by an earlier
                // call is not removed here.
                GDPRDataHandler.ExtraData["dob"] = UnixTime.DateTimeUTCToSeconds(Dob.Value);
            }
            else
            {
                GDPRDataHandler.ExtraData["claimed_age"] = UserAge;
            }
        }

        /// <summary>
        /// Keeps the year and month and swaps the day for that month's length, e.g. 2000-02-05
        /// becomes 2000-02-29 because 2000 is a leap year.
        /// </summary>
        public static DateTime ForceDateToLastDayOfLastMonth(DateTime date)
        {
            int daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
            return new DateTime(date.Year, date.Month, daysInMonth);
        }
    }

    private const string IdKey = "State_LoginStart";

    private Panel_LoginStart Panel { get; set; }
    private State_Login.LaunchStepData m_LaunchData;
    private State_Login.LoginData m_LoginData;
    
    private Dictionary<string, Consent> ConsentsData { get; set; }
    
    private AgeGatingPanelConfig Config { get; set; }
    private DateTime InitialDOB { get; set; }
    private AgeData NewAccountAgeData { get; set; }
    /// <summary>
    /// Limits the age-verify metric in OnAgeUpdated to one send per state instance.
    /// </summary>
    private bool HasSentDOBMetric { get; set; } = false;

    /// <summary>
    /// Set while an availability refresh is awaited, so ActiveMaintenance does not start a second
    /// one each frame.
    /// </summary>
    private bool RecoveringFromMaintenance { get; set; } = false;
    
    /// <summary>
    /// Remaining maintenance time formatted as hours:minutes:seconds, or empty once it has run out.
    /// </summary>
    private string InMaintenanceTime { get; set; }
    /// <summary>
    /// A realtimeSinceStartup deadline for the next availability refresh; null means none is
    /// scheduled, and 0 makes the next check fire at once.
    /// </summary>
    private float? MaintenanceRefreshTime { get; set; }
    
    public State_LoginStart()
    {
        Id = IdKey;
    }

    public override void AttachData(object obj)
    {
        if (obj != null)
        {
            // A null argument leaves the previous launch data in place, and an object of another
            // type becomes null. OnEnter reads the launch data without a check, so it must be
            // attached first.
            m_LaunchData = obj as State_Login.LaunchStepData;
        }
    }
    
    protected override void OnEnter()
    {
        base.OnEnter();
        
        m_LoginData = m_LaunchData.LoginData;

        State_Login.PlayMusic();
        
        // Must run before the panel is initialised, because Config and InitialDOB are passed to
        // it.
        ProcessAgeGatingConfig();
        
        Panel = UIManager.Push<Panel_LoginStart>();
        Panel.Initialise(Config, InitialDOB);
        Panel.OnNewUserPressed = OnNewUserPressed;
        Panel.OnExistingUserPressed = OnExistingUserPressed;
        Panel.OnTermsPressed = OnTermsPressed;
        Panel.OnPrivacyPressed = OnPrivacyPressed;
        Panel.OnArabicLegalPressed = OnArabicLegalPressed;
        Panel.OnAgeUpdated = OnAgeUpdated;
        
        // Removing any delegate already registered for this panel object before adding one keeps
        // re-entries from stacking back handlers.
        Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, Main.ShowExitApplicationDialogue, true);
        
        if (m_LoginData.AutoLoginAttempted)
        {
            // The flag is cleared so the next entry shows the landing screen normally instead of
            // jumping to the choice state again.
            m_LoginData.AutoLoginAttempted = false;
            m_OwningManager.Push<State_LoginChoice>(m_LaunchData);
            HideLoadingScreen(true);
            return;
        }

        if (m_LoginData.AvailabilityData.IsRegisterAvailable)
        {
            // The consent fetch is not awaited, so the landing metric is sent before consents
            // arrive; the fetch hides the loading screen itself.
            RequestConsent().Forget();
            
            State_LoginWelcome.SendLoginLandingMetric();
        }
        else
        {
            // No consent request runs on this branch, so the loading screen must be hidden here.
            HideLoadingScreen(true);
            SetMaintenanceMessage();
        }
    }

    protected override void OnExit()
    {
        base.OnExit();
        
        Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        UIManager.Pop<Panel_LoginStart>(true);
    }
    
    protected override void OnResume()
    {
        base.OnResume();
        
        // RequestConsent skips the network when consents are already cached, so resuming only
        // refetches after an earlier failed or empty response.
        if (m_LoginData.AvailabilityData.IsRegisterAvailable)
        {
            RequestConsent().Forget();
        }
        else
        {
            SetMaintenanceMessage();
        }
        
        Panel.Show();
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();
        
        // Maintenance polling only runs while registration is unavailable.
        if (!m_LoginData.AvailabilityData.IsRegisterAvailable)
        {
            ActiveMaintenance();
        }
    }
    
    public static void HideLoadingScreen(bool showTransition)
    {
        // Does nothing unless the loading screen is active. With a transition, the loading screen
        // is popped and the camera reset only when the transition panel reports ready.
        if (UIManager.IsActive<Panel_LoadingScreen>())
        {
            if (!showTransition)
            {
                UIManager.Pop<Panel_LoadingScreen>();
            }
            else
            {
                var panel = UIManager.Push<Panel_LoadingTransition>();
                panel.OnReady = () =>
                {
                    UIManager.Pop<Panel_LoadingScreen>();
                    UIManager.ForceBaseCamera_URP();
                };
                panel.Play();
            }
        }
    }
    

#region Maintenance

    private void ActiveMaintenance()
    {
        // Skips all checks while RecoverFromMaintenance is awaiting, so only one recovery runs at
        // a time.
        if (RecoveringFromMaintenance)
        {
            LogService.Log("In Recovery Mode");
            return;
        }
        
        // Trying to get back from maintenance
        SetMaintenanceRefreshTime();

        if (m_LoginData.AvailabilityData.RegisterData.HasValue)
        {
            WebServices.AvailabilityData availabilityData = m_LoginData.AvailabilityData.RegisterData.Value;
            // When the maintenance window has expired, setting the deadline to 0 makes the check
            // below start a recovery in this same frame rather than after the two-minute wait.
            if (IsMaintenanceTimeOver(availabilityData))
            {
                LogService.Log("Maintenance Finished");
                MaintenanceRefreshTime = 0f;
            }

            Panel.SetMaintenanceTimer(InMaintenanceTime);
        }

        // Once realtimeSinceStartup passes the deadline, a recovery starts; it clears the
        // deadline, so the next pass after recovery schedules a fresh two-minute wait.
        if (MaintenanceRefreshTime != null && Time.realtimeSinceStartup > MaintenanceRefreshTime.Value)
        {
            LogService.Log("Refresh Maintenance");
            RecoverFromMaintenance().Forget();
        }
    }
    
    /// <summary>
    /// Remaining time is TimeInMaintenance minus the seconds since TimeStamp, measured against
    /// realtimeSinceStartup. Example: TimeInMaintenance 3700, TimeStamp 100, now 160 gives 3640 s,
    /// shown as "01:00:40". Days fold into hours, so 90000 s shows "25:00:00".
    /// </summary>
    private bool IsMaintenanceTimeOver(WebServices.AvailabilityData availabilityData)
    {
        if (availabilityData.TimeInMaintenance != null)
        {
            TimeSpan timeInMaintenance = TimeSpan.FromSeconds(availabilityData.TimeInMaintenance.Value);
            TimeSpan timePassed = TimeSpan.FromSeconds(Time.realtimeSinceStartup - availabilityData.TimeStamp);
            timeInMaintenance = timeInMaintenance.Subtract(timePassed);
            
            if (timeInMaintenance <= TimeSpan.Zero)
            {
                InMaintenanceTime = string.Empty;
                return true;
            }
                
            InMaintenanceTime = ZString.Format("{0}:{1}:{2}",
                (timeInMaintenance.Hours + (timeInMaintenance.Days * 24)).ToString("00"),
                timeInMaintenance.Minutes.ToString("00"),
                timeInMaintenance.Seconds.ToString("00"));
            return false;
        }

        SetMaintenanceRefreshTime(); // We need to keep checking during prolonged maintenance
        return false;
    }

    private void SetMaintenanceMessage()
    {
        if (m_LoginData.AvailabilityData.RegisterData.HasValue)
        {
            WebServices.AvailabilityData availabilityData = m_LoginData.AvailabilityData.RegisterData.Value;
            Panel.SetMaintenanceMessage(availabilityData.Message);
        }

        // The panel is locked for maintenance even when there is no server message to show.
        Panel.UpdateLockAccountReason(Panel_LoginStart.LockedAccountReason.Maintenance);
    }

    private void SetMaintenanceRefreshTime()
    {
        // The null check keeps the deadline from being pushed back on every frame; it stays fixed
        // until a recovery clears it.
        if (MaintenanceRefreshTime == null)
        {
            MaintenanceRefreshTime = Time.realtimeSinceStartup + 120f; // Check Every 2 Minutes    
            LogService.Log(ZString.Format("Set Maintenance Refresh Time: {0}", MaintenanceRefreshTime));
        }
    }

    /// <summary>
    /// After maintenance processing completes, login and register availability are re-derived from
    /// it, and consents are requested only if registration has reopened.
    /// </summary>
    private async UniTask RecoverFromMaintenance()
    {
        RecoveringFromMaintenance = true;
        MaintenanceRefreshTime = null;
        await State_LoginMaintenance.ProcessMaintenanceMode();
        m_LoginData.AvailabilityData.SetLoginData();
        m_LoginData.AvailabilityData.SetRegisterData();

        if (m_LoginData.AvailabilityData.IsRegisterAvailable)
        {
            RequestConsent().Forget();
        }
        RecoveringFromMaintenance = false;
    }
#endregion
    
#region Age Gating

        /// <summary>
        /// Runs as the guest-question callback. It needs the "age" consent with a "required_age"
        /// entry; an age below that shows the locked popup and stops account creation.
        /// </summary>
        private void ProcessAccountAge()
        {
            if (GetConsentData("age", out Consent ageConsent) && 
                ageConsent.data.GetValidEntry("required_age", out int requiredAge, 0))
            {
                if (!IsAgeApproved(requiredAge))
                {
                    State_AgeGating.DisplayAgeLockedPopUp();
                    return;
                }
            
                ProcessConsent(ageConsent).Forget();
            }
            else
            {
                LogService.LogError("CreateNewAccount - ProcessAccountAge - \"age\" Consent Data is null");
            }
        }
        
        /// <summary>
        /// Example: required age 13 with a claimed age of 12 gives false. The continue metric is
        /// sent with the user's age and the outcome before returning.
        /// </summary>
        private bool IsAgeApproved(int requiredAge)
        {
            int userAge = NewAccountAgeData.GetUsersAge();
        
            LogService.Log(ZString.Format("IsAgeApproved - Age:{0}", userAge));
            LogService.Log(ZString.Format("IsAgeApproved - Required Age:{0}", requiredAge));
            bool isAgeApproved = userAge >= requiredAge;
            LogService.Log(ZString.Format("IsAgeApproved - Approved:{0}", isAgeApproved));
            State_AgeGating.SendContinueMetric(true, userAge, isAgeApproved);
            return isAgeApproved;
        }
        
        /// <summary>
        /// The consent handler is initialised and awaited first. The age consent, and the terms
        /// consent if found, are marked accepted and persisted, then the age extra data is written
        /// before the account is created.
        /// </summary>
        private async UniTask ProcessConsent(Consent ageConsent)
        {
            if (ageConsent == null)
            {
                LogService.LogError("ProcessConsent - ageConsent is null");
                return;
            }
            
            await Services.ConsentHandler.Initialise(m_StateMachine, true);

            GDPRDataHandler.ConsentsAcceptedData[ageConsent.uuid] = true;
            if (GetConsentData("terms", out var terms))
            {
                GDPRDataHandler.ConsentsAcceptedData[terms.uuid] = true;
            }
            GDPRDataHandler.PersistAcceptedConsents();

            NewAccountAgeData.SetGDPRExtraData();
            CreateNewAccount();
        }

        /// <summary>
        /// Sets the next login state to NewUser and hands the login data to the launch callback.
        /// </summary>
        private void CreateNewAccount()
        {
            m_LoginData.NextState = State_Login.LoginData.eLoginState.NewUser;
            m_LaunchData.TriggerCallback(m_LoginData);
        }

        /// <summary>
        /// Looks in GDPRDataHandler's consent data first, then in the consents fetched by this
        /// state; returns false with a null consent when neither has the key.
        /// </summary>
        private bool GetConsentData(string uuid, out Consent consent)
        {
            if (GDPRDataHandler.ConsentData != null && GDPRDataHandler.ConsentData.Count > 0 && 
                GDPRDataHandler.ConsentData.TryGetValue(uuid, out consent))
            {
                return true;
            }
            consent = null;
            return ConsentsData != null && ConsentsData.TryGetValue(uuid, out consent);
        }

        private async UniTask RequestConsent()
        {
            // A non-empty cache skips the request entirely. The new-user button is disabled while
            // the request is in flight.
            if (ConsentsData == null || ConsentsData.Count <= 0)
            {
                Panel.SetNewUserButtonInteractable(false);
                var request = WebServices.GetActionableConsents();
                await request.ToUniTask();

                // Success needs status 200 and a "required_consents" array of dictionaries;
                // anything else clears the cache.
                if (request.StatusCode == 200 && request.ResponseData.HasValidKey("required_consents"))
                {
                    var consents = request.ResponseData["required_consents"] as Dictionary<string, object>[];

                    // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                    if (consents != null)
                    {
                        ConsentsData = GDPRDataHandler.ParseConsentData(consents);
                    }
                    else
                    {
                        ConsentsData = null;
                    }
                }
                else
                {
                    ConsentsData = null;
                }
                
                // An empty parsed result is handled like a failed request.
                if (ConsentsData != null && ConsentsData.Count > 0)
                {
                    HideLoadingScreen(true);
                    Panel.UpdateLockAccountReason(Panel_LoginStart.LockedAccountReason.None);
                }
                else
                {
                    RequestError(request);
                }
            }
        }
        
        /// <summary>
        /// The status code fills the "&lt;ERROR&gt;" placeholder. Retry calls RequestConsent again,
        /// which refetches because the cache is null or empty after a failure.
        /// </summary>
        private void RequestError(IWebRequest request)
        {
            Panel.UpdateLockAccountReason(Panel_LoginStart.LockedAccountReason.Error);
            Localisation.AddReplacement("<ERROR>", request.StatusCode.ToString());
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Retry, Localisation.GetText("LoginFailedTitle"),
                Localisation.GetText("Network_Error"),
                () =>
                {
                    RequestConsent().Forget();
                }
            );
        }
        
        private void ProcessAgeGatingConfig()
        {
            Config = AgeGatingPanelConfig.GetConfig();
            
            // Config.InitialDOB is seconds since the Unix epoch, so 946684800 gives 2000-01-01,
            // normalised below to 2000-01-31. Without a config the server's current date is used.
            InitialDOB = Config != null
                ? new DateTime(1970, 1, 1).AddSeconds(Config.InitialDOB)
                : new DateTime(WebServices.ServerTime.Year, WebServices.ServerTime.Month, WebServices.ServerTime.Day);
            
            InitialDOB = AgeData.ForceDateToLastDayOfLastMonth(InitialDOB);
        }

        /// <summary>
        /// Sends at most one metric per state instance. A date equal to the initial date sends
        /// nothing; both dates are month-end normalised, so the comparison stays consistent. Any
        /// slider update counts.
        /// </summary>
        private void OnAgeUpdated(AgeData ageData)
        {
            if (HasSentDOBMetric)
            {
                return;
            }

            if (ageData.Dob != null)
            {
                if (InitialDOB == ageData.Dob)
                {
                    return;
                }
                State_AgeGating.SendAgeVerifyMetric(true, "date_picker");
            }
            else
            {
                State_AgeGating.SendAgeVerifyMetric(true, "age_slider");
            }
            
            HasSentDOBMetric = true;
        }
        
#endregion

#region Input

    private static void OnBackPressed()
    {
        Main.ShowExitApplicationDialogue(null, Main.ApplicationMinimise);
    }

    private void OnExistingUserPressed()
    {
        new LoginLandingSelect("Existing").Send();
        // With login available, earlier GDPR acceptance and extra data are cleared before the
        // choice state. Otherwise the state is routed to login maintenance with this handler
        // stored as the retry action.
        if (m_LoginData.AvailabilityData.IsLoginAvailable)
        {
            GDPRDataHandler.ConsentsAcceptedData.Clear();
            GDPRDataHandler.ExtraData.Clear();
            m_OwningManager.Push<State_LoginChoice>(m_LaunchData);
        }
        else
        {
            m_LoginData.MaintenanceType = State_Login.LoginData.eMaintenanceType.Login;
            m_LoginData.NextState = State_Login.LoginData.eLoginState.Maintenance;
            m_LoginData.MaintenanceAction = OnExistingUserPressed;
            m_LaunchData.TriggerCallback(null);
        }
    }
    
    private void OnNewUserPressed(AgeData ageData)
    {
        // Stored before the guest question so the ProcessAccountAge callback can read it.
        NewAccountAgeData = ageData;

        State_LoginChoice.AskGuestAccountQuestion(true, ProcessAccountAge);
    }

    private void OnTermsPressed()
    { 
        // Legal text opens only when the terms consent has both a title key and a URL; the metric
        // is sent either way.
        if (GetConsentData("terms", out var terms) && 
            terms.data.GetValidEntry("title_key", out string title, null) && terms.data.GetValidEntry("url", out string url, null))
        {
            State_AgeGating.PushLegalTextState(new Data_LegalText(title, url));
        }
        State_AgeGating.SendAgeVerifyMetric(true, "terms");
    }
    
    private void OnPrivacyPressed()
    {
        // Privacy text comes from the same "terms" consent, using its privacy_ keys.
        if (GetConsentData("terms", out var terms) && 
            terms.data.GetValidEntry("privacy_title_key", out string title, null) && terms.data.GetValidEntry("privacy_url", out string url, null))
        {
            State_AgeGating.PushLegalTextState(new Data_LegalText(title, url));
        }
        State_AgeGating.SendAgeVerifyMetric(true, "policy");
    }
    
    private void OnArabicLegalPressed()
    {
        // Both buttons reuse the terms and privacy handlers, so they send the same metrics as the
        // direct buttons.
        var buttonData = new PopupBottomData_ColoredButton();
        buttonData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(
            LocalisationKeys.SubscriptionTermsofService.Localise(), 
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, OnTermsPressed));
        buttonData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(
            LocalisationKeys.SubscriptionPrivacyPolicy.Localise(), 
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, OnPrivacyPressed));
        
        PopupController.Show(new PopupData()
        {
            VisualStyle = PopupData.Style.eTheme.White,
            PreferedWidth = 820,
            PreferedHeight = 400,
            TopData = new PopupTopData_Generic
            {
                ShowCloseButton = true,
                Title = LocalisationKeys.LegalTextPopupTitle.Localise(),
            },
            BodyData = new PopupBodyData_Message
            {
                Text = LocalisationKeys.LegalTextPopupBody.Localise(),
            },
            BottomData = buttonData,
        });
    }
    #endregion
}
