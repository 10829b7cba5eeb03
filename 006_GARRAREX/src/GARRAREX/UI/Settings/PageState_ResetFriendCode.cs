/*
 * Page for viewing and resetting the player's friend code. On entry it wires the view's reset and
 * help buttons, then either fetches the code, with reset disabled until the code arrives, or
 * evaluates the code already held. OnFriendCodeLoaded is the single place that sets the shown code
 * and the reset button: the button is enabled when a reset is allowed, and otherwise disabled with
 * a timer that calls the handler back. A reset goes through a confirmation popup and a new fetch,
 * whose result passes through OnFriendCodeUpdated back into the same handler.
 */
using UnityEngine;
using Brivator;
using ZString = Cysharp.Text.ZString;
using GARRAREX.WebService;

namespace GARRAREX.UI.Settings
{
    public class PageState_ResetFriendCode : PageState
    {
        private PageView_ResetFriendCode m_View;

        protected override PageView.eType m_PageViewType { get { return PageView.eType.ResetFriendCode; } }

        protected override void OnEnter()
        {
            base.OnEnter();
            m_View = m_PageView as PageView_ResetFriendCode;
            m_View.OnBtnResetPressedEvent = OnBtnResetPressed;
            m_View.OnBtnHelpShiftPressedEvent = OnBtnHelpShiftPressed;
            if (!Services.User.HasFriendCode)
            {
                m_View.SetBtnReset(false);
                Services.User.GetFriendCode(OnFriendCodeLoaded);
            }
            else
            {
                // With a code already held, the handler runs at once as if a fetch had succeeded.
                OnFriendCodeLoaded(true);
            }
        }

        private void OnFriendCodeLoaded(bool success)
        {
            // The code is shown even when the fetch failed, so whatever Services.User holds stays
            // visible.
            m_View.SetCurrentCode(Services.User.FriendCode);
            if (success)
            {
                if (Services.User.FriendCodeResetAllowed())
                {
                    m_View.SetBtnReset(true);
                    m_View.SetDescription(string.Empty);
                }
                else
                {
                    m_View.SetBtnReset(false);
                    // Passing this method as the timer's callback makes the view re-check
                    // FriendCodeResetAllowed whenever it invokes it.
                    m_View.SetTimer(Services.User.FriendCodeTimestamp, OnFriendCodeLoaded);
                }
            }
            else
            {
                m_View.SetBtnReset(false);
            }
        }

        private void OnFriendCodeUpdated(bool success)
        {
            if (success)
            {
                Services.UIManager.ShowFeedback(Brivator.Localisation.GetText("Feedback_FriendCodeReset"));
            }

            OnFriendCodeLoaded(success);
        }

        private void OnBackPressed()
        {
            Services.GameStateManager.Pop(null);
        }

        private void OnBtnResetPressed()
        {
            PopupData popupData = PopupDataFactory.GetMessage(
               Localisation.GetText("FriendCode_ResetPopupTitle"),
               Localisation.GetText("FriendCode_ResetPopupMessage"),
               Localisation.GetText("Nevermind"),
               null,
               Localisation.GetText("Reset"), OnResetPopupConfirmed);

            // Button colours change only when the popup's bottom data is of the coloured-button
            // type.
            PopupBottomData_ColoredButton bottomData = popupData.BottomData as PopupBottomData_ColoredButton;
            if (bottomData != null)
            {
                bottomData.ButtonDataList[0].m_ColorPreset = PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Warning;
                bottomData.ButtonDataList[1].m_ColorPreset = PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline;
            }

            popupData.VisualStyle = PopupData.Style.eTheme.White;
            popupData.OnDeviceBackPressedEvent = null;
            PopupController.Show(popupData);
        }

        private void OnResetPopupConfirmed()
        {
            Services.Broadcaster.SendStateEvent("PageState_ResetFriendCode_ResetButtonPressed");
            // Disabling the button before the request blocks a second reset while the fetch is
            // pending. Only OnFriendCodeLoaded enables it again.
            m_View.SetBtnReset(false);
            // The result goes through OnFriendCodeUpdated, which shows the success feedback before
            // the usual button handling.
            Services.User.GetFriendCode(OnFriendCodeUpdated, true);
        }

        private void OnBtnHelpShiftPressed()
        {
            Services.Broadcaster.SendStateEvent("PageState_ResetFriendCode_HelpShiftPressed");
            // Help opens only if the handler service exists. The state event is sent either way.
            if (Services.HelpshiftHandler != null)
            {
                Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.FriendCodes);
            }
        }
    }
}
