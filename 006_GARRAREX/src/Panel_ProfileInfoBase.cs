/*
 * Base for the profile widget panels. It feeds cell data to a scroller and remembers every cell
 * view the scroller handles, so cells can be found by name. After the base OnDestroy it calls
 * Cleanup, so subclasses can release what they loaded.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Panel that controls the player profile widget.
/// </summary>
public class Panel_ProfileInfoBase : Panel
{
    public override ePanelLocation PanelLocation => ePanelLocation.All;

    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    public Action OnClosePressed;
    public Action<EnhancedScrollerCellView, int> CellHandling;

    /// <summary>
    /// Grows by each distinct cell view passed to OnCellHandled; entries are never removed.
    /// </summary>
    private List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Cleanup();
    }

    public void ReloadContent(List<iEnhancedScrollerCellInformation> data, int index = 0)
    {
        // The handler is attached before Reload so that cells built by the reload are recorded; an
        // index of 0 or less skips the jump.
        m_Scroller.CellHandling = OnCellHandled;
        m_Scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
        m_Scroller.Reload(data.Count);
        if (index > 0) m_Scroller.JumpToData(index);
    }

    private void OnCellHandled(EnhancedScrollerCellView cell, int index)
    {
        if (!m_Cells.Contains(cell)) m_Cells.Add(cell);

        CellHandling.AttemptInvoke(cell, index);
    }

    public EnhancedScrollerCellView GetCell(string id)
    {
        // Matches on GameObject name and skips cells that are inactive in the hierarchy; returns
        // null when none match.
        return m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
    }

    public T GetTypedCell<T>(string id) where T : EnhancedScrollerCellView
    {
        var cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
        // Returns null both when no cell matches and when the match is not of type T.
        return cell != null ? cell as T : null;
    }

    protected virtual void Cleanup()
    {
    }

    #region On Click functions

    public void OnBtnClose()
    {
        OnClosePressed.AttemptInvoke();
    }
    #endregion
}
