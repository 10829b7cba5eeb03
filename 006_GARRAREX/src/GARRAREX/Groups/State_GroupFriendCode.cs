/*
 * Modal screen for inviting someone to the current group by typing their friend code. Submitting
 * starts an asynchronous invite through the group data, and the result decides the outcome. Most
 * results clear the input and show a status line, the invite-limit result closes the screen and
 * shows an error popup, and a locked group gets no feedback here. Closing by button or the back
 * handler pops this state from its owning manager.
 */
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;

namespace GARRAREX.Groups
{
    public class State_GroupFriendCode : State_GroupBase
    {
        private const string IdKey = "State_GroupFriendCode";


        private Panel_GroupFriendCode m_Panel;


        public State_GroupFriendCode()
        {
            Id = IdKey;
        }


        protected override void OnEnter()
        {
            // The back handler is tied to the panel's GameObject and is removed in OnExit before
            // the panel is popped.
            m_Panel = Services.UIManager.Push<Panel_GroupFriendCode>();
            m_Panel.OnCloseAction = OnClosePressed;
            m_Panel.OnSubmitAction = OnSubmitPressed;

            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
        }


        protected override void OnExit()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop<Panel_GroupFriendCode>(true);
        }


        /// <summary>
        /// A sent or already-sent invite keeps the screen open with a cleared input, so another
        /// code can be entered. A request failure shows an error popup but keeps the typed code.
        /// Any result not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private async UniTaskVoid SendInvite(string friendCode)
        {
            var result = await Data.GroupData.SendInviteViaFriendCode(friendCode);
            switch (result)
            {
                case GroupData.InviteResponse.Successful:
                    m_Panel.ClearInput();
                    m_Panel.SetStatus(LocalisationKeys.GroupsInviteSent);
                    break;

                case GroupData.InviteResponse.AlreadySent:
                    m_Panel.ClearInput();
                    m_Panel.SetStatus(LocalisationKeys.GroupsInviteAlreadySent);
                    break;

                case GroupData.InviteResponse.FailureInviteLimitReached:
                    // The screen closes before the error popup opens, so the popup is not left
                    // over a screen that can take no more invites.
                    OnClosePressed();
                    GroupData.DisplayErrorPopup(LocalisationKeys.GroupsInviteLimitReached, Data.GroupData.LastErrorMessage);
                    break;

                case GroupData.InviteResponse.Failure:
                case GroupData.InviteResponse.FailureInvitesNotSent:
                    m_Panel.ClearInput();
                    m_Panel.SetStatus(LocalisationKeys.GroupsInviteFailed);
                    break;

                case GroupData.InviteResponse.FailureRequest:
                    GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Data.GroupData.LastErrorMessage);
                    break;

                case GroupData.InviteResponse.Locked:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        protected override void OnClosePressed()
        {
            m_OwningManager.Pop(null, true);
        }


        private void OnSubmitPressed(string friendCode)
        {
            SendInvite(friendCode).Forget();
        }
    }
}
