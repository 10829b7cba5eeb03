/*
 * Shown when the server reports an open issue for the same behaviour. The panel variant is chosen
 * from the runtime type of the DataReport. Continue moves on through the shared OnContinue, which
 * goes from Duplicate to the item options, while stop ends the whole flow. The block button uses
 * the shared BlockUser popup.
 */
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;

public class State_UserReportingDuplicate : GameState
{
    private State_UserReporting.ReportStateData StateData { get; set; }

    private Panel_UserReporting_Duplicate m_Panel;
    
    public State_UserReportingDuplicate() => Id = GetType().Name;

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData data)
        {
            StateData = data;
        }
    }

    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.Duplicate;
        m_Panel = UIManager.Push<Panel_UserReporting_Duplicate>(StateData.PanelRelationships);

        InitialisePanel();
        m_Panel.Action_BtnContinue = OnContinueAction;
        m_Panel.Action_BtnBlocked = OnBlockUserAction;
        m_Panel.Action_BtnStopReport = StateData.OnExit;
        m_Panel.Action_BtnBack = StateData.OnBack;
    }

    protected override void OnExit() => UIManager.Pop<Panel_UserReporting_Duplicate>(true);

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Duplicate;
        m_Panel.Show(false);
    }

    protected override void OnSuspend() => m_Panel.Hide(false, false);

    private void InitialisePanel()
    {
        // Only these four DataReport types set up the panel, and any other type leaves it as
        // pushed; the marketplace variant is the only one that does not take the block status.
        switch (StateData.Data)
        {
            case Data_UserReporting:
                m_Panel.InitialiseUserReport(StateData.BlockedUser);
                break;
            case Data_ApartmentReporting:
                m_Panel.InitialiseApartmentReport(StateData.BlockedUser);
                break;
            case Data_GroupReporting:
                m_Panel.InitialiseGroupReport(StateData.BlockedUser);
                break;
            case Data_AvacraftMarketplaceReporting:
                m_Panel.InitialiseMarketplaceReport();
                break;
        }
    }

    
    #region Button Actions
    
    private void OnBlockUserAction()
    {
        // This callback runs as soon as the block request is sent, so the panel shows the user as
        // blocked before the server answers.
        State_UserReporting.BlockUser(StateData, () =>
        {
            StateData.BlockedUser = true;
            InitialisePanel();
        }, null, null);
    }

    private void OnContinueAction()
    {
        StateData.OnContinue.Invoke();
    }
    
    #endregion
}
