/*
 * Change-email form that also edits the email-marketing opt-in. OnEnter builds the fields, toggle
 * and save button through qem and wires them to Validate. Validate shows warnings only for fields
 * the user has finished editing, and enables saving when both emails are valid and match or the
 * toggle differs from its starting value. Saving with valid emails sends the address update first
 * and applies the marketing change only after it succeeds; otherwise only the marketing change is
 * sent. InitialMarketingSectionToggleState is the baseline for both the enable rule and the
 * metric.
 */
using Acme.UI.Elements;
using System;
using Cysharp.Threading.Tasks;
using Brivator;
using Brivator.Core;
using GARRAREX.Core;
using GARRAREX.Metrics;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine.Events;

namespace GARRAREX.UI.Settings
{
	public class PageState_ChangeEmail : PageState_InputFieldForm
	{
		private SingleLineInputFieldElement m_NewEmailView;
		private SingleLineInputFieldElement m_ConfirmEmailView;
		private ToggleSwitchSection m_MarketingOptInSection;
		private TermsOfServicePrivacyPolicySection m_termsOfServicePrivacyPolicySection;
		/// <summary>
		/// Optional action passed in through the push data, run after a successful email change.
		/// </summary>
		private Action m_OnRequestSuccessCallback;
		/// <summary>
		/// These flags turn on at a field's first end-edit, so warnings are not shown before the
		/// user has finished typing.
		/// </summary>
		private bool m_NewEmailEndEdit;
		private bool m_ConfirmEndEdit;
		private bool InitialMarketingSectionToggleState;

		private bool EmailValid => StringValidator.ValidateEmail(m_NewEmailView.Text?.Trim(), out _);
		/// <summary>
		/// Both sides are trimmed, and two empty or null fields count as matching, which is why
		/// EmailValid is also required for the email path.
		/// </summary>
		private bool ConfirmValid => m_NewEmailView.Text?.Trim() == m_ConfirmEmailView.Text?.Trim();
		/// <summary>
		/// True when the toggle now differs from the value it had on entry or after the last
		/// successful marketing save.
		/// </summary>
		private bool MarketingSelectionChanged => !InitialMarketingSectionToggleState.Equals(m_MarketingOptInSection.ToggleEnabled);

		protected override void OnEnter()
		{
			base.OnEnter();
			if (m_PushStateData != null && m_PushStateData.ExtraData != null)
			{
				// The as cast leaves the callback null when the extra data is not an Action.
				m_OnRequestSuccessCallback = m_PushStateData.ExtraData as Action;
			}

			// The current-address line is only shown when the user has an address.
			if (!string.IsNullOrEmpty(Services.User.EmailAddress))
			{
				var currentEmail = $"{LocalisationKeys.SettingsCurrentEmail.Localise()} {Services.User.EmailAddress}\n\n";
	            var textView = qem.GenerateTMP(currentEmail);
	            textView.alignment = TMPro.TextAlignmentOptions.Top;
			}

			m_NewEmailView = qem.GenerateInputField(Localisation.GetText("Settings_NewEmail"));
			m_NewEmailView.OnValueChanged.AddListener(OnValueChanged);
			m_NewEmailView.OnEndEdit.AddListener(OnNewEmailEndEdit);
			m_NewEmailView.SetPreset(SingleLineInputFieldElement.ePreset.Email);
			
			m_ConfirmEmailView = qem.GenerateInputField(Localisation.GetText("Settings_ConfirmNewEmail"));
			m_ConfirmEmailView.OnValueChanged.AddListener(OnValueChanged);
			m_ConfirmEmailView.OnEndEdit.AddListener(OnConfirmEndEdit);
			m_ConfirmEmailView.SetPreset(SingleLineInputFieldElement.ePreset.Email);

			SetupMarketingSection();
			SetupLegalText();

			qem.InitializeButton(LocalisationKeys.SaveChanges.Localise());
			qem.OnConfirmButtonPressedEvent = OnConfirmButtonPressed;
			qem.DisableChildForceExpandWidth();
			
			// Runs once on entry so the button starts in the right state; with empty fields and an
			// unchanged toggle it starts disabled.
			Validate();
		}

		private void SetupMarketingSection()
		{
			m_MarketingOptInSection = qem.GenerateToggleSwitch(LocalisationKeys.MarketingOptInToggle.Localise());
			m_MarketingOptInSection.OnValueSet.AddListener(DidToggleMarketingOptIn, false);
			// The baseline is read back from the toggle after it is set, so it matches what the
			// section shows.
			m_MarketingOptInSection.ToggleEnabled = Services.User.DoesAllowEmailMarketing;
			InitialMarketingSectionToggleState = m_MarketingOptInSection.ToggleEnabled;
		}

