/*
 * Runs the email settings popup, where the player can enter a new address, change the marketing
 * opt-in toggle or request a verification email. SetupPanel pushes Panel_VerifyEmail and wires its
 * callbacks, and the later methods read Panel, so it must run first. Typing updates NewEmailValid;
 * that flag, together with whether the toggle differs from the stored preference, decides whether
 * the change button is enabled. Pressing the button sends the address update through Hub and, once
 * that succeeds, the marketing change; without a valid new address, only the marketing change is
 * sent. Closing, verifying and the successful change paths pop this state through its owning
 * manager.
 */
using System;
using Brivator;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.LocalisationKeys;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using StringValidator = Brivator.Core.StringValidator;
using Main = GARRAREX.Main;

// ReSharper disable once CheckNamespace
public class State_VerifyEmail : GameState
{
    private Panel_VerifyEmail Panel;

    
    private bool NewEmailValid { get; set; }

    /// <summary>
    /// True when the toggle differs from the user's stored marketing preference.
    /// </summary>
    private bool HasToggledMarketingOptIn => !(Panel.ToggleSwitchSection.ToggleEnabled == Services.User.DoesAllowEmailMarketing);
    
    protected override void OnEnter()
    {
        // The top bar is hidden only in the frontend, but OnExit shows it again in every app
        // state.
        if (Services.Main.AppState == Main.eAppState.Frontend)
        {
            // Hide top bar
            Services.UIManager.TopBarManager.ToggleVisiblity("ChangeEmailPopup", false);
        }

        if (!Services.MessageManager.FeatureEnabled)  
        {  
            Services.MessageManager.DisplayFeatureDisabledPopup(OnCloseButtonPressed);
        }

        SetupPanel();
    }

    protected override void OnExit()
    {
        Services.UIManager.TopBarManager.ToggleVisiblity("ChangeEmailPopup", true);

        Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        Services.UIManager.Pop(Panel);
    }

