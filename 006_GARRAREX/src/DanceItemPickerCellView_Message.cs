/*
 * Shows a plain text row in the picker list; Initialize copies the data's CellText into the label.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;

public class DanceItemPickerCellView_Message : EnhancedScrollerCellView
{
    [SerializeField] GARRAREXTextMeshProUGUI m_Text = null;

    public void Initialize(DanceItemPickerCellData_Message data)
    {
        m_Text.text = data.CellText;
    }
}
