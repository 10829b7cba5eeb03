/*
 * Lists the report types from the report data in a scroller and lets one be chosen before Continue
 * passes its ReportBase to the owner. The subtitle is localised for apartment and group data and
 * left unchanged for any other data. Initialise builds one option per type and subscribes the cell
 * handler. The handler highlights cells that match the current choice. Option presses toggle the
 * choice and re-highlight the cells through RefreshCells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.UserReporting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_UserReporting_Type : GARRAREX.UI.Panels.Panel
{
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TextSubTitle = null;
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField]
    private GARRAREXButton m_BtnContinue = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtCalculateSize = null;
    
    public Action<ReportBase> Action_BtnContinue = null;
    public Action Action_BtnBack = null;

    private List<Button_ReportingOption> m_CellList = new List<Button_ReportingOption>(4);
    private Button_ReportingOption.ScrollData m_Selected = null;
    
    /// <summary>
    /// The types from the last Initialise. Reload uses their count, which matches m_ScrollData
    /// because one option is built per type.
    /// </summary>
    private List<ReportType> Data { get; set; }
    private List<Button_ReportingOption.ScrollData> m_ScrollData = null;

    public void Initialise(DataReport reportData)
    {
        Data = reportData.Types;

        if (reportData is Data_ApartmentReporting)
        {
            m_TextSubTitle.text = Brivator.Localisation.GetText("ApartmentReportType_Title");
        }

        if (reportData is Data_GroupReporting)
        {
            m_TextSubTitle.text = Brivator.Localisation.GetText("GroupReportType_Title");
        }

        m_ScrollData = new List<Button_ReportingOption.ScrollData>();
        foreach (ReportType item in Data)
        {
            m_ScrollData.Add(new Button_ReportingOption.ScrollData(item, m_TxtCalculateSize));
        }

        // Collected cells are dropped before the reload refills the list through
        // ScrollerCellHandler.
        m_CellList.Clear();
        m_Scroller.CellHandling += ScrollerCellHandler;
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(m_ScrollData.Cast<iEnhancedScrollerCellInformation>().ToList());
        m_Scroller.Reload(Data.Count);

        m_BtnContinue.interactable = false;
    }
    
    private void ScrollerCellHandler(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int dataIndex)
    {
        if (cellView is Button_ReportingOption option)
        {
            // Re-initialising on every hand-out keeps a cell's data and highlight in line with the
            // index it now shows.
            option.Initialise(m_ScrollData[dataIndex], m_ScrollData[dataIndex] == m_Selected ,OnBtnOptionPressed);

            if (!m_CellList.Contains(option))
            {
                m_CellList.Add(option);
            }
        }
    }

    private void RefreshCells()
    {
        for (int i = 0; i < m_CellList.Count; i++)
        {
            m_CellList[i].Highlight(m_CellList[i].Option == m_Selected);
        }
    }

    private void OnBtnOptionPressed(Button_ReportingOption option)
    {
        if (option == null)
        {
            return;
        }

        Button_ReportingOption.ScrollData scrollData = option.Option;
        if (scrollData == null)
        {
            return;
        }

        // Pressing the chosen type again clears the choice, which disables Continue.
        m_Selected = m_Selected == scrollData ? null : scrollData;

        RefreshCells();

        m_BtnContinue.interactable = m_Selected != null;
    }

    public void OnBtnContinuePressed()
    {
        // With no choice, the press is only logged as an error and no callback runs.
        if (m_Selected != null)
        {
            Action_BtnContinue.AttemptInvoke(m_Selected.ReportBase);
        }
        else
        {
            LogService.LogError("Error : Panel_UserReporting_Options : Report User Pressed when option hasn't been selected");
        }
    }

    public void OnBtnBackPressed()
    {
        Action_BtnBack.AttemptInvoke();
    }
}
