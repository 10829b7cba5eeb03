/*
 * Second step of the group-creation flow, where the user sets the group's privacy and
 * age-verification options. The shared creation data arrives through AttachData and must be
 * attached before OnEnter, because every later call reads it. Entering pushes the options panel,
 * wires its callbacks and copies the current options onto its toggles. Each toggle change writes
 * the options back into the shared data through UpdateOptions. Back and Next set the panel's slide
 * direction and then hand control to the flow's own callbacks.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class State_GroupCreateOptions : GameState
    {
        private const string IdKey = "State_GroupCreateOptions";

        private Panel_GroupCreateOptions Panel { get; set; }

        private State_GroupCreateBase.CreateStateData StateData { get; set; }


        public State_GroupCreateOptions()
        {
            Id = IdKey;
        }


        public override void AttachData(object obj)
        {
            if (obj is State_GroupCreateBase.CreateStateData stateData)
            {
                StateData = stateData;
            }
        }


        /// <summary>
        /// SetOptions must run after the callbacks are wired and the panel exists, since it writes
        /// straight to the panel's toggles.
        /// </summary>
        protected override void OnEnter()
        {
            Panel = Services.UIManager.Push<Panel_GroupCreateOptions>();
            Panel.OnBackAction = OnBackAction;
            Panel.OnNextAction = OnNextAction;
            Panel.OnInfoAction = OnInfoAction;
            Panel.OnOptionsAction = UpdateOptions;

            SetOptions();

            Panel.SetNextInteractive(true);
        }


        protected override void OnExit()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            Services.UIManager.Pop<Panel_GroupCreateOptions>();
        }


        protected override void OnSuspend()
        {
            Panel.Hide(true);
        }


        /// <summary>
        /// The shared AnimateForward flag decides which side the panel slides in from when the flow
        /// returns to this step.
        /// </summary>
        protected override void OnResume()
        {
            Panel.Animation = StateData.AnimateForward
                ? Panel_GroupCreateBase.eAnimate.Right
                : Panel_GroupCreateBase.eAnimate.Left;

            // The toggles are refilled from the shared data on every resume, so they match what is
            // stored rather than what the panel last showed.
            SetOptions();

            Panel.Show();
        }


        /// <summary>
        /// Maps the stored privacy onto the two toggles: OPEN turns both off, REQUESTINVITE turns
        /// on approval only, and PRIVATE turns on private only. Any other privacy value leaves the
        /// toggles as they were. The age-verified option is shown only to age-verified users, but
        /// its value is set in every case.
        /// </summary>
        private void SetOptions()
        {
            switch (StateData.NewGroupData.Privacy)
            {
                case GroupData.PrivacyState.OPEN:
                    Panel.SetPrivateOption(false);
                    Panel.SetApprovalOption(false);
                    break;

                case GroupData.PrivacyState.REQUESTINVITE:
                    Panel.SetPrivateOption(false);
                    Panel.SetApprovalOption(true);
                    break;

                case GroupData.PrivacyState.PRIVATE:
                    Panel.SetPrivateOption(true);
                    Panel.SetApprovalOption(false);
                    break;
            }

            Panel.ShowAgeVerifiedOption(Services.User.IsAgeVerified);
            Panel.SetAgeVerified(StateData.NewGroupData.AgeVerified);
        }


        /// <summary>
        /// Rebuilds both stored options from the panel's toggles. A user who is not age verified
        /// always gets UNRESTRICTED, whatever the hidden toggle holds. Private overrides approval:
        /// with both toggles on, the result is PRIVATE, not REQUESTINVITE.
        /// </summary>
        private void UpdateOptions()
        {
            if (Services.User.IsAgeVerified)
            {
                StateData.NewGroupData.AgeVerified = Panel.IsAgeVerified
                    ? GroupData.AgeVerifiedState.VERIFIED
                    : GroupData.AgeVerifiedState.UNRESTRICTED;
            }
            else
            {
                StateData.NewGroupData.AgeVerified = GroupData.AgeVerifiedState.UNRESTRICTED;
            }

            if (Panel.IsPrivateGroup)
            {
                StateData.NewGroupData.Privacy = GroupData.PrivacyState.PRIVATE;
            }
            else
            {
                StateData.NewGroupData.Privacy = Panel.IsApprovalRequired
                    ? GroupData.PrivacyState.REQUESTINVITE
                    : GroupData.PrivacyState.OPEN;
            }
        }


        private void OnBackAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Left;

            StateData.OnBackAction.AttemptInvoke();
        }


        private void OnNextAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Right;

            StateData.OnNextAction.AttemptInvoke();
        }


        /// <summary>
        /// Three help pages are always shown. A fourth page is added only for age-verified users,
        /// who are the only ones shown the age-verified option.
        /// </summary>
        private static void OnInfoAction()
        {
            var pages = new List<string>
            {
                LocalisationKeys.GroupsCreateOptionsNux01.Localise(),
                LocalisationKeys.GroupsCreateOptionsNux02.Localise(),
                LocalisationKeys.GroupsCreateOptionsNux03.Localise()
            };

            if (Services.User.IsAgeVerified)
            {
                pages.Add(LocalisationKeys.GroupsCreateOptionsNux04.Localise());
            }

            Services.NUXManager.OpenNUX(pages.ToArray());
        }
    }
}
