/*
 * Links an email address to the user's account in two steps on one input form. The email step
 * collects and validates a new address and a marketing opt-in toggle. Depending on how many
 * accounts are already linked, confirming either asks whether to set an optional password or goes
 * straight to the password step. The password step rebuilds the form with password fields, and
 * m_IsEditingPassword and m_NewEmail carry the state between the two steps. On success, either Hub
 * request updates the marketing preference if it changed, sends a metric, shows feedback, pops the
 * page and runs a callback passed in the push data.
 */
using Acme.UI.Elements;
using System;
using Cysharp.Threading.Tasks;
using GARRAREX.Metrics;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using Brivator.Core;

namespace GARRAREX.UI.Settings
{
    public class PageState_LinkEmailAddress : PageState_InputFieldForm
    {
        /// <summary>
        /// Compared for exact equality with the error reason from the email-and-password request,
        /// to tell a taken address apart from other failures.
        /// </summary>
        private const string EMAIL_ERROR = "email address is taken";

        private SingleLineInputFieldElement m_NewEmailView;
        private SingleLineInputFieldElement m_ConfirmEmailView;
        private ToggleSwitchSection m_MarketingOptInSection;
        private SingleLineInputFieldElement m_NewPasswordView;
        private SingleLineInputFieldElement m_ConfirmPasswordView;
        private TermsOfServicePrivacyPolicySection m_termsOfServicePrivacyPolicySection;
        /// <summary>
        /// Taken from the push data on enter. Besides running after success, its presence changes
        /// how many linked accounts trigger the optional password question.
        /// </summary>
        private System.Action m_OnRequestSuccessCallback;
        /// <summary>
        /// The email captured when moving to the password step. It prefills both email fields when
        /// the user goes back, and it is the address sent along with the password.
        /// </summary>
        private string m_NewEmail;
        private bool m_IsEditingPassword;
        /// <summary>
        /// The EndEdit flags hold back warnings until the user has finished editing that field
        /// once, so an untouched field shows no error.
        /// </summary>
        private bool m_NewEmailEndEdit;
        private bool m_ConfirmEmailEndEdit;
        private bool m_NewPasswordEndEdit;
        private bool m_ConfirmPasswordEndEdit;
        
        /// <summary>
        /// Toggle state when the email view was built; MarketingSelectionChanged compares against
        /// it.
        /// </summary>
        private bool InitialMarketingSectionToggleState;

        private bool EmailValid => StringValidator.ValidateEmail(m_NewEmailView.Text);
        private bool ConfirmValid => m_NewEmailView.Text == m_ConfirmEmailView.Text;
        private bool MarketingSelectionChanged => InitialMarketingSectionToggleState != m_MarketingOptInSection.ToggleEnabled;
        protected override async void OnEnter()
        {
            base.OnEnter();
            if (m_PushStateData != null && m_PushStateData.ExtraData != null)
            {
                // The as cast leaves the callback null when ExtraData is not an Action.
                m_OnRequestSuccessCallback = m_PushStateData.ExtraData as System.Action;
            }
            SetupEmailView();
        }

        protected override bool IsCloseAllowed()
        {
            // Only an email step with both fields empty may close without the unsaved-changes
            // popup.
            return String.IsNullOrEmpty(m_NewEmailView.Text) && String.IsNullOrEmpty(m_ConfirmEmailView.Text);
        }

        protected override void AttemptBack()
        {
            // The password branch is checked first because the email fields are null in that step;
            // going back from it returns to the email step instead of leaving the page.
            if (m_IsEditingPassword)
            {
                m_IsEditingPassword = false;
                SetupEmailView();
            }
            else
            {
                base.AttemptBack();
            }
        }

        protected override void AttemptExit()
        {
            if (m_IsEditingPassword)
            {
                // In the password step, exit always asks for confirmation; OK leaves settings and
                // nothing is sent.
                PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, Brivator.Localisation.GetText("SaveChanges"),
                    Brivator.Localisation.GetText("ExitWithUnsavedChanges"), ExitSettings);
            }
            else
            {
                base.AttemptExit();
            }
        }

