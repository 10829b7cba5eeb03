/*
 * Represents one selectable option in a scrolling report list. ScrollData pairs a report entry
 * with a row height, measured by laying out its localised text in a supplied text field.
 * Initialise binds a cell view to that data, shows the text and applies the selection highlight.
 * It also stores the press callback that OnBtnPressed hands this view to.
 */
using System;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Button_ReportingOption : EnhancedScrollerCellView
{
    public class ScrollData : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public ReportBase ReportBase { get; }
        public float CellSize { get; set; }
        public string CellIdentifier { get; set; }

        private static readonly int RESPONSE_HEIGHT_BUFFER = 60;

        public ScrollData(ReportBase reportBase, GARRAREXTextMeshProUGUI textField)
        {
            ReportBase = reportBase;

            CellIdentifier = nameof(Button_ReportingOption);

            // The height is measured once at construction, using the field's current width and
            // style.
            CalculateHeight(reportBase.LocalisedText, textField);
        }

        private void CalculateHeight(string textStr, GARRAREXTextMeshProUGUI textField)
        {
            // Overwrites the supplied field's text as a side effect. For example, text measuring
            // 80 units tall gives a cell size of 140.
            textField.text = textStr;

            CellSize = textField.preferredHeight + RESPONSE_HEIGHT_BUFFER;
        }
    }

    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtReport;
    [SerializeField] private Outline m_Outline;
    [SerializeField] private GARRAREXImage m_HighlightIcon;
    [SerializeField] private Sprite m_HighlightSprite;

    private static readonly Color SELECT_HIGHLIGHT = Color.white;
    private static readonly Color UNSELECT_HIGHLIGHT = new Color(0.2f, 0.2f, 0.2f);

    private Action<Button_ReportingOption> OnPressedAction;

    public ScrollData Option { get; private set; }

    public void Initialise(ScrollData data, bool selected, Action<Button_ReportingOption> action)
    {
        Option = data;
        // Naming the object by the localisation key makes each option identifiable in the
        // hierarchy.
        name = data.ReportBase.LocalisedKey;

        if (Services.User.DeveloperAccount)
        {
            // give score in developer mode
            if (data.ReportBase is ReportResponse response)
            {
                // Developer accounts see a response's score appended, as in "Text (5)"; other
                // report types show plain text.
                m_TxtReport.text = ZString.Format("{0} ({1})", data.ReportBase.LocalisedText, response.Score);
            }
            else
            {
                m_TxtReport.text = data.ReportBase.LocalisedText;
            }
        }
        else
        {
            m_TxtReport.text = data.ReportBase.LocalisedText;
        }

        OnPressedAction = action;

        Highlight(selected);
    }

    public void Highlight(bool enabled)
    {
        if (enabled)
        {
            // Selected means a white outline plus the highlight sprite; unselected means a dark
            // grey outline and no override sprite.
            m_Outline.effectColor = SELECT_HIGHLIGHT;
            m_HighlightIcon.overrideSprite = m_HighlightSprite;
        }
        else
        {
            m_Outline.effectColor = UNSELECT_HIGHLIGHT;
            m_HighlightIcon.overrideSprite = null;
        }
    }

    public void OnBtnPressed()
    {
        // Passes this cell view to the callback stored by Initialise.
        OnPressedAction.AttemptInvoke(this);
    }
}
