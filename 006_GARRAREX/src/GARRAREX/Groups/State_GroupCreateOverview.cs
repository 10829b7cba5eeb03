/*
 * Final review step of group creation, which shows the group data collected so far and asks for
 * confirmation before creating it. The shared creation data from AttachData fills the panel on
 * entry. Back and Next set the slide direction, but Next only opens a No/Yes popup. Only choosing
 * Yes invokes the flow's OnCreateGroup callback.
 */
using Cysharp.Text;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class State_GroupCreateOverview : GameState
    {
        private const string IdKey = "State_GroupCreateOverview";

        private Panel_GroupCreateOverview Panel { get; set; }

        private State_GroupCreateBase.CreateStateData StateData { get; set; }


        public State_GroupCreateOverview()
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


        protected override void OnEnter()
        {
            Panel = Services.UIManager.Push<Panel_GroupCreateOverview>();
            Panel.Initialise(StateData.NewGroupData);
            Panel.OnBackAction = OnBackAction;
            Panel.OnNextAction = OnNextAction;

            Panel.SetNextInteractive(true);
        }


        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_GroupCreateOverview>();
        }


        protected override void OnSuspend()
        {
            Panel.Hide(true);
        }


        /// <summary>
        /// The panel is not filled again here, so a resume shows the data it was given in OnEnter.
        /// </summary>
        protected override void OnResume()
        {
            Panel.Animation = StateData.AnimateForward
                ? Panel_GroupCreateBase.eAnimate.Right
                : Panel_GroupCreateBase.eAnimate.Left;

            Panel.Show();
        }


        private void OnBackAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Left;

            StateData.OnBackAction.AttemptInvoke();
        }


        /// <summary>
        /// The group name is wrapped in a rich-text colour tag and put in place of the
        /// "&lt;groupname&gt;" placeholder in the localised confirmation body.
        /// </summary>
        private void OnNextAction()
        {
            var coloredGroupName =
                ZString.Format("<color=#C45728>{0}</color>", StateData.NewGroupData.Name);

            GroupData.DisplayPopup(
                PopupDataFactory.eButtonType.NoYes,
                LocalisationKeys.GroupsCreateGroupBody.LocaliseWithReplacement("<groupname>", coloredGroupName),
                OnCreateGroup
            );
        }


        /// <summary>
        /// Runs only from the popup's confirm button.
        /// </summary>
        private void OnCreateGroup()
        {
            StateData.OnCreateGroup.AttemptInvoke();
        }
    }
}
