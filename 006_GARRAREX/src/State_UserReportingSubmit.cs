/*
 * Shows the confirmation step and sends the report. The panel gets a throttle time computed from
 * the settings and ReportQuantity. Its description is chosen by the concrete type of the report
 * data, with the user, group or item name filled in. Continue starts an asynchronous submit that
 * shows a spinner while the web request runs. It then either marks the report completed and
 * continues, or shows a failure message and exits.
 */
using GARRAREX;
using GARRAREX.UserReporting;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Serialization;

public class State_UserReportingSubmit : GameState
{
    private Panel_UserReporting_Submit m_Panel;

    private State_UserReporting.ReportStateData StateData { get; set; }

    public State_UserReportingSubmit()
    {
        Id = "State_UserReportingSubmit";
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
        StateData.State = State_UserReporting.eState.Submit;

        m_Panel = Services.UIManager.Push<Panel_UserReporting_Submit>(StateData.PanelRelationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
        m_Panel.Initialise(StateData.Data.Settings.GetThrottleTime(StateData.ReportQuantity));

        // The type checks run in order. Data matching none of them gets no SetDescriptionText
        // call.
        if (StateData.Data is Data_UserReporting)
        {
            m_Panel.SetDescriptionText(LocalisationKeys.UserReportingSubmitStandard.LocaliseWithReplacement("<username>", StateData.Data.UserName));
        }
        else if (StateData.Data is Data_ApartmentReporting)
        {
            m_Panel.SetDescriptionText(LocalisationKeys.ApartmentReportingSubmit.LocaliseWithReplacement("<username>", StateData.Data.UserName));
        }
        else if (StateData.Data is Data_GroupReporting groupData)
        {
            m_Panel.SetDescriptionText(LocalisationKeys.GroupReportingSubmit.LocaliseWithReplacement("<groupname>", groupData.GroupName));
        }
        else if (StateData.Data is Data_AvacraftMarketplaceReporting)
        {
            // The item name is read from the "item_name" entry of ExtraData.
            StateData.Data.ExtraData.GetValidEntry("item_name", out string name);
            m_Panel.SetDescriptionText(LocalisationKeys.AvacraftReportSubmit.LocaliseWithReplacement("<itemname>", name));
        }

        m_Panel.Action_BtnBack = StateData.OnBack;
        m_Panel.Action_BtnContinue = OnContinueAction;
    }

    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_UserReporting_Submit>();
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Submit;
        m_Panel.Show();
    }

    protected override void OnSuspend()
    {
        m_Panel.Hide();
    }

    private void OnContinueAction()
    {
        // Forget starts the submit without awaiting it, so the button handler returns at once.
        SubmitData().Forget();
    }

    private async UniTask SubmitData()
    {
        StateData.State = State_UserReporting.eState.Submitting;
        Services.UIManager.PushSpinner("UserReport");

        var request = WebServices.SubmitUserReport(StateData);

        // The spinner is popped once the request finishes, whatever its status, using the same
        // "UserReport" key it was pushed with.
        await request.ToUniTask();
        Services.UIManager.PopSpinner("UserReport");

        // Only HTTP 200 and 204 count as success. Any other code, such as 400 or 500, shows the
        // failure popup and exits the flow.
        if(request.StatusCode == 200 || request.StatusCode == 204)
        {
            StateData.Completed = true;
            StateData.OnContinue.AttemptInvoke();
        }
        else
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, Brivator.Localisation.GetText("ActionNotCompleteTitle"), Brivator.Localisation.GetText("ActionNotCompleteMessage"));
            StateData.OnExit.AttemptInvoke();
        }
    }
}
