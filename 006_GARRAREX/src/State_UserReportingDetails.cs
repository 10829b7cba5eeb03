/*
 * Collects optional free text for the report under the ReportData title, or with no title when no
 * reason was chosen. Continue stores non-empty text under "details" in ExtraData, creating the
 * dictionary if needed. Empty text removes an earlier "details" entry instead, so text typed on an
 * earlier visit is not sent. Either way, the flow then advances through OnContinue.
 */
using System.Collections.Generic;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class State_UserReportingDetails : GameState
{
    private State_UserReporting.ReportStateData StateData { get; set; }
    private Panel_UserReporting_Details m_Panel;

    public State_UserReportingDetails() => Id = GetType().Name;

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData data)
        {
            StateData = data;
        }
    }

    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.Details;
        m_Panel = UIManager.Push<Panel_UserReporting_Details>(StateData.PanelRelationships);

        m_Panel.Initialise(StateData.ReportData?.Title, StateData.Data.Settings.DetailTextCount, StateData.Data.UserName);
        m_Panel.Action_BtnBack = StateData.OnBack;
        m_Panel.Action_BtnContinue = OnContinueAction;
    }

    protected override void OnExit() => UIManager.Pop<Panel_UserReporting_Details>(true);

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Details;
        m_Panel.Show(false);
    }

    protected override void OnSuspend() => m_Panel.Hide(false, false);

    
    #region Button Actions

    /// <summary>
    /// An existing "details" value is overwritten, so coming back to this step and continuing again
    /// keeps only the latest text.
    /// </summary>
    private void OnContinueAction(string inputText)
    {
        if (!string.IsNullOrEmpty(inputText))
        {
            if (StateData.Data.ExtraData == null)
            {
                StateData.Data.ExtraData = new Dictionary<string, object>{{"details", inputText}};
            }
            else if (StateData.Data.ExtraData.HasValidKey("details"))
            {
                StateData.Data.ExtraData["details"] = inputText;
            }
            else
            {
                StateData.Data.ExtraData.Add("details", inputText);
            }
        }
        else if (StateData.Data.ExtraData.HasValidKey("details"))
        {
            StateData.Data.ExtraData.Remove("details");
        }
        
        StateData.OnContinue.AttemptInvoke();
    }
    
    #endregion
}
