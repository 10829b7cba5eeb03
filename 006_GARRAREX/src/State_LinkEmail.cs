/*
 * Shows the email-linking panel and validates the email and password as they are typed, enabling
 * the link button only when both are valid. Linking shows a spinner and calls
 * Hub.UpdateEmailAndPassword. On success the marketing opt-in toggle is sent to the marketing
 * service, feedback is shown and the state is popped. On failure the last colon-separated part of
 * the error is removed and a localised error popup is shown. The top bar is hidden on entry when
 * the app is in the Frontend state, and shown again on exit.
 */
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using Brivator;
using Brivator.Core;

public class State_LinkEmail : GameState
{
	private Panel_LinkEmail Panel;

	/// <summary>
	/// Both flags start false, so the link button stays disabled until each field has passed
	/// validation.
	/// </summary>
	private bool HasValidEmail;

	private bool HasValidPassword;

	protected override void OnEnter()
	{
		if (Services.Main.AppState == Main.eAppState.Frontend)
		{
			Services.UIManager.TopBarManager.ToggleVisiblity("LinkEmail", isVisible: false);
		}
		SetupPanel();
	}

	protected override void OnExit()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity("LinkEmail", isVisible: true);
		// Relies on Panel having been created by SetupPanel during OnEnter.
		Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
		Services.UIManager.Pop(Panel, forceCancel: true);
	}

	private void SetupPanel()
	{
		Panel = Services.UIManager.Push<Panel_LinkEmail>();
		Panel.Initialise();
		Panel.OnCloseButtonPressed = OnCloseButtonPressed;
		Panel.EmailSection.EmailChanged = OnEmailChanged;
		Panel.EmailSection.Label = LocalisationKeys.Email.Localise();
		Panel.PasswordSection.PasswordChanged = OnPasswordChanged;
		Panel.OnLinkEmailButtonPressed = OnLinkEmail;
		Panel.ToggleSwitchSection.ToggleText = LocalisationKeys.MarketingOptInToggle.Localise();
		// The opt-in toggle starts from the user's current marketing setting, and its value is
		// what gets submitted after a successful link.
		Panel.ToggleSwitchSection.ToggleEnabled = Services.User.DoesAllowEmailMarketing;
		Panel.SetLinkEmailAccount(enable: false);
		SetupRewardsSection();
		Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCloseButtonPressed);
	}

	private void SetupRewardsSection()
	{
		EmailVerificationRewardsConfig config = EmailVerificationRewardsConfig.GetConfig();
		if (config == null)
		{
			LogService.LogError("Error: Unable to find EmailVerificationRewards Restricted Entry");
		}
		else
		{
			Panel.RewardsSection.Refresh(config);
		}
	}

	private void OnCloseButtonPressed()
	{
		TriggerMetric("close");
		DismissPopup();
	}

	private void DismissPopup()
	{
		m_OwningManager.Pop(null, forceCancel: true);
	}

	private void OnEmailChanged(string email)
	{
		if (string.IsNullOrEmpty(email))
		{
			Panel.EmailSection.EmailEmpty();
			Panel.SetLinkEmailAccount(enable: false);
			HasValidEmail = false;
		}
		else
		{
			ValidateEmail(email);
		}
	}

	private void ValidateEmail(string email)
	{
		HasValidEmail = StringValidator.ValidateEmail(email);
		if (HasValidEmail)
		{
			LogService.Log("Email is valid");
			Panel.EmailSection.EmailValid();
		}
		else
		{
			LogService.Log("Email is not valid");
			Panel.EmailSection.EmailInvalid(LocalisationKeys.EmailAddressInvalid.Localise());
		}
		Panel.SetLinkEmailAccount(HasValidEmail && HasValidPassword);
	}

	private void OnLinkEmail()
	{
		// Pressing with invalid input only re-shows the error for each invalid field and sends no
		// request.
		if (!HasValidEmail || !HasValidPassword)
		{
			if (!HasValidEmail)
			{
				Panel.EmailSection.EmailInvalid(LocalisationKeys.EmailAddressInvalid.Localise());
			}
			if (!HasValidPassword)
			{
				Panel.PasswordSection.PasswordInvalidFormat();
			}
			return;
		}
		Services.UIManager.PushSpinner("UpdatingEmailAndPassword", Localisation.GetText("UpdatingEmail"));
		Hub.UpdateEmailAndPassword(Panel.EmailSection.Email, Panel.PasswordSection.Password, string.Empty, OnUpdateEmailAndPasswordRequestFinishedCallback);
	}

	private async void OnUpdateEmailAndPasswordRequestFinishedCallback(bool lSuccess, string errorReason)
	{
		Services.UIManager.PopSpinner("UpdatingEmailAndPassword");
		if (lSuccess)
		{
			// The link_email metric is sent only if the marketing update succeeds, but the
			// feedback and dismissal happen either way.
			if (await UpdateMarketingPreferences(Panel.ToggleSwitchSection.ToggleEnabled))
			{
				TriggerMetric("link_email");
			}
			Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_EmailPasswordChanged"));
			DismissPopup();
			return;
		}
		// Drops the last colon-separated segment before the error key is looked up, e.g. "A:B:C"
		// becomes "A:B". An error with no colon shows no popup, and only the spinner is removed.
		string[] array = errorReason.Split(':');
		if (array.Length > 1)
		{
			System.Array.Resize(ref array, array.Length - 1);
			errorReason = string.Join(":", array);
			PopupController.ShowErrorPopup(LocalisationKeys.Error, Services.Email.GetLocalisationKeyForEmailError(errorReason));
		}
	}

	private async UniTask<bool> UpdateMarketingPreferences(bool marketingPreference)
	{
		// On success the user's marketing preference is refreshed and awaited before returning
		// true. On failure the user gets a retry message and false is returned.
		bool successfullyUpdatedMarketingPreference = await Services.Marketing.UpdateMarketingPreferences(marketingPreference);
		if (successfullyUpdatedMarketingPreference)
		{
			await Services.User.RefreshMarketingPreference();
		}
		else
		{
			LogService.Log("Error updating marketing preference");
			PopupController.ShowMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.ErrorPopupMarketingPreferenceUpdateTitle.Localise(), LocalisationKeys.PleaseTryAgainLater.Localise());
		}
		return successfullyUpdatedMarketingPreference;
	}

	private static void TriggerMetric(string action)
	{
		new LoginExistingRequestEmail(Services.User.DoesAllowEmailMarketing, action).Send();
	}

	private void OnPasswordChanged(string password)
	{
		if (string.IsNullOrEmpty(password))
		{
			HasValidPassword = false;
			Panel.PasswordSection.PasswordEmpty();
			Panel.SetLinkEmailAccount(enable: false);
		}
		else
		{
			// Uses the regex from the ClientPasswordRequirements config entry when it exists, and
			// otherwise falls back to the validator's overload that takes no pattern.
			if (Services.Configuration.GetValue<ClientPasswordRequirementsConfig>("ClientPasswordRequirements", out var value))
			{
				string regEx = value.RegEx;
				HasValidPassword = StringValidator.ValidatePassword(password, regEx);
			}
			else
			{
				HasValidPassword = StringValidator.ValidatePassword(password);
			}
			if (HasValidPassword)
			{
				LogService.Log("Password is valid");
				Panel.PasswordSection.PasswordValid();
			}
			else
			{
				LogService.Log("Password is not valid");
				Panel.PasswordSection.PasswordInvalidFormat();
			}
			Panel.SetLinkEmailAccount(HasValidEmail && HasValidPassword);
		}
	}
}
