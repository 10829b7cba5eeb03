/*
 * Shows the report types for the current data and, on selection, fills in type-specific fields
 * before continuing. Apartment reports copy the chosen piece of scene content into SelectedData.
 * They can refuse the choice when that content is still the default, which shows a popup and keeps
 * the flow on this step. Group reports copy the group's name or description the same way. Both
 * paths then call GenerateReportData with the chosen type.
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

public class State_UserReportingType : GameState
{
    private Panel_UserReporting_Type m_Panel;

    private State_UserReporting.ReportStateData StateData { get; set; }

    public State_UserReportingType()
    {
        Id = "State_UserReportingType";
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
        StateData.State = State_UserReporting.eState.Types;

        m_Panel = Services.UIManager.Push<Panel_UserReporting_Type>(StateData.PanelRelationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
        m_Panel.Initialise(StateData.Data);
        m_Panel.Action_BtnContinue = OnContinueAction;
    }

    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_UserReporting_Type>();
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Types;
        m_Panel.Show();
    }

    protected override void OnSuspend()
    {
        m_Panel.Hide();
    }

    private void OnContinueAction(ReportBase reportBase)
    {
        // A selection that is not a ReportType, or an apartment choice rejected by
        // ProcessApartmentReporting, stops here without continuing.
        if (reportBase is not ReportType reportType
            || (StateData.Data is Data_ApartmentReporting apartmentData
                && ProcessApartmentReporting(reportType, apartmentData) == false))
        {
            return;
        }

        if (StateData.Data is Data_GroupReporting groupData)
        {
            ProcessGroupReporting(reportType, groupData);
        }

        StateData.OnContinue.AttemptInvoke();
    }

    private static bool ProcessApartmentReporting(ReportType report, Data_ApartmentReporting data)
    {
        // SelectedData is cleared first, so only the current choice's entries are present.
        data.SelectedData.Clear();
        data.SelectedData["apartment_type"] = report.Type.ToString();

        switch (report.Type)
        {
            case ReportType.eReportType.apartment_name:
                // A title equal to the localised default built from the area name counts as unset,
                // so reporting the name is refused.
                if (LocalisationKeys.ApartmentDefaultTitle.LocaliseWithReplacement("<area_name>", data.SceneData.shopItem.Name) == data.SceneData.Title)
                {
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Brivator.Localisation.GetText("ApartmentDefault_Name"));
                    return false;
                }
                data.SelectedData.Add("apartment_data", data.SceneData.Title);
                break;

            case ReportType.eReportType.apartment_image:
                // An empty snapshot id means there is no image to report.
                if (string.IsNullOrEmpty(data.SceneData.snapshotUuid))
                {
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Brivator.Localisation.GetText("ApartmentDefault_Image"));
                    return false;
                }
                data.SelectedData.Add("apartment_data", data.SceneData.snapshotUuid);
                break;

            case ReportType.eReportType.apartment_description:
                // A description equal to the localised default invitation text is treated as
                // unchanged.
                if (LocalisationKeys.ComeAndJoin.Localise() == data.SceneData.Description)
                {
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Brivator.Localisation.GetText("ApartmentDefault_Description"));
                    return false;
                }
                data.SelectedData.Add("apartment_data", data.SceneData.Description);
                break;

            case ReportType.eReportType.apartment_welcome:
                // The welcome message is added without any default check.
                data.SelectedData.Add("apartment_data", data.SceneData.welcomeMessage);
                break;
        }

        // Types not listed above record only "apartment_type" before report data is generated.
        data.GenerateReportData(report.Type);
        return true;
    }

    private static void ProcessGroupReporting(ReportType report, Data_GroupReporting data)
    {
        data.SelectedData.Clear();
        // Group types other than name and description record only "group_type".
        data.SelectedData["group_type"] = report.Type.ToString();

        switch (report.Type)
        {
            case ReportType.eReportType.groups_name:
                data.SelectedData.Add("group_data", data.GroupReported.Name);
                break;

            case ReportType.eReportType.groups_description:
                data.SelectedData.Add("group_data", data.GroupReported.Description);
                break;
        }

        data.GenerateReportData(report.Type);
    }
}
