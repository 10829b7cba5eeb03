/*
 * Change-password form whose current-password field exists only for users who already have a
 * password. Each field disables saving while it is being typed in and calls Validate on end-edit.
 * Validate checks the current password with the default rule, the new one against the configured
 * ClientPasswordRequirements regex when present, and the confirmation by exact match. Saving sends
 * the new and current passwords to the hub, and the callback either closes the page or shows a
 * failure popup.
 */
using Acme.UI.Elements;
using Cysharp.Threading.Tasks;
using Brivator;
using Brivator.Core;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Elements;
using UnityEngine.Events;

namespace GARRAREX.UI.Settings
{
	public class PageState_ChangePassword : PageState_InputFieldForm
	{
		/// <summary>
		/// Null when the user has no password, so every use checks for null or HasPassword first.
		/// </summary>
		private SingleLineInputFieldElement m_CurrentPasswordView;
		private SingleLineInputFieldElement m_NewPasswordView;
		private SingleLineInputFieldElement m_ConfirmPasswordView;
		
		/// <summary>
		/// Each flag turns on at its field's first end-edit and lets that field's warning appear.
		/// </summary>
		private bool m_CurrentEndEdit;
		private bool m_NewEndEdit;
		private bool m_ConfirmEndEdit;

		protected override void OnEnter()
		{
			base.OnEnter();

			if(Services.User.HasPassword)
			{
				m_CurrentPasswordView = qem.GenerateInputField(Localisation.GetText("Settings_CurrentPassword"));
				m_CurrentPasswordView.OnValueChanged.AddListener(OnInputFieldValueChanged);
				m_CurrentPasswordView.OnEndEdit.AddListener(OnCurrentEndEdit);
				m_CurrentPasswordView.SetPreset(SingleLineInputFieldElement.ePreset.Password);
			}

			m_NewPasswordView = qem.GenerateInputField(Localisation.GetText("Settings_NewPassword"));
			m_NewPasswordView.OnValueChanged.AddListener(OnInputFieldValueChanged);
			m_NewPasswordView.OnEndEdit.AddListener(OnNewEndEdit);
			m_NewPasswordView.SetPreset(SingleLineInputFieldElement.ePreset.Password);
			
			m_ConfirmPasswordView = qem.GenerateInputField(Localisation.GetText("Settings_ConfirmPassword"));
			m_ConfirmPasswordView.OnValueChanged.AddListener(OnInputFieldValueChanged);
			m_ConfirmPasswordView.OnEndEdit.AddListener(OnConfirmEndEdit);
			m_ConfirmPasswordView.SetPreset(SingleLineInputFieldElement.ePreset.Password);

			qem.InitializeButton(Localisation.GetText("Settings_SaveNewPassword"));
			qem.OnConfirmButtonPressedEvent = OnConfirmButtonPressed;

			Validate();
		}

		protected override bool IsCloseAllowed()
		{
			// Any text in any present field keeps the page open; a missing current field counts as
			// empty.
			return (m_CurrentPasswordView == null || string.IsNullOrEmpty(m_CurrentPasswordView.Text)) && string.IsNullOrEmpty(m_NewPasswordView.Text) && string.IsNullOrEmpty(m_ConfirmPasswordView.Text);
		}

		private void Validate()
		{
			// Users without a password skip this check, which also keeps the null field from being
			// read.
			bool currentValid = !Services.User.HasPassword || StringValidator.ValidatePassword(m_CurrentPasswordView.Text);
		    string regex = null;
		    bool newValid = false;

		    // Without the config entry, the default rule is used instead of a regex.
		    if (Services.Configuration.GetValue("ClientPasswordRequirements", out ClientPasswordRequirementsConfig config))
		    {
			    regex = config.RegEx;
			    newValid = StringValidator.ValidatePassword(m_NewPasswordView.Text, regex);
		    }
		    else
		    {
			    newValid = StringValidator.ValidatePassword(m_NewPasswordView.Text); // default
		    }
		    
			// Compared without trimming, so trailing spaces must match too.
			bool confirmValid = m_NewPasswordView.Text == m_ConfirmPasswordView.Text;

			if(m_CurrentPasswordView != null)
			{
				// The current password is only checked against the default rule here; whether it
				// is correct is decided by the hub request.
				m_CurrentPasswordView.SetWarningText(!currentValid && m_CurrentEndEdit ? Localisation.GetText("PasswordInputFieldError_TooShort") : null);
			}
			m_NewPasswordView.SetWarningText(!newValid && m_NewEndEdit ? Localisation.GetText("PasswordInputFieldError_InvalidPassword") : null);
			m_ConfirmPasswordView.SetWarningText(!confirmValid && m_ConfirmEndEdit ? Localisation.GetText("RetypePasswordInputFieldError_NotMatch") : null);

			// Saving needs all three checks to pass at once.
			qem.SetConfirmButtonInteractability(currentValid && newValid && confirmValid);
		}

		private void OnInputFieldValueChanged(string text)
		{
			// Typing disables saving until the next end-edit validates again.
			qem.SetConfirmButtonInteractability(false);
		}

		private void OnCurrentEndEdit(string text)
		{
			m_CurrentEndEdit = true;
			Validate();
		}

		private void OnNewEndEdit(string text)
		{
			m_NewEndEdit = true;
			Validate();
		}

		private void OnConfirmEndEdit(string text)
		{
			m_ConfirmEndEdit = true;
			Validate();
		}

		private void OnConfirmButtonPressed()
		{
			// The spinner key must match the one popped in the callback.
			Services.UIManager.PushSpinner("UpdatingPassword", Localisation.GetText("UpdatingPassword"));

			if (Services.User.HasPassword)
			{
				// The hub will handle the new password.
				Brivator.Hub.UpdatePassword(m_NewPasswordView.Text, m_CurrentPasswordView.Text, OnRequestFinishedCallback);
			}
			else
			{
				// The hub will set a new password.
				Brivator.Hub.UpdatePassword(m_NewPasswordView.Text, string.Empty, OnRequestFinishedCallback);
			}
		}

		private void OnRequestFinishedCallback(bool lSuccess)
		{
			Services.UIManager.PopSpinner("UpdatingPassword");

			if(lSuccess)
			{
				Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_PasswordChanged"));
				// On success the page closes itself; on failure it stays open with the input kept.
				PopCurrentState();
			}
			else
			{
				PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("ChangePassword"), Localisation.GetText("PasswordUpdateFailed"), null, null, false, false);
			}
		}
	}
}
