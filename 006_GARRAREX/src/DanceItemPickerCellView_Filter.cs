/*
 * Scroller cell for a filter entry: Initialise stores folder and data indexes from the data,
 * ShowSelected toggles the highlight, and a press passes both indexes and this view to m_Callback.
 */
using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class DanceItemPickerCellView_Filter : EnhancedScrollerCellView
{
    [SerializeField] private GameObject m_ImgSelected;
    [SerializeField] private GARRAREXTextMeshProUGUI m_Title;

    /// <summary>
    /// Both indexes stay -1 until Initialise runs.
    /// </summary>
    private int m_FolderIndex = -1;
    private int m_DataIndex = -1;
    
    public Action<int, int, DanceItemPickerCellView_Filter> m_Callback;

    public void Initialise(DanceItemPickerCellData_Filter data)
    {
        name = data.CellName;
        m_FolderIndex = data.FolderIndex;
        m_DataIndex = data.DataIndex;
        m_Title.text = data.CellText;
    }

    public void ShowSelected(bool selected)
    {
        m_ImgSelected.SetActive(selected);
    }

    public void OnBtnPressed()
    {
        m_Callback.AttemptInvoke(m_FolderIndex, m_DataIndex, this);
    }
}
