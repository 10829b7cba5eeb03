/*
 * Runs a group's main screen as a state with its own inner state machine, into which admin
 * settings and friend details are pushed. On enter it pushes the group panel, wires its edit,
 * report and player callbacks, and listens for group updates until exit. Member and metadata
 * updates refresh the panel at once while the state is ready; otherwise a flag defers the refresh
 * until the state resumes. Back presses are forwarded to the OnClose callback held in the attached
 * data.
 */
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Groups.State_Groups;

namespace GARRAREX.Groups
{
    public class State_GroupMain : GameStateWithStateMachine
    {
        private const string IdKey = "State_GroupMenu";

        private GroupStateData Data { get; set; }
        private Panel_GroupMain m_Panel = null;
        /// <summary>
        /// Set when a member or metadata update arrives while the state is not ready; OnResume
        /// consumes and clears it.
        /// </summary>
        private bool RefreshUI { get; set; }

        public State_GroupMain()
        {
            Id = IdKey;      
        }

        /// <summary>
        /// Only a GroupStateData replaces Data; any other payload is ignored, and OnEnter
        /// dereferences Data.GroupData straight away.
        /// </summary>
        public override void AttachData(object obj)
        {
            var data = obj as GroupStateData;
            if (data != null)
            {
                Data = data;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            m_Panel = Services.UIManager.Push<Panel_GroupMain>();
            m_Panel.Initialise(Data.GroupData);

            m_Panel.OnEditAction = OnEditAction;
            m_Panel.OnReportAction = OnReportAction;
            m_Panel.OnPlayerAction = OnPlayerAction;
            Data.GroupData.GroupUpdateAction += OnGroupUpdateAction;
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed, false);
        }

        /// <summary>
        /// Unsubscribing before the panel is popped keeps a late group update from refreshing a
        /// panel that has been removed.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            Data.GroupData.GroupUpdateAction -= OnGroupUpdateAction;
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop<Panel_GroupMain>();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if(m_Panel != null)
            {
                m_Panel.Show();
            }
            
            if (m_OwningManager.GetState<State_GroupSettings>() != null)
            {
                m_OwningManager.Push<State_GroupSettings>(Data);
            }

            // Example: a Members update during suspension sets the flag; resuming redraws the
            // panel once from the current group data and clears it, so later resumes skip the
            // refresh.
            if (RefreshUI)
            {
                RefreshUI = false;
                m_Panel.RefreshUI(Data.GroupData);
            }
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            if (m_Panel != null)
            {
                m_Panel.Hide(false, false);
            }
        }

        private void OnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            // Other update kinds are ignored here.
            if(action == GroupData.eUpdateAction.Members || action == GroupData.eUpdateAction.MetaData)
            {
                if(Internal == InternalState.Ready)
                {
                    m_Panel.RefreshUI(Data.GroupData);
                }
                else
                {
                    RefreshUI = true;
                }
            }
           
        }

        private void OnClosePressed()
        {
            Data.OnClose.AttemptInvoke();
        }

        private void OnEditAction()
        {

            // The edit action does nothing for non-admins; for admins, settings go onto this
            // state's inner machine rather than the owning manager.
            if (Data.GroupData.IsAdmin())
            {
                m_StateMachine.Push<State_GroupSettings>(Data);
            }
        }

        private void OnReportAction()
        {
            Data.GroupData.ShowGroupReport(UserReporting.DataReport.eReportLocation.group_main);
        }

        private void OnPlayerAction(GroupMember member)
        {
            if(member == null)
            {
                return;
            }

            // Members whose IsUser is true open nothing; others get a details state built from the
            // person looked up by their UserId.
            if (!member.IsUser)
            {
                var data = new FriendsDetailData(GroupData.GetPerson(member.UserId), null);
                m_StateMachine.Push<State_FriendsDetails>(data);
            }
        }
    }
}
