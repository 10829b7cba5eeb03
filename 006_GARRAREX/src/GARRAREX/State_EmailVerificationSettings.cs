/*
 * Runs the email verification settings screen as a game state. On entry it turns off camera
 * keyboard controls and button prompts, sends a navigation metric, hides the top bar in the
 * frontend, and pushes the panel with its button callbacks wired back to this state; OnExit
 * reverses each of these and pops the panel. The flag set by AttachData is read and then cleared
 * in SetupPanel during entry. The two static methods share a stored server-time timestamp in
 * seconds: one decides whether enough time has passed to auto-show the screen, the other records
 * the current time and pushes the user entry.
 */
using System;
using UnityEngine;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using Brivator.Utils;

namespace GARRAREX
{
    public class State_EmailVerificationSettings : GameState
    {
        #region Properties
        
        // Feature flag to globally disable the email verification UI.
        public static bool FeatureDisabled { get; set; }
        
        // whether to display the email verification security info when the state is entered.
        bool DisplaySecurityInfo { get; set; }

        #endregion
        
        private Panel_EmailVerificationSettings Panel;

        #region State Data
        public override void AttachData(object obj)
        {
            // Only a boolean payload changes the flag; null or any other object leaves the
            // previous value in place.
            if (obj is bool visitSecurityInfo)
            {
                DisplaySecurityInfo = visitSecurityInfo;
            }
        }

        #endregion

        #region Game State
        protected override void OnEnter()
        {
            Services.CameraManager.DisableKeyboardControls();
            Services.PromptManager.DisableButtonPrompts(this);
            
            new ClientNavigation(ClientNavigation.eSource.email_verification, enter: true).Send();
            
            if (Services.Main.AppState == Main.eAppState.Frontend)
            {
                // OnExit shows the top bar again under the same key whatever the app state is.
                Services.UIManager.TopBarManager.ToggleVisiblity("EmailVerificationSettings", false);
            }
            
            SetupPanel();
        }
        
        protected override void OnExit()
        {
            // Deregistration uses the panel's gameObject as its key, so it has to run before the
            // panel is popped below while Panel still refers to it.
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            
            new ClientNavigation(ClientNavigation.eSource.email_verification, enter: false).Send();
            
            Services.UIManager.TopBarManager.ToggleVisiblity("EmailVerificationSettings", true);
            Services.UIManager.Pop<Panel_EmailVerificationSettings>(true);
            Services.CameraManager.EnableKeyboardControls();
            Services.PromptManager.EnableButtonPrompts(this);
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            // The panel is hidden rather than popped, so it keeps its callbacks while a pushed
            // state such as State_LinkEmail sits on top, and OnResume shows it again.
            Panel.Hide(true, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Panel.Show(true);
        }

        #endregion

        #region Button Callbacks
        private void SetupPanel()
        {
            Panel = Services.UIManager.Push<Panel_EmailVerificationSettings>();
            Panel.OnLinkEmailAccountButtonPressed = OnLinkEmailAccountButtonPressed;
            Panel.OnVerifyOrChangeEmailAccountButtonPressed = OnVerifyOrChangeEmailAccountButtonPressed;
            Panel.OnCloseButtonPressed = OnCloseButtonPressed;

            SetupRewardsSection();

            if (DisplaySecurityInfo)
            {
                Panel.ShowSecurityInformation();
                // Clearing the flag means a later entry of this instance opens the security info
                // only if AttachData sets it again.
                DisplaySecurityInfo = false;
            }

            Services.ApplicationBackHandler
                .RegisterBackDelegate(Panel.gameObject, OnCloseButtonPressed);
        }

        void SetupRewardsSection()
        {
            EmailVerificationRewardsConfig config = EmailVerificationRewardsConfig.GetConfig();

            // A missing config only logs an error and leaves the rewards section as it is; the
            // rest of SetupPanel still runs.
            if ( config is null )
            {
                LogService.LogError("Error: Unable to find EmailVerificationRewards Restricted Entry");
                return;
            }

            Panel.RewardsSection.Refresh(config);
        }

        private void OnLinkEmailAccountButtonPressed()
        {
            TriggerMetric("link_email");

            // Linking goes ahead only when no address is stored; otherwise a tooltip anchored to
            // the link button explains why. The verify handler below uses the opposite test.
            if (Services.User.EmailAddress.IsNullOrWhiteSpace())
            {
                Services.GameStateManager.Push<State_LinkEmail>();
            }
            else
            {
                Panel_TextTooltip.Spawn(Panel.LinkEmailRectT, Panel, string.Empty, LocalisationKeys.EmailRegistrationEmailAlreadyLinked);
            }
        }
        
        private void OnVerifyOrChangeEmailAccountButtonPressed()
        {
            TriggerMetric("verify_change_email");

            if (Services.User.EmailAddress.IsNotNullOrWhiteSpace())
            {
                Services.GameStateManager.Push<State_VerifyEmail>();
            }
            else
            {
                Panel_TextTooltip.Spawn(Panel.VerifyChangeEmailRectT, Panel, string.Empty, LocalisationKeys.NoEmailforAccount);
            }
        }
        
        static void TriggerMetric(string action)
        {
            new SettingsEmailVerification(action).Send();
        }

        private void OnCloseButtonPressed()
        {
            // The first close or back press only dismisses the security overlay, and a second
            // press pops the state.
            if (Panel.IsSecurityInfoActive)
            {
                Panel.HideSecurityInformation();
                return;
            }
            
            m_OwningManager.Pop(null, true);
        }
        #endregion

        #region UI Manager Retained State
        public static bool CanShowEmailVerificationFrontEndScreen()
        {
            if (FeatureDisabled)
                return false;

            // A timestamp in the cached profile entry overwrites the local value before any of the
            // checks below.
            if (Services.UserEntry.TryGetCache("profile_info", out var userEntry))
            {
                if ( userEntry.ValueAsDocument.TryGetValue("email_verification_ui_last_shown_ts", out var timestamp) )
                    Services.User.Details.EmailVerificationUILastShownTimestamp = Convert.ToUInt32(timestamp);
            }

            // Zero means the screen has never been shown, so it returns true before the config or
            // message manager is consulted.
            if ( Services.User.Details.EmailVerificationUILastShownTimestamp == 0 )
                return true;

            if ( !Services.Configuration.GetValue("EmailSettingsPopup", out EmailSettingsPopupConfig config) )
                return false;

            if (!Services.MessageManager.FeatureEnabled)
                return false;
            
            // Example: last shown at 1000 with AutoShowFrequency 3600 returns true only once
            // server seconds exceed 4600.
            return Brivator.Utils.DateTimeExtensions.TotalSeconds(WebService.WebServices.ServerTime) > Services.User.Details.EmailVerificationUILastShownTimestamp + config.AutoShowFrequency;
        }

        public static void HasShownEmailVerificationFrontEndScreen()
        {
            Services.User.Details.EmailVerificationUILastShownTimestamp =
                (uint)WebService.WebServices.ServerTime.TotalSeconds();

            // The user entry is pushed only when ApplyChanges reports true.
            if (Services.User.Details.ApplyChanges())
                Services.UserEntry.Push();
        }
        #endregion
    }
}