        private void SetupEmailView()
        {
            // Both steps share one form, so switching rebuilds its fields and nulls the references
            // to the other step's fields.
            qem.RemoveAllInputFields();
            m_NewPasswordView = null;
            m_ConfirmPasswordView = null;
            
            Panel.SetSubTitle("LinkEmailTitle_Email");
            m_NewEmailView = qem.GenerateInputField(Brivator.Localisation.GetText("Settings_NewEmail"), "");
            m_NewEmailView.OnValueChanged.AddListener(OnValueChanged);
            m_NewEmailView.OnEndEdit.AddListener(OnNewEmailEndEdit);
            m_NewEmailView.SetPreset(SingleLineInputFieldElement.ePreset.Email);
            m_NewEmailView.Text = m_NewEmail ?? string.Empty;
            m_ConfirmEmailView = qem.GenerateInputField(Brivator.Localisation.GetText("Settings_ConfirmNewEmail"), "");
            m_ConfirmEmailView.OnValueChanged.AddListener(OnValueChanged);
            m_ConfirmEmailView.OnEndEdit.AddListener(OnConfirmEmailEndEdit);
            m_ConfirmEmailView.SetPreset(SingleLineInputFieldElement.ePreset.Email);
            m_ConfirmEmailView.Text = m_NewEmail ?? string.Empty;
            
            SetupMarketingOptInSection();
            SetupLegalText();
                        
            // The button reads SaveChanges when the user already has a login option, and Next
            // otherwise.
            qem.InitializeButton(Services.User.HasLoginOption() ? Brivator.Localisation.GetText("SaveChanges") : Brivator.Localisation.GetText("Next"));
            qem.OnConfirmButtonPressedEvent = OnEmailConfirmButtonPressed;
            
            qem.DisableChildForceExpandWidth();
            // Run once at build time so the warnings and the confirm button match the prefilled
            // text.
            ValidateEmail();
        }

        private void SetupMarketingOptInSection()
        {
            m_MarketingOptInSection = qem.GenerateToggleSwitch(LocalisationKeys.MarketingOptInToggle.Localise());
            m_MarketingOptInSection.ToggleEnabled = Services.User.DoesAllowEmailMarketing;
            InitialMarketingSectionToggleState = m_MarketingOptInSection.ToggleEnabled;
        }

        private void SetupLegalText()
        {
            m_termsOfServicePrivacyPolicySection = qem.GenerateLegalText();
        }

        private void ValidateEmail()
        {
            m_NewEmailView.SetWarningText(!EmailValid && m_NewEmailEndEdit ? Brivator.Localisation.GetText("EmailInputFieldError_InvalidFormat") : null);
            m_NewEmailView.ResizeToPreferredSize();
            m_ConfirmEmailView.SetWarningText(!ConfirmValid && m_ConfirmEmailEndEdit ? Brivator.Localisation.GetText("RetypeEmailInputFieldError_NotMatch") : null);
            m_ConfirmEmailView.ResizeToPreferredSize();
            // Confirm is enabled when the address is valid and both fields match, or when the
            // marketing toggle differs from its starting state.
            qem.SetConfirmButtonInteractability((EmailValid && ConfirmValid) || MarketingSelectionChanged);
        }

        private void OnValueChanged(string text)
        {
            // Any keystroke disables confirm. It is re-evaluated only when a field ends editing,
            // so text cannot be submitted before it is validated.
            qem.SetConfirmButtonInteractability(false);
        }

        private void OnNewEmailEndEdit(string text)
        {
            m_NewEmailEndEdit = true;
            ValidateEmail();
        }

        private void OnConfirmEmailEndEdit(string text)
        {
            m_ConfirmEmailEndEdit = true;
            ValidateEmail();
        }

