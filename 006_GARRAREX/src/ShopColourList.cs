/*
 * Shows a scrollable list of colour swatches and tracks which index is selected. `Initialise` must
 * set `CellHandling` before loading, because the scroller calls it to configure each recycled cell
 * as it appears. Configured cells are kept in `m_Cells`. `SetCurrent` only restyles cells that are
 * currently active. Cells that appear later pick up the selection from `m_CurrentIndex` in
 * `CellHandling`.
 */
using GARRAREX;
using GARRAREX.UI;
using System.Collections.Generic;
using UnityEngine;

public class ShopColourList : MonoBehaviour
{
    [SerializeField] private GARRAREX.UI.Components.GARRAREXEnhancedScroller m_Scroller;
    
    private List<TypedCellData<Color32>> m_Data;
    private int m_CurrentIndex;

    /// <summary>
    /// Every cell view ever configured; pooled ones stay in the list, and `GetCell` filters them
    /// out by active state.
    /// </summary>
    private List<ShopColourBlob> m_Cells = new List<ShopColourBlob>();

    public void Initialise(List<TypedCellData<Color32>> data, int currentIndex)
    {
        m_Scroller.CellHandling = CellHandling;
        m_Data = data;
        m_CurrentIndex = currentIndex;
        // Opens the list scrolled to the current selection.
        ReloadToIndex(m_Data.CastToInterface(), currentIndex);
    }

    //---------------------------------------------------------------------------//

    #region Cell Reloading
    private void Reload(List<iEnhancedScrollerCellInformation> data)
    {
        // Each reload variant first pushes the cell information into the scroll data, then reloads
        // the scroller with that count.
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_Scroller.Reload(data.Count);
    }

    private void ReloadAtPos(List<iEnhancedScrollerCellInformation> data)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_Scroller.ReloadKeepPosition(data.Count);
    }

    private void ReloadToIndex(List<iEnhancedScrollerCellInformation> data, int index)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_Scroller.Reload(data.Count, 0);
        m_Scroller.JumpToData(index, -0.5f);
    }
    #endregion // Cell Reloading

    #region Cell Handling
    private ShopColourBlob GetCell(string id)
    {
        // Matches on the GameObject name, which `CellHandling` sets to the data id. Inactive,
        // recycled cells are ignored.
        ShopColourBlob block = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
        if (block != null) return block;
        return null;
    }

    private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        var blob = cell as ShopColourBlob;
        // Recycled views get renamed to the id of the row they now show, which is what `GetCell`
        // relies on.
        blob.name = m_Data[index].Id;
        blob.Initialise(m_Data[index].Data);
        blob.SetSelected(index == m_CurrentIndex);
        // The press is routed straight to the row's data, not through this list.
        blob.OnPressed = m_Data[index].TriggerPress;
        blob.gameObject.SetActive(true);

        if (!m_Cells.Contains(blob))
        {
            m_Cells.Add(blob);
        }
    }

    public void SetCurrent(int index)
    {
        // Deselect using the id of the old index before `m_CurrentIndex` changes. Off-screen rows
        // have no active cell and are skipped.
        var oldCell = GetCell(m_Data[m_CurrentIndex].Id);
        if (oldCell != null)
        {
            oldCell.SetSelected(false);
        }

        m_CurrentIndex = index;

        var cell = GetCell(m_Data[m_CurrentIndex].Id);
        if (cell != null)
        {
            cell.SetSelected(true);
        }
    }
    #endregion // Cell Handling
}
