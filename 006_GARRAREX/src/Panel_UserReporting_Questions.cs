/*
 * Takes the reporter through a report's questions, listing each question's responses in a
 * scroller, and lets one response be chosen before Continue passes its ReportBase on. Initialise
 * sets the title and shows the first question. NextQuestion rebuilds the option list and restores
 * any response already flagged Selected. The choice is held both in m_Selected and in each
 * response's Selected flag, and OnBtnOptionPressed keeps the two in step. The scroller height is
 * settled frames later by a coroutine, after the texts have been laid out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using GARRAREX.UserReporting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_UserReporting_Questions : GARRAREX.UI.Panels.Panel
{
    /// <summary>
    /// This is the total height shared by the title, the question and the scroller. The scroller
    /// gets whatever height the two texts leave.
    /// </summary>
    private const float RECT_SIZE = 900f;
    
    public Action<GARRAREX.UserReporting.ReportBase> Action_BtnContinue = null;
    public Action Action_BtnBack = null;
    
    /// <summary>
    /// Holds the cell views the scroller has handed out, so a change of choice can re-highlight
    /// them without a reload.
    /// </summary>
    private List<Button_ReportingOption> m_CellList = new List<Button_ReportingOption>(4);
    
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_Txt_Title = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_Txt_Question = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtCalculateSize = null;
    [SerializeField]
    private LayoutElement m_ScrollerLayoutElement = null;
    [SerializeField]
    private CanvasGroup m_ScrollBarCanvasGroup = null;
    [SerializeField]
    private GARRAREXButton m_BtnContinue = null;
    
    /// <summary>
    /// The current choice, or null. It is compared by reference with each cell's data.
    /// </summary>
    private Button_ReportingOption.ScrollData m_Selected = null;
    private List<ReportResponse> m_ResponseData = null;
    private List<Button_ReportingOption.ScrollData> m_ScrollData = null;
    private string m_Username = string.Empty;

    public void Initialise(ReportData data, string username)
    {
        m_Username = username;
        ProcessedText title = ProcessedTextFactory.GetProcessedText(Brivator.Localisation.GetText(data.Title), true, false);
        title.Text = title.Text.Replace("<username>", m_Username);
        m_Txt_Title.SetProcessedText(title);

        // Starts at the first question, so ReportQuestions must not be empty.
        NextQuestion(data.ReportQuestions[0]);
    }

    public void NextQuestion(ReportQuestion data)
    {
        ProcessedText question = ProcessedTextFactory.GetProcessedText(data.Question, true, false);
        question.Text = question.Text.Replace("<username>", m_Username);
        m_Txt_Question.SetProcessedText(question);
        
        m_ScrollBarCanvasGroup.alpha = 0.0f;
        m_BtnContinue.interactable = false;
        m_Selected = null;
        
        // Old cells are dropped here; ScrollerCellHandler adds cells back as the scroller reloads.
        m_CellList.Clear();

        m_ResponseData = data.Responses;

        m_ScrollData = new List<Button_ReportingOption.ScrollData>();
        foreach (var item in m_ResponseData)
        {
            Button_ReportingOption.ScrollData newOption = new Button_ReportingOption.ScrollData(item, m_TxtCalculateSize);
            // A response already flagged Selected becomes the current choice, which enables
            // Continue straight away.
            if (item.Selected)
            {
                m_Selected = newOption;
            }
            m_ScrollData.Add(newOption);
        }
            
        m_BtnContinue.interactable = m_Selected != null;

        // Unsubscribing first keeps a single handler attached when NextQuestion runs more than
        // once.
        m_Scroller.CellHandling -= ScrollerCellHandler;
        m_Scroller.CellHandling += ScrollerCellHandler;
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(m_ScrollData.Cast<iEnhancedScrollerCellInformation>().ToList());
        // Reload is called again with the response count once the coroutine has settled the
        // height.
        m_Scroller.Reload(0);

        StartCoroutine(CalculateScrollerSize());
    }
        
    private void ScrollerCellHandler(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int dataIndex)
    {
        if (cellView is Button_ReportingOption option)
        {
            // Highlights the cell when its data is the current choice, and routes its press back
            // to OnBtnOptionPressed.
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
    
    /// <summary>
    /// Sets a minimum height of 600 and waits for the texts to lay out. It then gives the scroller
    /// 900 minus the title and question heights, so texts of 100 and 150 leave 650. After one more
    /// frame it reloads and shows the scroll bar that NextQuestion hid.
    /// </summary>
    private IEnumerator CalculateScrollerSize()
    {
        m_ScrollerLayoutElement.minHeight = 600.0f;
        yield return new WaitForEndOfFrame();
        m_ScrollerLayoutElement.minHeight = RECT_SIZE - m_Txt_Title.rectTransform.rect.height - m_Txt_Question.rectTransform.rect.height;
        yield return new WaitForEndOfFrame();
        m_Scroller.Reload(m_ResponseData.Count);
        m_ScrollBarCanvasGroup.alpha = 1.0f;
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
        
        foreach (ReportResponse item in m_ResponseData)
        {
            // The pressed response is flagged unless it is being deselected, and every other
            // response is cleared, which is what NextQuestion reads back.
            item.Selected = m_Selected != scrollData && scrollData.ReportBase == item;
        }

        // Pressing the chosen option again clears the choice, and pressing another option moves
        // the choice to it.
        m_Selected = m_Selected == scrollData ? null : scrollData;

        RefreshCells();

        m_BtnContinue.interactable = m_Selected != null;
    }

    public void OnBtnContinuePressed()
    {
        Action_BtnContinue.AttemptInvoke(m_Selected.ReportBase);
    }

    public void OnBtnBackPressed()
    {
        Action_BtnBack.AttemptInvoke();
    }
}