        private void OnEmailConfirmButtonPressed()
        {
            // The threshold is 0 without a success callback and 1 with one. With a callback and
            // one linked account, 1 > 1 is false, so the user goes straight to the password step;
            // with two accounts the optional password question appears. Without a callback, one
            // linked account is already enough to ask.
            var activeUserLoginOptions = Services.User.GetNumberOfLinkedAccounts();
            var linkEmailWithoutPassword = (m_OnRequestSuccessCallback == null ? 0 : 1);
            if (activeUserLoginOptions > linkEmailWithoutPassword)
            {
                PopupController.ShowMessageNew(PopupDataFactory.eButtonType.NoYes, null, Brivator.Localisation.GetText("LinkEmailDescription_SetupOptionalPassword"),
                    SetupOptionalPasswordPopupYesPressed, SetupOptionalPasswordPopupNoPressed);
                return;
            }

            SetupOptionalPasswordPopupYesPressed();
        }

        private void SetupOptionalPasswordPopupYesPressed()
        {
            // The email is copied before SetupPasswordView destroys the email fields.
            m_NewEmail = m_NewEmailView.Text;
            m_IsEditingPassword = true;
            SetupPasswordView();
        }

        private void SetupOptionalPasswordPopupNoPressed()
        {
            Services.UIManager.PushSpinner("UpdatingEmail", Brivator.Localisation.GetText("UpdatingEmail"));
            // Answering No skips the password step and sends only the new address; this spinner
            // key must match the PopSpinner call in the callback.
            Hub.UpdateEmailAddress(m_NewEmailView.Text, OnUpdateEmailRequestFinishedCallback);
        }

        private async UniTask<bool> HandleMarketingSelection()
        {
            // An unchanged preference counts as success so the caller proceeds. When it changed,
            // the user's preference is refreshed only after the update succeeded.
            if (MarketingSelectionChanged)
            {
                bool successfullyUpdatedMarketingPreference = await Services.Marketing.UpdateMarketingPreferences(m_MarketingOptInSection.ToggleEnabled);
                if (successfullyUpdatedMarketingPreference)
                {
                    await Services.User.RefreshMarketingPreference();
                }
                else
                {
                    LogService.Log("Error updating marketing preference");
                }

                // A false result stops the success path in both callbacks, so there is no
                // feedback, metric or page pop.
                return successfullyUpdatedMarketingPreference;
            }
            return true;
        }
        
        private void TriggerMetric()
        {
            var m = new SettingsChangeEmail(true, m_MarketingOptInSection.ToggleEnabled, m_MarketingOptInSection.ToggleEnabled);
            m.Send();
        }
        
