/*
 * Lets the user keep or change their email while setting a marketing opt-in toggle that starts
 * from the stored preference. The change and keep buttons both send the toggle value to the
 * marketing service first and send their metric only if that succeeds. Navigation then happens
 * either way: change pushes email verification and keep pops this state.
 */
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.LocalisationKeys;
using GARRAREX.Metrics;
using GARRAREX.UI;

public class State_ChangeEmail : GameState
{
	private Panel_ChangeEmail Panel;
	
	protected override void OnEnter()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity("ChangeEmail", false);
		SetupPanel();
		Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCloseButtonPressed, true);
	}

	private void SetupPanel()
	{
		Panel = Services.UIManager.Push<Panel_ChangeEmail>();
		Panel.OnChangeEmailButtonPressed = OnChangeEmailButtonPressed;
		Panel.OnCloseButtonPressed = OnCloseButtonPressed;
		Panel.OnKeepEmailButtonPressed = OnKeepEmailButtonPressed;
		Panel.ToggleSwitchSection.ToggleText = MarketingOptInToggle.Localise();
		Panel.ToggleSwitchSection.ToggleEnabled = Services.User.DoesAllowEmailMarketing;
		// A null address shows the localised unavailable text instead.
		Panel.CurrentEmail = Services.User.EmailAddress ?? Unavailable.Localise();
	}

	private async void OnChangeEmailButtonPressed()
	{
		if (await UpdateMarketingPreferences(Panel.ToggleSwitchSection.ToggleEnabled))
		{
			TriggerMetric("change_email");
		}
		
		// Verification is pushed even when the update failed; that failure has already shown its
		// own popup.
		m_OwningManager.Push<State_VerifyEmail>();
	}

	private void OnCloseButtonPressed()
	{
		TriggerMetric("close");
		m_OwningManager.Pop();
	}

	private async void OnKeepEmailButtonPressed()
	{
		if (await UpdateMarketingPreferences(Panel.ToggleSwitchSection.ToggleEnabled))
		{
			TriggerMetric("keep_current");
		}
		
		m_OwningManager.Pop();
	}

	private async UniTask<bool> UpdateMarketingPreferences(bool marketingPreference)
	{
		var successfullyUpdatedMarketingPreference = await Services.Marketing.UpdateMarketingPreferences(marketingPreference);

		if (successfullyUpdatedMarketingPreference)
		{
			// The refresh makes DoesAllowEmailMarketing, which TriggerMetric reads, hold the newly
			// saved value.
			await Services.User.RefreshMarketingPreference();
		}
		else
		{
			LogService.Log("Error updating marketing preference");
			PopupController.ShowMessage(
				PopupDataFactory.eButtonType.OK,
				ErrorPopupMarketingPreferenceUpdateTitle.Localise(),
				PleaseTryAgainLater.Localise(),
				null, null, false);
		}

		return successfullyUpdatedMarketingPreference;
	}

	private void TriggerMetric(string action)
	{
		// The metric reports the stored preference rather than the toggle's value.
		new LoginExistingEmailAlreadyVerified(Services.User.DoesAllowEmailMarketing, action).Send();
	}
	
	protected override void OnResume()
	{
		base.OnResume();
		
		Panel.Show(false);
	}
	
	protected override void OnSuspend()
	{
		base.OnSuspend();
		
		Panel.Hide(false, false);
	}
	
	protected override void OnExit()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity("ChangeEmail", true);
		Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
		
		Services.UIManager.Pop(Panel);
	}
}
