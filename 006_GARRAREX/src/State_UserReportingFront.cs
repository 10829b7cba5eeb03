/*
 * Shows the opening screen of the reporting flow and routes its buttons to the shared report
 * callbacks. AttachData must supply the shared report state before OnEnter; without it the state
 * pops itself. Suspend and resume only hide and show the same panel, and resume marks the shared
 * state as back on the front step.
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
using GARRAREX.ConfigurationClasses;
using Cysharp.Threading.Tasks;

public class State_UserReportingFront : GameState
{
    private Panel_UserReporting_Front m_Panel;

    private State_UserReporting.ReportStateData StateData { get; set; }

    public State_UserReportingFront()
    {
        Id = "State_UserReportingFront";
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
        if (StateData == null)
        {
            // With no attached state there is nothing to display or route, so the state removes
            // itself and returns before StateData is read.
            m_OwningManager.PopExact<State_UserReportingFront>();
            return;
        }

        StateData.State = State_UserReporting.eState.Front;

        m_Panel = Services.UIManager.Push<Panel_UserReporting_Front>(StateData.PanelRelationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
        m_Panel.SetText(StateData.Data.Manager.FrontTitleText, StateData.Data.Manager.FrontDescriptionText);
        m_Panel.Action_BtnBack = StateData.OnBack;
        m_Panel.Action_BtnContinue = StateData.OnContinue;

        // Information-only mode adds an exit button and information buttons. Otherwise a back
        // button is enabled only when Data.Types is non-null.
        if (StateData.Data.Manager.EnableInformationOnly)
        {
            m_Panel.Action_BtnExit = StateData.OnExit;
            m_Panel.SetupInformationButtons();
        }
        else if (StateData.Data.Types != null)
        {
            m_Panel.EnableBackButton();
        }
    }

    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_UserReporting_Front>();
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Front;
        m_Panel.Show();
    }

    protected override void OnSuspend()
    {
        m_Panel.Hide();
    }
}