    private void SetupPanel()
    {
        Panel = Services.UIManager.Push<Panel_VerifyEmail>();
        Panel.Initialise();
        Panel.OnCloseButtonPressed = OnCloseButtonPressed;
        Panel.OnChangeEmailButtonPressed = OnChangeEmailButtonPressed;
        Panel.OnVerifyEmailButtonPressed = OnVerifyEmailButtonPressed;

        Panel.ToggleSwitchSection.ToggleText = MarketingOptInToggle.Localise();
        Panel.ToggleSwitchSection.ToggleEnabled = Services.User.DoesAllowEmailMarketing;

        Panel.ToggleSwitchSection.OnValueSet.AddListener(DidToggleMarketingOptIn);

        SetupRewardsSection();

        if (Services.User.EmailAddress.IsNotNullOrEmpty())
        {
            Panel.CurrentEmailSection.Email = Services.User.EmailAddress;
            Panel.CurrentEmailSection.Interactable = false;
        }
        
        Panel.NewEmailSection.EmailChanged = OnEmailChanged;
        // Starts disabled because no new address has been typed yet.
        Panel.SetChangeEmailButtonInteractable(interactable: false);

        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCloseButtonPressed);
    }

    /// <summary>
    /// The argument is ignored; whether the button is enabled is recomputed from the panel's
    /// current toggle state.
    /// </summary>
    private void DidToggleMarketingOptIn(bool toggleEnabled)
    {
        Panel.SetChangeEmailButtonInteractable(IsButtonInteractable());
    }

    private void SetupRewardsSection()
    {
        EmailVerificationRewardsConfig emailRewards = EmailVerificationRewardsConfig.GetConfig();
        // Without the config, the rewards section is not refreshed, but the rest of the popup is
        // still set up.
        if (emailRewards == null)
        {
            LogService.LogError("Error: Unable to find EmailVerificationRewards Restricted Entry");
            return;
        }

        Panel.RewardsSection.Refresh(emailRewards);
    }

    private void OnCloseButtonPressed()
    {
        TriggerMetric("close");
        DismissPopup();
    }

    private void DismissPopup() => m_OwningManager.Pop(pushedData: null);

    private void OnEmailChanged(string email)
    {
        // If the email is empty then no validation should be shown
        if (string.IsNullOrWhiteSpace(email))
        {
            Panel.NewEmailSection.EmailEmpty();
            NewEmailValid = false;
        }
        else
        {
            ValidateEmail(email);
        }

        Panel.SetChangeEmailButtonInteractable(IsButtonInteractable());
    }

    /// <summary>
    /// Typed but invalid text disables the button; otherwise a valid address or a changed toggle
    /// enables it. E.g. empty text with the toggle flipped gives true, while "abc" with the toggle
    /// flipped gives false.
    /// </summary>
    private bool IsButtonInteractable()
    {
        if ((Panel.NewEmailSection.Email.IsNotNullOrEmpty() && !NewEmailValid) )
        {
            return false;
        }
        return NewEmailValid || HasToggledMarketingOptIn;
    }

    private void ValidateEmail(string email)
    {
        // Trimmed first so surrounding spaces neither fail validation nor slip past the
        // same-address test, which uses exact ordinal comparison, so an address that differs only
        // in case counts as new.
        email = email.Trim();

        if (StringValidator.ValidateEmail(email, out StringValidator.eValidationFailureType failureType))
        {
            LogService.Log("Email pass client checks");
            // Email cannot be the same as the current email.
            if (email == Services.User.EmailAddress)
            {
                Panel.NewEmailSection.EmailInvalid(EmailAddressInvalid.Localise());
                NewEmailValid = false;
            }
            else
            {
                Panel.NewEmailSection.EmailValid();
                NewEmailValid = true;
            }
        }
        else
        {
            LogService.Log("Email is not valid");
            Panel.NewEmailSection.EmailInvalid(EmailAddressInvalid.Localise());
            NewEmailValid = false;
        }
    }

    private async void OnChangeEmailButtonPressed()
    {
        // Don't allow the player to try and change the email if its invalid
        if (Panel.NewEmailSection.Email.IsNotNullOrEmpty() && NewEmailValid)
        {
            // The spinner key must match the PopSpinner call in OnRequestFinishedCallback.
            Services.UIManager.PushSpinner(key: "UpdatingEmail");
            // Sent trimmed, matching the text ValidateEmail accepted; any marketing change waits
            // for this request's result.
            Hub.UpdateEmailAddress(Panel.NewEmailSection.Email.Trim(), OnRequestFinishedCallback);
        }
        else if (HasToggledMarketingOptIn)
        {
            // The popup closes whether or not the update succeeded; a failure has already shown
            // its own popup.
            if (await UpdateMarketingPreferences(marketingPreference: Panel.ToggleSwitchSection.ToggleEnabled))
            {
                TriggerMetric("change");
                Services.UIManager.ShowFeedback(text: Localisation.GetText("Feedback_MarketingOptInChanged"));
            }
            DismissPopup();
        }
    }

    private void OnVerifyEmailButtonPressed()
    {
        Services.Email.SendValidationEmail();
        TriggerMetric("verify");
        DismissPopup();
    }

    private async void OnRequestFinishedCallback(bool success, IWebRequest request)
    {
        // remove the loading spinner
        Services.UIManager.PopSpinner(key: "UpdatingEmail");

        if (success)
        {
            // if the marketing toggle was adjusted we want to send that request
            if (HasToggledMarketingOptIn)
            {
                // Only the metric depends on the marketing update; the email-changed feedback and
                // the dismissal follow either way.
                if (await UpdateMarketingPreferences(marketingPreference: Panel.ToggleSwitchSection.ToggleEnabled))
                {
                    TriggerMetric("changed");
                }
            }
            else
            {
                TriggerMetric("changed");
            }
            
            // Show changed email feedback
            Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_EmailChanged"));
            DismissPopup();
        }
        else if (request.StatusCode == 425 && long.TryParse(EmailErrorMessageFromRequest(request), out long waitUntil))
        {
            // For a 425 response, the error text before the last colon is read as Unix seconds and
            // shown in local time; e.g. "123:rest" yields 123.
            DateTimeOffset dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(waitUntil).ToLocalTime();

            // Stays 0 when the EmailSettingsPopup config is missing.
            int frequency = 0;
            if (Services.Configuration.GetValue("EmailSettingsPopup", out EmailSettingsPopupConfig config))
            {
                frequency = config.ChangeEmailCooldownFrequency;
            }
            
            // "f" is the current culture's long date pattern combined with the short time pattern.
            string dateTime = dateTimeOffset.ToString("f");
            string message = EmailChangeCooldownPopupBody.LocaliseWithReplacements(("<Frequency>", frequency.ToString()), ("<DateTime>", dateTime));
            
            PopupController.ShowErrorPopup(Error.Localise(), message);
        }
        else if (request.StatusCode == 400)
        {
            // an error exists
            string responseStatus = EmailErrorMessageFromRequest(request);
            Panel.NewEmailSection.EmailInvalid();
            PopupController.ShowErrorPopup(Error, Services.Email.GetLocalisationKeyForEmailError(responseStatus));
        }
        else
        {
            // A 425 response whose error text does not parse as a number also ends up here.
            PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, Error.Localise(), ChangeEmailFailed.Localise());
        }
    }
    
    private static string EmailErrorMessageFromRequest(IWebRequest request)
    {
        // Drops the last colon-separated segment and rejoins the rest: "a:b:c" becomes "a:b", and
        // text without a colon returns "No Error Found".
        string[] responseParts = request.ExtractFirstResponseError().Split(':');
        if (responseParts.Length > 1)
        {
            Array.Resize(ref responseParts, responseParts.Length - 1);
            return string.Join(":", responseParts);
        }

        return "No Error Found";
    }

    private async UniTask<bool> UpdateMarketingPreferences(bool marketingPreference)
    {
        // The stored preference is refreshed only after a successful update; on failure a popup is
        // shown and false is returned, so callers skip their metric.
        bool successfullyUpdatedMarketingPreference = await Services.Marketing.UpdateMarketingPreferences(marketingPreference);
        if (successfullyUpdatedMarketingPreference)
        {
            await Services.User.RefreshMarketingPreference();
        }
        else
        {
            LogService.Log("Error updating marketing preference");
            PopupController.ShowMessage(PopupDataFactory.eButtonType.OK, ErrorPopupMarketingPreferenceUpdateTitle.Localise(), PleaseTryAgainLater.Localise(), null, null);
        }

        return successfullyUpdatedMarketingPreference;
    }
    
    /// <summary>
    /// Trigger a `login_existing_email_already_linked` metric containing information about the account which has tried to link an account
    /// </summary>
    private void TriggerMetric(string action)
    {
        // Reports the stored marketing preference, not the toggle's current value.
        new LoginExistingEmailAlreadyLinked(Services.User.DoesAllowEmailMarketing, action).Send();
    }
}
