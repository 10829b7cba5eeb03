/*
 * Runs the reset-password screen. OnEnter pushes the panel, prefilled with an optional email given
 * through AttachData, wires its buttons, locks notifications to it and subscribes to
 * support-notification polling; OnExit undoes each of those steps. Submitting sends a reset
 * request for the panel's email text and reports the result to the player and as a metric.
 */
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using Cysharp.Text;
using UnityEngine;
using static GARRAREX.Services;

public class State_LoginResetPassword : GARRAREX.State
{
	const string IdKey = "State_LoginResetPassword";

	private Panel_LoginResetPassword m_Panel = null;
	private string m_InitialEmail = null;

	public State_LoginResetPassword()
	{
		Id = IdKey;
	}

	public override void AttachData(object data)
	{
		if (data is string email)
		{
			m_InitialEmail = email;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = UIManager.Push<Panel_LoginResetPassword>();
		m_Panel.Initialise(m_InitialEmail);
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnHelpshiftPressed = OnHelpshiftPressed;
		m_Panel.OnSubmitPressed = OnSubmitPressed;
		UIManager.NotificationManager.Lock(m_Panel);

		if (Services.HelpshiftHandler != null)
		{
			Services.HelpshiftHandler.m_PollNotification += OnHelpshiftPoll;
			// Called once right away so the count shows before the first poll.
			OnHelpshiftPoll();
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			UIManager.NotificationManager.Unlock(m_Panel);
			UIManager.Pop(m_Panel);
			
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
		}

		if (Services.HelpshiftHandler != null)
		{
			Services.HelpshiftHandler.m_PollNotification -= OnHelpshiftPoll;
		}
	}

	private async UniTask ResetPasswordRequest()
	{
		UIManager.PushSpinner(IdKey);

		IWebRequest request = WebServices.ResetPassword(m_Panel.EmailText);
		await request.ToUniTask();
		
		UIManager.PopSpinner(IdKey);

		// Only a Successful response status counts; anything else logs the error and shows a
		// failure popup.
		bool success = request.ResponseStatus == eResponseStatus.Successful;
		if (!success)
		{
			request.LogResponseError();
			PopupController.ShowMessageNew(PopupDataFactory.eButtonType.OK, null, Localisation.GetText("PasswordResetFailed"));
		}
		else
		{
			m_Panel.DisplaySuccessConfirmation();
		}

		// The metric is sent for both outcomes and carries the session ID and the success flag.
		new LoginResetPassSend(GARRAREX.WebService.Session.SessionData.GameSessionID, success).Send();
	}

	private void OnBackPressed()
	{
		m_OwningManager.PopExact<State_LoginResetPassword>();
	}

	private void OnSubmitPressed()
	{
		ResetPasswordRequest().Forget();
	}

	private static void OpenHelpshiftWebsite() => Application.OpenURL("https://support.helpdesk.example/hc/" + Services.HelpshiftHandler.GetLanguage());

	/// <summary>
	/// Opening the support site is passed to QualitySettingsController.WarnAndChangeToWindowedMode
	/// as the action it runs.
	/// </summary>
	private static void OnHelpshiftPressed() => QualitySettingsController.WarnAndChangeToWindowedMode(LocalisationKeys.ConfirmWebSwitch, OpenHelpshiftWebsite);

	private void OnHelpshiftPoll()
	{
		if (Services.HelpshiftHandler != null)
		{
			m_Panel.SetHelpshiftCount(Services.HelpshiftHandler.GetNotificationCount());
		}
	}
}
