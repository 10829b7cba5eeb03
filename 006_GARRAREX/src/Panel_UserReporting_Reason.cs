/*
 * Lists the reasons a report can be made for, taken from the report data's manager, and lets one
 * be chosen before Continue passes its ReportBase to the owner. When UGC items are allowed,
 * reasons marked with EnableAvacraftCheck appear only if the report has Avacraft items. Otherwise
 * every reason is listed. The choice is a single reference in m_Selected, shown on the visible
 * cells through RefreshCells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.UserReporting;
using GARRAREX.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class Panel_UserReporting_Reason : GARRAREX.UI.Panels.Panel
{
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TextDescription = null;
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField]
    private GARRAREXButton m_BtnContinue = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtCalculateSize = null;
    
    
    public Action<ReportBase> Action_BtnContinue = null;
    public Action Action_BtnBack = null;
    
    /// <summary>
    /// Holds the cell views received from the scroller, so they can be re-highlighted when the
    /// choice changes.
    /// </summary>
    private List<Button_ReportingOption> m_CellList = new List<Button_ReportingOption>(4);
    private Button_ReportingOption.ScrollData m_Selected = null;
    private List<ReportData> m_ReportData = null;
    private List<Button_ReportingOption.ScrollData> m_ScrollData = null;

    public void Initialise(DataReport reportData, bool allowUgcItems)
    {
        
        m_ReportData = reportData.Manager.Reports;
        m_TextDescription.text = Brivator.Localisation.GetText(reportData.Manager.ReasonDescriptionText);
        
        m_ScrollData = new List<Button_ReportingOption.ScrollData>();
        for (int i = 0; i < m_ReportData.Count; i++)
        {

            // For example, with allowUgcItems true and no Avacraft items, a reason with
            // EnableAvacraftCheck set is left out. With allowUgcItems false, that same reason is
            // kept.
            if (allowUgcItems)
            {
                if (m_ReportData[i].EnableAvacraftCheck)
                {
                    if (reportData.HasAvacraftItems)
                    {
                        m_ScrollData.Add(new Button_ReportingOption.ScrollData(m_ReportData[i], m_TxtCalculateSize));
                    }
                }
                else
                {
                    m_ScrollData.Add(new Button_ReportingOption.ScrollData(m_ReportData[i], m_TxtCalculateSize));
                }
            }
            else
            {
                m_ScrollData.Add(new Button_ReportingOption.ScrollData(m_ReportData[i], m_TxtCalculateSize));
            }
           
        }

        // As in the questions panel, any earlier subscription is removed first, so only one
        // handler is ever attached.
        m_Scroller.CellHandling -= ScrollerCellHandler;
        m_Scroller.CellHandling += ScrollerCellHandler;
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(m_ScrollData.Cast<iEnhancedScrollerCellInformation>().ToList());
        m_Scroller.Reload(m_ScrollData.Count);

        // Continue starts disabled and is enabled only by pressing an option.
        m_BtnContinue.interactable = false;
    }
    
    private void ScrollerCellHandler(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int dataIndex)
    {
        if (cellView is Button_ReportingOption option)
        {
            // Each time the scroller hands out a cell, the cell is re-initialised with the data at
            // that index. It is highlighted when that data is the current choice by reference.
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

        // A second press on the chosen option clears it. A press on any other option makes that
        // option the choice.
        m_Selected = m_Selected == scrollData ? null : scrollData;

        RefreshCells();

        m_BtnContinue.interactable = m_Selected != null;
    }

    public void OnBtnContinuePressed()
    {
        // With no choice, the press is logged as an error and nothing is forwarded.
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