		private void SetupLegalText()
		{
			m_termsOfServicePrivacyPolicySection = qem.GenerateLegalText();
		}

		protected override bool IsCloseAllowed()
		{
			// Closing is only allowed while both email fields are empty; the text here is not
			// trimmed, so a single space keeps the page open.
			return string.IsNullOrEmpty(m_NewEmailView.Text) && string.IsNullOrEmpty(m_ConfirmEmailView.Text);
		}

		private void DidToggleMarketingOptIn(bool isSet)
		{
			LogService.Log(isSet ? "Toggle to true" : "Toggle to false");
			
			Validate();
		}

		private void OnValueChanged(string text)
		{
			// Any keystroke disables saving until the next end-edit runs Validate again.
			qem.SetConfirmButtonInteractability(false);
		}

		private void OnNewEmailEndEdit(string text)
		{
			m_NewEmailEndEdit = true;
			Validate();
		}

		private void OnConfirmEndEdit(string text)
		{
			m_ConfirmEndEdit = true;
			Validate();
		}

		private void Validate()
		{
			m_NewEmailView.SetWarningText(!EmailValid && m_NewEmailEndEdit ? Localisation.GetText("EmailInputFieldError_InvalidFormat") : null);
			m_ConfirmEmailView.SetWarningText(!ConfirmValid && m_ConfirmEndEdit ? Localisation.GetText("RetypeEmailInputFieldError_NotMatch") : null);

			// Example: valid matching emails with an unchanged toggle enable saving, and so does a
			// changed toggle with both email fields empty.
			qem.SetConfirmButtonInteractability((EmailValid && ConfirmValid) || MarketingSelectionChanged);
		}

		private async void OnConfirmButtonPressed()
		{
			// The email path wins when both emails are valid; the marketing change then waits for
			// the email request's callback.
			if (EmailValid && ConfirmValid)
			{
				Services.UIManager.PushSpinner("UpdatingEmail", Localisation.GetText("UpdatingEmail"));
				Brivator.Hub.UpdateEmailAddress(m_NewEmailView.Text.Trim(), OnRequestFinishedCallback);
			}
			else
			{
				bool successfullyUpdatedMarketingManagement = await HandleMarketingSelection();
				if (successfullyUpdatedMarketingManagement)
				{
					// The metric is sent before the baseline is reset, so it still reports the
					// selection as changed.
					TriggerMetric(emailChanged: false);
					// Resetting the baseline makes MarketingSelectionChanged false, so the
					// following Validate disables saving unless the emails are valid.
					InitialMarketingSectionToggleState = m_MarketingOptInSection.ToggleEnabled;
					Validate();
					
					Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_MarketingOptInChanged"));
				}
			}
		}

		private async UniTask<bool> HandleMarketingSelection()
		{
			// With no change this reports success without sending any request.
			if (MarketingSelectionChanged)
			{
				bool successfullyUpdatedMarketingPreference = await Services.Marketing.UpdateMarketingPreferences(m_MarketingOptInSection.ToggleEnabled);
				if (successfullyUpdatedMarketingPreference)
				{
					// The user's stored preference is refreshed only after the update succeeds.
					await Services.User.RefreshMarketingPreference();
				}
				else
				{
					LogService.Log("Error updating marketing preference");
				}
				return successfullyUpdatedMarketingPreference;
			}
			return true;
		}

		private void TriggerMetric(bool emailChanged)
		{
			new SettingsChangeEmail(emailChanged, m_MarketingOptInSection.ToggleEnabled, MarketingSelectionChanged).Send();
		}

		private async void OnRequestFinishedCallback(bool lSuccess, IWebRequest request)
		{
			// The spinner is removed before the marketing step, which runs without one.
			Services.UIManager.PopSpinner("UpdatingEmail");
			if (lSuccess)
			{
				// If the email changed but the marketing update fails, no feedback, callback or
				// metric follows.
				bool successfullyUpdatedMarketingPreference = await HandleMarketingSelection();
				if (successfullyUpdatedMarketingPreference)
				{
					Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_EmailChanged"));
					SuccessPopupCallback();
					TriggerMetric(emailChanged: true);
				}
			}
			else
			{
				// A failure only shows a popup; the page stays open with its input.
				PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("ChangeEmail"), Localisation.GetText("ChangeEmailFailed"), null, null, false, false);
			}
		}

		private void SuccessPopupCallback()
		{
			m_OnRequestSuccessCallback.AttemptInvoke();
		}
	}
}
