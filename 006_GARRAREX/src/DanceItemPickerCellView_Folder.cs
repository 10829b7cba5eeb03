/*
 * Drives one folder header row in an EnhancedScroller list. Initialise binds a data object,
 * copying its name, label, collapsibility and enabled flag onto the view, and hides the arrow for
 * folders that cannot collapse. ToggleExpand recolours the label and arrow and flips the arrow,
 * and OnClick passes the bound folder's index to m_Callback, so clicks report nothing until
 * Initialise has run.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DanceItemPickerCellView_Folder : EnhancedScrollerCellView
{
    [SerializeField] GARRAREXTextMeshProUGUI m_Text = null;
    [SerializeField] Image m_Arrow = null;
    [SerializeField] GARRAREXButton m_Button = null;

    bool m_Collapsible = true;

    DanceItemPickerCellData_Folder m_Data;
    public Action<int> m_Callback;

    /// <summary>
    /// Yields -1 while no data is bound.
    /// </summary>
    public int FolderIndex
    {
        get
        {
            if (m_Data == null)
            {
                return -1;
            }

            return m_Data.FolderIndex;
        }
    }

    static Color m_SelectedColor = new Color(0, 1, 0.59f);

    public void Initialise(DanceItemPickerCellData_Folder data)
    {
        m_Data = data;

        if (m_Data != null)
        {
            gameObject.name = data.CellName;
            m_Text.text = data.CellText;

            m_Collapsible = data.FolderCollapsible;

            if (m_Arrow != null)
            {
                m_Arrow.gameObject.SetActive(m_Collapsible);
            }

            ToggleEnabled(data.FolderEnabled);
        }
    }

    public void ToggleExpand(bool selected)
    {
        // A non-collapsible folder always looks expanded, with the highlight colour and the arrow
        // upright; otherwise selected=false gives white and a y scale of -1, which flips the
        // arrow.
        if (m_Collapsible == false || selected == true)
        {
            m_Text.color = m_SelectedColor;
            m_Arrow.color = m_SelectedColor;
            m_Arrow.transform.SetLocalScale(y: 1);
        }
        else
        {
            m_Text.color = Color.white;
            m_Arrow.color = Color.white;
            m_Arrow.transform.SetLocalScale(y: -1);
        }
    }

    public void ToggleEnabled(bool enabled)
    {
        if (m_Button != null)
        {
            m_Button.SetInteractable(enabled);
        }
    }

    public void OnClick()
    {
        if (m_Data != null && m_Collapsible == true)
        {
            m_Callback.AttemptInvoke(FolderIndex);
        }
    }
}
