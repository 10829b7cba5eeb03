/*
 * Shows the final screen of the reporting flow. On entry it re-reads whether the reported user is
 * blocked, decides from ReportData and Manager whether the block and link buttons appear, and
 * picks the description key. It replaces the parent's device-back handler with one that ends the
 * whole flow, so back cannot return to earlier steps. The block button uses the shared BlockUser
 * popup and then refreshes the button and text.
 */
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

public class State_UserReportingCompleted : GameState
{
    private State_UserReporting.ReportStateData StateData { get; set; }

    private Panel_UserReporting_Completed m_Panel;

    public State_UserReportingCompleted() => Id = GetType().Name;

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData data)
        {
            StateData = data;
        }
    }

    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.Completed;
        m_Panel = UIManager.Push<Panel_UserReporting_Completed>(StateData.PanelRelationships);

        m_Panel.Action_BtnBlocked = OnBlockedAction;
        m_Panel.Action_BtnExternalLink = OnExternalLinkAction;
        m_Panel.Action_BtnClosed = StateData.OnExit;
        StateData.BlockedUser = FriendsManager.IsBlocked(StateData.Data.ReportedUser.SouqaID);

        // Defaults apply when no ReportData was chosen, as on the forced-details path: the block
        // button is shown and no link appears.
        var blockButton = true;
        var externalLink = false;
        if (StateData.ReportData != null)
        {
            blockButton = StateData.ReportData.EnableBlockButton && !StateData.Data.Manager.DisableBlockUser;
            externalLink = !string.IsNullOrEmpty(StateData.ReportData.ExternalLink);
        }
        
        m_Panel.Initialise(GetDescriptionLocalisation(), blockButton, externalLink);
        m_Panel.SetBlockButtonInteraction(!StateData.BlockedUser);

        // Deregistering first replaces the parent's OnBackAction for the same panel object with
        // this state's back action; OnExit deregisters it again.
        Services.ApplicationBackHandler.DeregisterBackDelegate(StateData.PanelBase.gameObject);
        Services.ApplicationBackHandler.RegisterBackDelegate(StateData.PanelBase.gameObject, OnBackAction, true);
    }

    protected override void OnExit()
    {
        Services.ApplicationBackHandler.DeregisterBackDelegate(StateData.PanelBase.gameObject);
        UIManager.Pop<Panel_UserReporting_Completed>(true);
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Completed;
        m_Panel.Show(false);
    }

    protected override void OnSuspend() => m_Panel.Hide(false, false);

    /// <summary>
    /// Precedence: a non-empty "loca" entry in PopupData, then the no-block default when blocking
    /// is disabled, then the ReportData message for the level and block status, then a plain
    /// default. Example: PopupData {"loca": "X"} returns "X" whatever the block status.
    /// </summary>
    private string GetDescriptionLocalisation()
    {
        if (StateData.PopupData != null && StateData.PopupData.GetValidEntry("loca", out string loca) && !string.IsNullOrEmpty(loca))
        {
            return loca;
        }

        if (StateData.Data.Manager.DisableBlockUser)
        {
            return "Default_Complete_Standard_NoBlock";
        }

        if (StateData.ReportData != null)
        {
            return StateData.ReportData.GetCompletedMessage(StateData.ReportLevel, StateData.BlockedUser);
        }

        return StateData.BlockedUser ? "Default_Complete_Standard_Blocked" : "Default_Complete_Standard";
    }

    
    #region Button Actions

    private void OnExternalLinkAction()
    {       
        var link = StateData.ReportData.ExternalLink;
        if (link.StartsWith("http"))
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("OpenURL"), Localisation.GetText("NavigateToAdvert"), () => Application.OpenURL(StateData.ReportData.ExternalLink));
        }
        else if (link.StartsWith("avakinlife://"))
        {
            DeepLinkingService.ProcessDeepLinkAsync(link);
        }
        else if (link.StartsWith("helpshift://"))
        {
            var helpshiftTag = link.Replace("helpshift://", "");
            if (string.IsNullOrEmpty(helpshiftTag))
            {
                Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.UserReporting);
                return;
            }
            Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.UserReporting, true, helpshiftTag);
        }
    }

    private void OnBlockedAction()
    {
        // After a successful block the button stays disabled, and the description is chosen again
        // because BlockedUser has changed.
        State_UserReporting.BlockUser(StateData, null, null, successful =>
        {
            m_Panel.SetBlockButtonInteraction(!successful);
            m_Panel.SetTextDescription(GetDescriptionLocalisation());
        });
    }
    
    private void OnBackAction() => StateData.OnExit.AttemptInvoke();
    
    #endregion
}
