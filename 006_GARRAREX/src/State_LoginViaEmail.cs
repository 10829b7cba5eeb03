/*
 * Shows the email login panel as a state in the login flow and passes the typed email and password
 * on to the login callback. OnEnter pushes the panel, wires its button callbacks and registers it
 * with the device back handler. While a Helpshift handler exists, it also subscribes to poll
 * notifications to keep the panel's Helpshift count current. OnExit undoes each of these steps.
 * Submitting goes through the guest account question before AttemptEmailLogin fills in
 * m_LoginData.
 */
using GARRAREX.UI.Panels;
using Brivator;
using UnityEngine;

public class State_LoginViaEmail : State_LoginBase
{
	private const string IdKey = "State_LoginViaEmail";
	
	private Panel_LoginViaEmail m_Panel;

    public State_LoginViaEmail()
    {
        Id = IdKey;
	}
	
	protected override void OnEnter()
	{
		base.OnEnter();

		m_Panel = GARRAREX.Services.UIManager.Push<Panel_LoginViaEmail>();
		m_Panel.Initialise();
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnHelpshiftPressed = OnHelpshiftPressed;
		m_Panel.OnPasswordForgottenPressed = OnPasswordForgottenPressed;
		m_Panel.OnSubmitPressed = OnSubmitPressed;

		if (GARRAREX.Services.HelpshiftHandler != null)
		{
			GARRAREX.Services.HelpshiftHandler.m_PollNotification += OnHelpshiftPoll;
			// Called once right away so the count is shown before the first poll notification
			// arrives.
			OnHelpshiftPoll();
		}

		GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}
	
	protected override void OnExit()
	{
		// The panel is popped and deregistered only if OnEnter created it.
		if( m_Panel != null )
		{
			GARRAREX.Services.UIManager.Pop(m_Panel);
			GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
		}
		
		if (GARRAREX.Services.HelpshiftHandler != null)
		{
			GARRAREX.Services.HelpshiftHandler.m_PollNotification -= OnHelpshiftPoll;
		}
	}

    protected override void OnResume()
    {
        base.OnResume();

        if (m_Panel != null)
        {
            // Re-initialises the panel when this state becomes active again, for example after the
            // pushed reset-password state is popped.
            m_Panel.Initialise();
        }
    }

	#region Callbacks
	
	private void OnBackPressed()
	{
		// The state is popped only in the completion callback, so the out animation finishes
		// first.
		m_Panel.AnimateOut(() => { m_OwningManager.PopExact<State_LoginViaEmail>(); });
	}

	private static void OnHelpshiftPressed()
	{
		if (GARRAREX.Services.HelpshiftHandler != null)
		{
			GARRAREX.Services.HelpshiftHandler.ShowConversation(null, null, null);
		}
	}
	
	private void OnHelpshiftPoll()
	{
		if (GARRAREX.Services.HelpshiftHandler != null)
		{
			m_Panel.SetHelpshiftCount(GARRAREX.Services.HelpshiftHandler.GetNotificationCount());
		}
	}
	
	private void OnPasswordForgottenPressed()
	{
		new GARRAREX.Metrics.LoginResetPass(GARRAREX.WebService.Session.SessionData.GameSessionID).Send();
		m_OwningManager.Push<State_LoginResetPassword>(m_LaunchData);
	}
	
	private void OnSubmitPressed()
	{
		// AttemptEmailLogin runs as the callback of this question rather than directly on submit.
		State_LoginChoice.AskGuestAccountQuestion(false, AttemptEmailLogin);
	}
	
	private void AttemptEmailLogin()
	{
		m_LoginData.LoginDetails = new LoginDetails
		{
			LoginType = LoginHandler.eLoginType.Standard,
			Email = m_Panel.EmailText,
			Password = m_Panel.PasswordText
		};
		m_LoginData.NextState = State_Login.LoginData.eLoginState.Login;
		
		m_LaunchData.TriggerCallback(m_LoginData);
		
		// Disabling submit after the callback fires stops a second press from sending the same
		// login again.
		m_Panel.SetSubmitButtonInteractive(false);
	}
	
	#endregion
}
