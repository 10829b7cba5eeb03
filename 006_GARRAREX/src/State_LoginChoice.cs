/*
 * Lets the player pick a login provider on a panel. Apple, Game Center, Google and Steam first
 * check whether an unlinked guest account would be overwritten. Guest logs in with the stored
 * guest token. Both then write LoginDetails, set NextState to Login and fire the launch callback
 * directly. Email hides the panel and pushes the email state with the same LaunchStepData. The
 * Helpshift notification badge is refreshed on each poll event and every active update.
 */
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_LoginChoice : State_LoginBase
{
    public enum eChoice
    {
        Apple,
        GameCenter,
        Google,
        Email,
        Guest,
        Steam
    }

    private const string IdKey = "State_LoginChoice";
    private Panel_LoginChoice m_Panel;

    public State_LoginChoice()
    {
        Id = IdKey;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        m_Panel = Services.UIManager.Push<Panel_LoginChoice>();
        m_Panel.Initialise();

        m_Panel.SetHelpshiftCount(0);

        m_Panel.OnBackPressed = OnBackPressed;
        m_Panel.OnHelpshiftPressed = OnHelpshiftPressed;
        m_Panel.OnChoicePressed = OnChoicePressed;

        if (Services.HelpshiftHandler != null)
        {
            Services.HelpshiftHandler.m_PollNotification += OnHelpshiftPoll;
            OnHelpshiftPoll();
        }

        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
    }

    /// <summary>
    /// Does not call base.OnExit, so leaving through back never fires the launch callback; only the
    /// choice handlers do.
    /// </summary>
    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            Services.UIManager.Pop(m_Panel);
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
        }

        if (Services.HelpshiftHandler != null)
        {
            Services.HelpshiftHandler.m_PollNotification -= OnHelpshiftPoll;
        }
    }

    /// <summary>
    /// Replays the show animation when the state becomes active again, for example after returning
    /// from the email screen that hid the panel.
    /// </summary>
    protected override void OnResume()
    {
        base.OnResume();

        if (m_Panel != null)
        {
            m_Panel.AnimationShow();
        }
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        if (Services.HelpshiftHandler != null)
        {
            m_Panel.SetHelpshiftCount(Services.HelpshiftHandler.GetNotificationCount());
        }
    }

    /// <summary>
    /// Maps each button to a login type; for example, Email maps to Standard and Guest maps to
    /// ValidateToken, which is paired with the guest token.
    /// </summary>
    private static LoginHandler.eLoginType GetLoginTypeFromChoice(eChoice choice)
    {
        switch (choice)
        {
            case eChoice.Apple:
                return LoginHandler.eLoginType.SignInApple;
            case eChoice.GameCenter:
                return LoginHandler.eLoginType.SignInIOS;
            case eChoice.Google:
                return LoginHandler.eLoginType.SignInGoogle;
            case eChoice.Email:
                return LoginHandler.eLoginType.Standard;
            case eChoice.Guest:
                return LoginHandler.eLoginType.ValidateToken;
            case eChoice.Steam:
                return LoginHandler.eLoginType.SignInSteam;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(choice), choice, null);
        }
    }

    /// <summary>
    /// Warns before overwriting an unlinked guest account when GARRAREX data is valid. Otherwise it
    /// runs the callback at once.
    /// </summary>
    public static void AskGuestAccountQuestion(bool isNewAccount, System.Action callback)
    {
        if (Services.LoginHandler.HasValidGARRAREXData && Services.LoginHandler.HasUnlinkedGuestAccount)
        {
            PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK,
                                                              LocalisationKeys.Attention,
                                                              isNewAccount ? LocalisationKeys.CreationOverwrite : LocalisationKeys.SignInOverwrite,
                                                              callback);
            popupData.VisualStyle = PopupData.Style.eTheme.White;
            popupData.AutoDismiss = true;

            popupData.SetSizeToSmall();

            PopupController.Show(popupData);
        }
        else
        {
            callback.AttemptInvoke();
        }
    }

    private void OnBackPressed()
    {
        // PopExact is specific to this state, so only the choice screen is removed.
        m_OwningManager.PopExact<State_LoginChoice>();
    }

    private void OnChoicePressed(eChoice choice)
    {
        switch (choice)
        {
            case eChoice.Apple:
            case eChoice.GameCenter:
            case eChoice.Google:
            case eChoice.Steam:
                // Passing false selects the sign-in overwrite message rather than the
                // account-creation one.
                AskGuestAccountQuestion(false, () =>
                {
                    m_LoginData.LoginDetails = new LoginDetails
                        { LoginType = GetLoginTypeFromChoice(choice) };

                    m_LoginData.NextState = State_Login.LoginData.eLoginState.Login;
                    m_LaunchData.TriggerCallback(m_LoginData);
                });
                break;
            case eChoice.Guest:
                m_LoginData.LoginDetails = new LoginDetails
                { LoginType = GetLoginTypeFromChoice(choice), AccessToken = Services.LoginHandler.GuestGARRAREXToken };

                m_LoginData.NextState = State_Login.LoginData.eLoginState.Login;
                m_LaunchData.TriggerCallback(m_LoginData);
                break;
            case eChoice.Email:
                // The direction is reset to false before the email state is pushed, so the later
                // show on resume runs in the default direction.
                m_Panel.SetAnimationDirection(true);
                m_Panel.AnimationHide(() =>
                {
                    m_Panel.SetAnimationDirection(false);
                    m_OwningManager.Push<State_LoginViaEmail>(m_LaunchData);
                });
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(choice), choice, null);
        }
    }

    private static void OnHelpshiftPressed()
    {
        if (Services.HelpshiftHandler != null)
        {
            Services.HelpshiftHandler.ShowConversation();
        }
    }

    private void OnHelpshiftPoll()
    {
        if (Services.HelpshiftHandler != null)
        {
            m_Panel.SetHelpshiftCount(Services.HelpshiftHandler.GetNotificationCount());
        }
    }
}