        private async void OnUpdateEmailRequestFinishedCallback(bool lSuccess, IWebRequest request)
        {
            // The spinner is removed before the marketing update is awaited, so that await runs
            // without a spinner.
            Services.UIManager.PopSpinner("UpdatingEmail");
            if (lSuccess)
            {
                if (await HandleMarketingSelection())
                {
                    Services.UIManager.ShowFeedback(Brivator.Localisation.GetText("Feedback_EmailChanged"));
                    TriggerMetric();
                    SuccessPopupCallback();
                }
            }
            else
            {
                PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, Brivator.Localisation.GetText("ChangeEmail"),
                    Brivator.Localisation.GetText("ChangeEmailFailed"));
            }
        }

        private void SetupPasswordView()
        {
            qem.RemoveAllInputFields();
            m_NewEmailView = null;
            m_ConfirmEmailView = null;

            Panel.SetSubTitle("LinkEmailTitle_Password");
            // Reset each time this step is built, so warnings from an earlier visit do not show on
            // fresh, empty fields.
            m_NewPasswordEndEdit = false;
            m_ConfirmPasswordEndEdit = false;
            m_NewPasswordView = qem.GenerateInputField(Brivator.Localisation.GetText("Settings_NewPassword"), "");
            m_NewPasswordView.OnValueChanged.AddListener(OnValueChanged);
            m_NewPasswordView.OnEndEdit.AddListener(OnNewPasswordEndEdit);
            m_NewPasswordView.SetPreset(SingleLineInputFieldElement.ePreset.Password);
            m_ConfirmPasswordView = qem.GenerateInputField(Brivator.Localisation.GetText("Settings_ConfirmPassword"), "");
            m_ConfirmPasswordView.OnValueChanged.AddListener(OnValueChanged);
            m_ConfirmPasswordView.OnEndEdit.AddListener(OnConfirmPasswordEndEdit);
            m_ConfirmPasswordView.SetPreset(SingleLineInputFieldElement.ePreset.Password);
            
            qem.InitializeButton(Brivator.Localisation.GetText("Confirm"));
            qem.OnConfirmButtonPressedEvent = OnPasswordConfirmButtonPressed;

            ValidatePassword();
        }

        private void OnNewPasswordEndEdit(string text)
        {
            m_NewPasswordEndEdit = true;
            ValidatePassword();
        }

        private void OnConfirmPasswordEndEdit(string text)
        {
            m_ConfirmPasswordEndEdit = true;
            ValidatePassword();
        }

        private void ValidatePassword()
        {
            void SetConfirmButton(bool interactable) => qem.SetConfirmButtonInteractability(interactable);

            var password = m_NewPasswordView.Text;
            var passwordConfig = ConfigurationClasses.ClientPasswordRequirementsConfig.GetConfig();
            
            // A configured regex overrides the default password rule; a missing config or an empty
            // pattern falls back to StringValidator's own check.
            var validPassword = passwordConfig == null || string.IsNullOrEmpty(passwordConfig.RegEx) 
                ? StringValidator.ValidatePassword(password)
                : StringValidator.ValidatePassword(password, passwordConfig.RegEx);
            
            // Format is checked before matching. While the new password is invalid, the confirm
            // field's warning is left as it was and the button stays off.
            if (!validPassword)
            {
                m_NewPasswordView.SetWarningText(m_NewPasswordEndEdit
                    ? LocalisationKeys.PasswordPopupInvalidFormatErrorBody.Localise()
                    : null);
                m_NewPasswordView.ResizeToPreferredSize();
                SetConfirmButton(false);
                return;
            }

            m_NewPasswordView.SetWarningText(null);
            m_NewPasswordView.ResizeToPreferredSize();

            // Reached only with a valid password; the mismatch warning waits until the confirm
            // field has ended editing once.
            if (m_NewPasswordView.Text != m_ConfirmPasswordView.Text)
            {
                m_ConfirmPasswordView.SetWarningText(m_ConfirmPasswordEndEdit ? LocalisationKeys.RetypePasswordInputFieldErrorNotMatch.Localise() : null);
                m_ConfirmPasswordView.ResizeToPreferredSize();
                SetConfirmButton(false);
                return;
            }

            m_ConfirmPasswordView.SetWarningText(null);
            m_ConfirmPasswordView.ResizeToPreferredSize();
            SetConfirmButton(true);
        }

        private void OnPasswordConfirmButtonPressed()
        {
            Services.UIManager.PushSpinner("UpdatingEmailAndPassword", Brivator.Localisation.GetText("UpdatingEmail"));
            // Sends the email captured on the email step, because the email fields no longer exist
            // at this point.
            Hub.UpdateEmailAndPassword(m_NewEmail, m_NewPasswordView.Text, String.Empty, OnUpdateEmailAndPasswordRequestFinishedCallback);
        }

        private async void OnUpdateEmailAndPasswordRequestFinishedCallback(bool lSuccess, string errorReason)
        {
            Services.UIManager.PopSpinner("UpdatingEmailAndPassword");
            if (lSuccess)
            {
                if (await HandleMarketingSelection())
                {
                    TriggerMetric();
                    Services.UIManager.ShowFeedback(Brivator.Localisation.GetText("Feedback_EmailPasswordChanged"));
                    SuccessPopupCallback();
                }
            }
            else if (errorReason == EMAIL_ERROR)
            {
                // A taken address shows a popup, then AttemptBack returns to the email step with
                // the address prefilled, because m_IsEditingPassword is still true. Other failures
                // stay on the password step.
                PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, null, Brivator.Localisation.GetText("ChangeEmailFailed"));
                AttemptBack();
            }
            else
            {
                PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, null, Brivator.Localisation.GetText("EmailAndPasswordUpdateFailed"));
            }
        }

        private void SuccessPopupCallback()
        {
            // The page is popped before the callback runs, so the callback acts on the state
            // beneath this one.
            PopCurrentState();
            m_OnRequestSuccessCallback.AttemptInvoke();
        }
    }
}
