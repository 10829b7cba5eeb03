/*
 * Shows the list of report reasons and records the picked one as the shared ReportData before
 * continuing. The panel is built from the shared Data and a flag read from the "UserReporting_UGC"
 * configuration entry. If that entry cannot be read, the flag stays false.
 */
using GARRAREX;
using GARRAREX.UserReporting;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Cysharp.Text;
using UnityEngine;
using UnityEngine.Serialization;

public class State_UserReportingReasons : GameState
{
    private Panel_UserReporting_Reason m_Panel;

    private State_UserReporting.ReportStateData StateData { get; set; }

    public State_UserReportingReasons()
    {
        Id = "State_UserReportingReasons";
    }

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData stateData)
        {
            StateData = stateData;
        }
    }

    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.Reasons;

        bool showAvacraft = false;
        if (Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.UserReporting>("UserReporting_UGC", out var settings))
        {
            showAvacraft = settings.EnabledAvacraft;
        }

        m_Panel = Services.UIManager.Push<Panel_UserReporting_Reason>(StateData.PanelRelationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
        m_Panel.Initialise(StateData.Data, showAvacraft);

        m_Panel.Action_BtnContinue = OnContinueAction;
        m_Panel.Action_BtnBack = StateData.OnBack;
    }

    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_UserReporting_Reason>();
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Reasons;
        m_Panel.Show();
    }

    protected override void OnSuspend()
    {
        m_Panel.Hide();
    }

    private void OnContinueAction(ReportBase reportBase)
    {
        // A selection that is not ReportData keeps the earlier ReportData but still continues the
        // flow.
        if (reportBase is ReportData data)
        {
            StateData.ReportData = data;
        }

        StateData.OnContinue.AttemptInvoke();
    }
}
